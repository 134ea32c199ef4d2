/*
 * Counts orders by calendar year of the time that tradePeriod selects, and draws one bar per year
 * that has orders. computeData builds a dictionary of year to count, and draw sorts it by year
 * because the dictionary's enumeration order is not guaranteed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuantAnalyzer.Stats.TradeAnalysis {
    public class TradesByYearChart : TradeAnalysisChart {

        public TradesByYearChart(){
            name = L.t("Trades by year");
        }

        public override AbstractChart draw(OrdersList orders,sbyte plType,sbyte tradePeriod){
            BarChart chart = new BarChart();
            if(orders==null){
                return chart;
            }
            
            // One bar a year, in order of the years.
            foreach (KeyValuePair<int, int> entry in computeData(orders,plType,tradePeriod).OrderBy(x => x.Key))
            {
                // Only years that have at least one order appear on the axis.
                chart.addValue(L.t("Trades"),entry.Key,System.Convert.ToDecimal(entry.Value));
            }

            return chart;
        }

        private Dictionary<int,int> computeData(OrdersList orders,sbyte plType,sbyte tradePeriod){
            Dictionary<int,int> values=new Dictionary<int,int>();
            int year;
            for(int i=0;i<orders.size();i++){
                year = SQTime.getYear(orders.get(i).getTimeByPeriodType(tradePeriod));
                // The count is read, then the entry is removed and re-added with the count
                // increased by one. For example, a third order in a year turns 2 into 3.
                if(values.ContainsKey(year)){
                    int count = values[year];
                    values.Remove(year);
                    values.Add(year,++count);
                }else{
                    // The first order seen in a year starts its count at 1.
                    values.Add(year,1);
                }
            }

            return values;
        }
    }
}
