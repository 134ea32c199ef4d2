/*
 * A ValuesMap that maps stats-combination keys to SQStats objects, held together with the
 * ResultsGroup, result key and settings the stats come from. computeAllStats either filters the
 * group's orders or takes a pre-filtered list, then prepares a StatsComputer. computeSubStats then
 * stores nine entries: Long, Short and Both, each in Money, Percent and Ticks, all for the full
 * sample. stats() reads an entry back and throws if it was never computed, so computeAllStats must
 * run first. clone and setFrom copy key, chart path, settings and values between instances.
 */
using System;
using System.Collections;

namespace QuantAnalyzer.Stats
{
    /**
 * Holds all the Strategy Results together with the non-readonly strategy settings.
 */
    public class Result : ValuesMap
    {
        private readonly String[] ignoredSettings = {"Commission", "BacktestChart", "MoneyManagement.Method", "RiskManagement", "OutOfSample"};
        private ResultsGroup resultsGroup;
        private String resultKey;
        private SettingsMap settings;
        private String stockChartPath;
        private Hashtable worstDailyEquity;
        private bool specialResult;

        /// <summary>
        /// Builds a new ResultsGroup from the given one; key and settings stay null until set.
        /// </summary>
        public Result(ResultsGroup resultsGroup)
        {
            this.resultsGroup = new ResultsGroup(resultsGroup);
        }

        /// <summary>
        /// Keeps the given group and settings references as they are.
        /// </summary>
        public Result(String resultKey, ResultsGroup resultsGroup, SettingsMap settings)
        {
            this.resultKey = resultKey;
            this.resultsGroup = resultsGroup;
            this.settings = settings;
        }

        /// <summary>
        /// Carries over the key, chart path, cloned settings and cloned values. worstDailyEquity
        /// and the special flag are not carried over.
        /// </summary>
        public Result clone(ResultsGroup newRG)
        {
            Result newResult = new Result(newRG);
            newResult.resultKey = resultKey;
            newResult.stockChartPath = stockChartPath;
            if (settings != null)
            {
                newResult.settings = settings.clone();
            }
            newResult.values = SQUtils.cloneHashMap(values);
            return newResult;
        }

        /**
         * Syncs result to target result
         * @param result
         * @param targetResultKey
         */
        public void setFrom(Result result, String targetResultKey)
        {
            // Keeps this object's own resultsGroup. If the source has no settings, the current
            // settings stay.
            resultKey = targetResultKey;
            stockChartPath = result.stockChartPath;
            if (result.settings != null)
            {
                settings = result.settings.clone();
            }

            // Hashtable.Clone is shallow, so both results share the same SQStats objects.
            values = (Hashtable)result.values.Clone();
        }
        
        public SQStats stats(StatsTypeCombination combination)
        {
            return stats(combination.getDirection(), combination.getPLType(), combination.getSampleType());
        }

        public SQStats stats(sbyte direction, sbyte plType, sbyte sampleType)
        {
            // Looks up the entry under the key built from the three codes.
            String resultKey = StatsTypeCombination.createKey(direction, plType, sampleType);
            if (!containsKey(resultKey))
            {
                throw new Exception("Result doesn't contain stats for '" + resultKey + "', call rg.computeAllStats() before calling this method!");
            }
            return (SQStats) get(resultKey);
        }

        public SettingsMap getSettings()
        {
            return settings;
        }

        public void setSettings(SettingsMap settings)
        {
            this.settings = settings;
        }

        public bool isSpecial()
        {
            return specialResult;
        }

        public void setSpecial(bool special)
        {
            specialResult = special;
        }

        public String getResultKey()
        {
            return resultKey;
        }

        public ResultsGroup getResultsGroup()
        {
            return resultsGroup;
        }

        public Hashtable getWorstDailyEquity()
        {
            return worstDailyEquity;
        }

