/*
 * Sums P/L by calendar year of the order time that tradePeriod selects, and draws one bar per year
 * that has orders, with an axis title that depends on the P/L measure. computeData fills a
 * dictionary keyed by year. draw sorts the dictionary by key before adding bars, because its
 * enumeration order is not guaranteed to follow the years.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class PLbyYearChart : TradeAnalysisChart {

        public PLbyYearChart() {
            name = L.t("P/L by year");
        }

        public override AbstractChart draw(OrdersList orders, sbyte plType, sbyte tradePeriod) {
            BarChart chart = new BarChart();
            // This title is what a null list gets; a non-null list overwrites it below.
            chart.xAxisTitle = L.t("PL by Year");
            chart.InvertIfNegative(true); //make bar orange color for negative values
            if (orders == null) {
                return chart;
            }
            // Money and pips have their own titles; any other plType is titled as percent.
            if (plType == PlTypes.Money) {
                chart.xAxisTitle = L.t("PL in money by Year");
            }else if (plType == PlTypes.Pips) {
                chart.xAxisTitle = L.t("PL in pips by Year");
            }else{
                chart.xAxisTitle = L.t("PL in % by Year");
            }



            // One bar a year, in order of the years.
            foreach (KeyValuePair<int,double> entry in computeData(orders,plType,tradePeriod).OrderBy(x => x.Key))
            {
                // Years without orders get no bar at all, rather than a zero bar.
                chart.addValue(L.t("P/L"),entry.Key,System.Convert.ToDecimal(entry.Value));
            }

            return chart;
        }

        private Dictionary<int,double> computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            Dictionary<int,double> values = new Dictionary<int, double>();
            double profit;
            int year;

            for(int i=0;i<orders.size();i++){
                Order order = orders.get(i);
                year = SQTime.getYear(order.getTimeByPeriodType(tradePeriod));
                profit = order.getPLByType(plType);
                // A repeated year has its entry replaced with the running sum. For example, two
                // orders in the same year with P/L 50 and -20 leave 30 under that year.
                if(values.ContainsKey(year)){
                    double value = values[year] + profit;
                    values.Remove(year);
                    values.Add(year,value);
                }else{
                    // The first order seen in a year starts that year's total.
                    values.Add(year,profit);
                }
            }

            return values;
        }

    }
}
