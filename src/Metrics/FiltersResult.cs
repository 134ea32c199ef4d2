/*
 * Shows whether a result passed the filters, based on the FiltersResultFailedReason special value.
 * A value equal to FiltersResultPassed shows PASSED. Any other value shows FAILED inside a tooltip
 * widget that carries that value as the tooltip, and no value shows an empty cell. getCustomFormat
 * repeats the same test to color the cell.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class FiltersResult : DatabankColumn
    {
        public FiltersResult()
            : base(L.t("Filters result"), "Text", ValueTypes.Maximize, 0.0, 0.0, 100.0)
        {
            setTooltip(L.t("Filters result"));
            setWidth(100);
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            SettingsMap spe = results.getspecialValues();

            if (spe.containsKey(SpecialValues.FiltersResultFailedReason))
            {
                // The stored value serves both as the pass marker and as the failure reason, so
                // this comparison decides which branch applies.
                if (spe.getString(SpecialValues.FiltersResultFailedReason).Equals(SpecialValues.FiltersResultPassed))
                    return L.t("PASSED", true);
                else
                    return "{{tooltipWidget text='" + L.t("FAILED", true) + "' tooltip='" + spe.getString(SpecialValues.FiltersResultFailedReason) + "'}}";
            }
            else
            {
                return "";
            }


        }

        public override CustomCellFormat getCustomFormat(sbyte direction, sbyte plType, sbyte sampleType, string value, ResultsGroup rg)
        {
            CustomCellFormat cellFormat = base.getCustomFormat(direction, plType, sampleType, value, rg);
            SettingsMap spe = rg.getspecialValues();
            // Without the key the base style is kept, matching the empty text from getValue.
            if (spe.containsKey(SpecialValues.FiltersResultFailedReason))
            {
                if (spe.getString(SpecialValues.FiltersResultFailedReason).Equals(SpecialValues.FiltersResultPassed))
                {
                    cellFormat.textStyle = "value-positive";
                }
                else
                {
                    cellFormat.textStyle = "value-negative";
                }
            }
            return cellFormat;
        }
    }
}
