/*
 * Adds one border-only area per run of order close years, labelled with the year.
 * getAvailablePeriods walks the orders in list order and starts a new period whenever the year
 * differs from the previous order's. Boundaries are year-start milliseconds on a time axis, or
 * order indexes otherwise. The last period ends at the last order.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace QuantAnalyzer.Stats
{
    public class YearMarkers
    {
        /// <summary>
        /// Same RGB as the "#D0D0D0" strings used in print.
        /// </summary>
        public readonly Color COLOR_LIGHT_GRAY = Color.FromArgb(208, 208, 208);

        public void print(EquityChart chart, OrdersList orders, string xaxis)
        {
            var availablePeriods = getAvailablePeriods(orders, xaxis);
            if (!availablePeriods.Any())
            {
                return;
            }

            foreach (var period in availablePeriods)
            {
                var area = new AreaFill();
                area.text = period.name;
                area.borderColor = "#D0D0D0";
                area.textColor = "#D0D0D0";
                area.borderOnly = true;
                area.xFrom = period.from;
                area.xTo = period.to;
                area.verticalAlign = "bottom";
                chart.addArea(area);
            }
        }

        private List<TimePeriod> getAvailablePeriods(OrdersList orders, string xaxis)
        {
            var list = new List<TimePeriod>();
            int year = -1;
            int lastYear = -1;
            for (int i = 0; i < orders.size(); i++)
            {
                var order = orders.get(i);
                year = SQTime.getYear(order.CloseTime);

                // The first order opens the first period; its end is 0 until a later year or the
                // final step sets it.
                if (!list.Any())
                {
                    var p = new TimePeriod();
                    p.name = year + "";
                    p.from = xaxis.Equals("time") ? SQTime.getYearInMs(order.CloseTime) : i;
                    p.to = 0;
                    list.Add(p);
                }
                else
                {
                    // A year change closes the previous period at the point where the new one
                    // starts, so neighbouring areas share a boundary. A year that appears again
                    // later opens another period.
                    if (lastYear != year)
                    {
                        var pl = list[list.Count - 1];
                        pl.to = xaxis.Equals("time") ? SQTime.getYearInMs(order.CloseTime) : i;
                        var p = new TimePeriod();
                        p.name = year + "";
                        p.from = xaxis.Equals("time") ? SQTime.getYearInMs(order.CloseTime) : i;
                        p.to = 0;
                        list.Add(p);
                    }
                }
                lastYear = year;
            }
            if (list.Any())
            {
                // An end of 0 marks the period still open. Example with index axis and years Y, Y,
                // Y+1: "Y" spans 0 to 2, and "Y+1" spans 2 to 2.
                if (list[list.Count - 1].to == 0)
                {
                    list[list.Count - 1].to = xaxis.Equals("time")
                        ? orders.get(orders.size() - 1).CloseTime * 1000
                        : orders.size() - 1;
                }
            }

            return list;
        }


    }
}
