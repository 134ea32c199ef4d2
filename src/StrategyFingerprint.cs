/*
 * Captures a result group's name, trade count, net profit and drawdown from its full-sample,
 * both-direction money statistics. It then derives a fingerprint string and hash from the profit
 * and trade count only.
 */
using System;

namespace QuantAnalyzer.Stats
{
	class StrategyFingerprint
	{
		private String recordName;
        private int exactFingerprint;  // fingerprint (based on net profit and number of trades)
        private String exactFingerprintStr;
        private int trades;
        private double profit;
        private double drawdown;

    	public StrategyFingerprint(ResultsGroup rg)
        {
	        recordName = rg.getName();
            try
            {
                // If stats is null, every field except recordName keeps its default: 0 for the
                // numbers and null for exactFingerprintStr.
                SQStats stats = rg.portfolio().stats(Directions.Both, PlTypes.Money, SampleTypes.FullSample);
                if (stats != null)
                {
                    trades = stats.getInt("NumberOfTrades");
                    profit = stats.getDouble("NetProfit");
                    drawdown = stats.getDouble("Drawdown");
                    // Formats profit with two decimals under the current culture: profit 1234.567
                    // with 87 trades gives "1234.57__87". Drawdown does not enter the fingerprint.
                    exactFingerprintStr = String.Format("{0:F2}__{1}", profit, trades);
                    exactFingerprint = exactFingerprintStr.GetHashCode();
                }
            }
            catch (Exception e)
            {
                throw new Exception("Cannot initialize strategy fingerprint", e);
            }
        }
	}
}