        /// <summary>
        /// Collects the ranges of every period named "OOS" into one OutOfSample object and stores
        /// it in the settings under "ChartOOS".
        /// </summary>
        private void saveChartOOSSettings(OrdersList filteredOL)
        {
            try
            {
                Periods comp = new Periods();
                var availablePeriods = comp.getAvailablePeriods(filteredOL, "time");
                var oos = new OutOfSample();
                for (int i = 0; i < availablePeriods.Count; i++)
                {
                    if (availablePeriods[i].name.Equals("OOS"))
                    {
                        oos.addRange(availablePeriods[i].from, availablePeriods[i].to);
                    }
                }
                settings.set("ChartOOS", oos);

            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public void setWorstDailyEquity(Hashtable worstDailyEquity)
        {
            this.worstDailyEquity = worstDailyEquity;
        }

        /// <summary>
        /// For an order list that is already filtered: the group's orders are not sorted or
        /// filtered, and AddCommissionSwapToPL is not set.
        /// </summary>
        public void computeAllStats(SettingsMap specialValues, OrdersList filteredOL)
        {
            StatsComputer sc = new StatsComputer();
            sc.setRGSpecialValues(specialValues);
            sc.initializeWithOrders(filteredOL);

            const sbyte sampleType = SampleTypes.FullSample;
            // One combination object is created here and then changed in place by each set call in
            // computeSubStats.
            StatsTypeCombination combination = new StatsTypeCombination(Directions.Long, PlTypes.Money, sampleType);
            computeSubStats(sc, combination, sampleType);

        }

        public void computeAllStats(SettingsMap specialValues)
        {
            OrdersList filteredOL;
            try
            {
                // Sorting by open time comes before filtering to this result's key over both
                // directions.
                resultsGroup.orders().sortPortfolioOrdersByOpenTime();
                filteredOL = resultsGroup.orders().filter(resultKey, Directions.Both, SampleTypes.FullSample);
                // This changes the settings object shared with anyone else holding it, before any
                // stats are computed.
                settings.set("AddCommissionSwapToPL", true);
            }
            catch (Exception e)
            {
                throw e;
            }

            StatsComputer sc = new StatsComputer();
            sc.setRGSpecialValues(specialValues);
            sc.initializeWithOrders(filteredOL);

            const sbyte sampleType = SampleTypes.FullSample;
            StatsTypeCombination combination = new StatsTypeCombination(Directions.Long, PlTypes.Money, sampleType);
            computeSubStats(sc, combination, sampleType);
        }

        /// <summary>
        /// Each direction first narrows the computer's orders and recomputes their values, and then
        /// reads three PL types. The three entries for one direction therefore come from the same
        /// filtered orders.
        /// </summary>
        private void computeSubStats(StatsComputer sc, StatsTypeCombination combination, sbyte sampleType)
        {
            sc.filterBy(resultKey, Directions.Long, sampleType);
            sc.sortAndComputeOrderValues(settings, resultsGroup.symbols());
            computeStats(sc, combination.set(Directions.Long, PlTypes.Money, sampleType));
            computeStats(sc, combination.set(Directions.Long, PlTypes.Percent, sampleType));
            computeStats(sc, combination.set(Directions.Long, PlTypes.Ticks, sampleType));

            sc.filterBy(resultKey, Directions.Short, sampleType);
            sc.sortAndComputeOrderValues(settings, resultsGroup.symbols());
            computeStats(sc, combination.set(Directions.Short, PlTypes.Money, sampleType));
            computeStats(sc, combination.set(Directions.Short, PlTypes.Percent, sampleType));
            computeStats(sc, combination.set(Directions.Short, PlTypes.Ticks, sampleType));

            sc.filterBy(resultKey, Directions.Both, sampleType);
            sc.sortAndComputeOrderValues(settings, resultsGroup.symbols());
            computeStats(sc, combination.set(Directions.Both, PlTypes.Money, sampleType));
            computeStats(sc, combination.set(Directions.Both, PlTypes.Percent, sampleType));
            computeStats(sc, combination.set(Directions.Both, PlTypes.Ticks, sampleType));
        }

        public void computeStats(StatsComputer sc, StatsTypeCombination combination)
        {
            SQStats stats = sc.computeStats(this, combination, settings);
            // Stored under the combination's current key; an existing entry with that key is
            // replaced.
            String key = combination.getKey();
            set(key, stats);
        }

        public void setStrategyProblems(int badChecks)
        {
            // Stored in the group's special values, so every result of the same group sees the
            // same count.
            resultsGroup.getspecialValues().set("StrategyProblems", badChecks);
        }

        public int getStrategyProblems()
        {
            // Defaults to 0 when nothing was stored.
            return resultsGroup.getspecialValues().getInt("StrategyProblems", 0);
        }

        /// <summary>
        /// Copies only entries whose exact runtime type is SQStats, so subclasses are skipped. The
        /// copied objects are shared, not duplicated.
        /// </summary>
        public void copyStats(Result sourceResult)
        {
            String[] sourceResultKeys = sourceResult.getAllKeys();
            for (int i = 0; i < sourceResultKeys.Length; i++)
            {
                Object valueObj = sourceResult.get(sourceResultKeys[i]);
                if (valueObj.GetType() == typeof (SQStats))
                {
                    set(sourceResultKeys[i], valueObj);
                }
            }
        }

        public String getStockChartPath()
        {
            return stockChartPath;
        }

        public void setStockChartPath(String stockChartPath)
        {
            this.stockChartPath = stockChartPath;
        }
    }
}
