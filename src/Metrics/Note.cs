/*
 * Editable column that stores a free-text note in the group's special values and shows it inside
 * an input widget.
 */
namespace QuantAnalyzer.Stats.Metrics
{
    public class Note : DatabankColumn
    {
        public Note()
            : base(L.t("Note"), "Text", ValueTypes.Minimize, 0.0, 0.0, 0.0)
        {
            setWidth(150);
            setEditable(true);
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)
        {
            string note = results.getspecialValues().getString(SpecialValues.Note, "");
            // The note is HTML-encoded before it is placed in the widget's quoted value. A missing
            // note shows as an empty input.
            return "{{inputWidget value='" + System.Net.WebUtility.HtmlEncode(note) + "'}}";
        }

        public override bool setValue(object valueObject, object value)
        {
            // valueObject must be a ResultsGroup. Setting updated marks the group as changed after
            // the note is stored.
            ResultsGroup rg = (ResultsGroup)valueObject;
            rg.getspecialValues().setString(SpecialValues.Note, value.ToString());
            rg.updated = true;
            return true;
        }
    }
}
