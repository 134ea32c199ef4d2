/*
 * Computes the compound annual growth rate in percent from three inputs: the summed P/L of all
 * non-balance orders, the initial capital setting and the TotalTradingYears stat.
 */
using System;

namespace QuantAnalyzer.Stats.Metrics
{
    public class CAGR : DatabankColumn
    {
        public CAGR() : base(L.t("CAGR"), "Decimal2Pct", ValueTypes.Maximize, 0.0, 0.0, 50.0) {
            setDependencies("TotalTradingYears");
            setTooltip(L.t("Compound Annual Growth Rate"));
        }

        public override double compute(SQStats stats, StatsTypeCombination combination, OrdersList ordersList, SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            double totalPl = 0;
            for (int i = 0; i < ordersList.size(); i++)
            {
                Order order = ordersList.get(i);
                // Balance orders are left out of the summed trading P/L.
                if (order.isBalanceOrder()) continue;
                totalPl += order.PL;
            }

            int totalTradingYears = stats.getInt("TotalTradingYears");
            double initialDeposit = settings.getDouble(settings.get("MoneyManagement.InitialCapital"), 10000);

            // Example: capital 10000 and P/L 2100 give a ratio of 1.21. Over 2 years the power 0.5
            // gives 1.1, so the result is 10 percent.
            double ret = (initialDeposit + totalPl) / initialDeposit;
            double yearsPower = 1.0 / totalTradingYears;
            double powY = Math.Pow(ret, yearsPower);

            double final = (powY - 1) * 100.0;

            return round2(final);
        }
    }
}
