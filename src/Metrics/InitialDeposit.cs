/*
 * Shows the initial capital of the selected sub-result as text. It is read from that result's
 * settings under the MoneyManagement.InitialCapital key, with 0 passed as the default.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics {
    public class InitialDeposit : DatabankColumn {
        public InitialDeposit()
            : base(L.t("Initial deposit"), "Decimal2", ValueTypes.Maximize, 0.0, 0.0, 1.0) {
            setWidth(100);
        }

        public override string getValue(ResultsGroup results, string resultKey, sbyte direction, sbyte plType, sbyte sampleType)

        {
            new System.IO.FileInfo(@"C:\MTQuantAnalyzer\Logs\INITIALDEPOSIT_log.txt").Directory.Create();
            System.IO.File.AppendAllText(@"C:\MTQuantAnalyzer\Logs\INITIALDEPOSIT_log.txt", "here" + Environment.NewLine);
            // The value comes from the sub-result's own settings rather than the group's, so
            // different sub-results can show different deposits.
            Result result = results.subResult(resultKey);
            System.IO.File.AppendAllLines(@"C:\MTQuantAnalyzer\Logs\INITIALDEPOSIT_log.txt", result.getSettings().getAllKeys());
            return result.getSettings().getDouble(result.getSettings().get("MoneyManagement.InitialCapital", 0.0), 0).ToString();
        }
    }
}
