/*
 * Computes statistics for a trading result by running registered column calculators over a
 * filtered list of orders. Columns and order computers are registered into static lists,
 * createDependencyGraph reorders the columns so each comes after the columns it depends on, and
 * each new instance copies the column list as it is at construction. An instance then receives
 * orders through initializeWithOrders and is narrowed with filterBy; sortAndComputeOrderValues,
 * computeStats and getFilteredOrders throw before filterBy has been called. checkStrategyProblems
 * adds an outlier flag when one trade's profit or loss dwarfs the next two.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuantAnalyzer.Stats
{
    public class StatsComputer
    {
        private const string ConstantAll = "*";

        /// <summary>
        /// Shared by all instances; Deinit replaces these lists and clears the flag, while
        /// instances already built keep their own copies of the columns.
        /// </summary>
        private static List<DatabankColumn> globalStatValues = new List<DatabankColumn>();
        private static List<IOrderComputer> globalOrderComputers = new List<IOrderComputer>();
        private static bool dependenciesComputed = false;

        private List<DatabankColumn> statValues;

        private bool filtered = false;

        private OrdersList originalOrdersList;
        private OrdersList filteredOL;

        private SettingsMap rgSpecialValues = null;

        public static bool DependenciesComputed
        {
            get { return StatsComputer.dependenciesComputed; }
            set { StatsComputer.dependenciesComputed = value; }
        }

       public StatsComputer()
        {
            // The global list is copied, so columns registered or reordered later do not reach
            // this instance; creating it after createDependencyGraph gives the sorted order.
            statValues = new List<DatabankColumn>(globalStatValues);
        }

        public static void Deinit()
        {
            DependenciesComputed = false;
            globalStatValues = new List<DatabankColumn>();
            globalOrderComputers = new List<IOrderComputer>();
        }

        public StatsComputer(List<DatabankColumn> statValues)
        {
            this.statValues = new List<DatabankColumn>(statValues);
        }

        public static void registerDatabankColumn(DatabankColumn value)
        {
            globalStatValues.Add(value);
        }

        public static void registerOrderComputer(IOrderComputer orderComputer)
        {
            globalOrderComputers.Add(orderComputer);
        }

        public static void createDependencyGraph()
        {
            createDependencyGraph(globalStatValues);
            dependenciesComputed = true;
        }

        public static void createDependencyGraph(List<DatabankColumn> statValues)
        {

            //FIRST PART - using globalStatValues - one by one, sequentially go through them to determine existence of dependencies.
            //SECOND PART - process results of FIRST PART and save these in final order to statValues Array 

            //FIRST PART // the columns still to place, and the columns placed in dependency order

            List<DatabankColumn> unsortedColumns = new List<DatabankColumn>();
            unsortedColumns.AddRange(statValues);

            List<DatabankColumn> sortedColumns = new List<DatabankColumn>();

            // Each pass moves every remaining column whose dependencies are all placed, and a
            // column placed earlier in the same pass already counts. Example with input C, B, A
            // where B needs A and C needs B: pass one places A, pass two B, pass three C. A pass
            // either places a column or throws, so statValues.Count passes suffice; an empty list
            // skips the loop.
            for (int sizeCounter = 0; sizeCounter < statValues.Count; sizeCounter++)
            {
                bool foundNewDependCheck = false;

                // ToList iterates over a snapshot, so removing from unsortedColumns inside the
                // loop is allowed.
                foreach (DatabankColumn column in unsortedColumns.ToList())
                {
                    if (checkColumnDependsOnExistingColumn(column, sortedColumns))
                    {
                        sortedColumns.Add(column);
                        unsortedColumns.Remove(column);

                        foundNewDependCheck = true;
                    }
                }

                if (unsortedColumns.Count == 0)
                {
                    break; // all columns have been placed into sorted array
                }

                // A pass that places nothing means the remaining columns wait on names no placed
                // column has, from a cycle or a column absent from the list.
                if (!foundNewDependCheck)
                {
                   throw new Exception(
                        "Unsolved dependency detected. Missing values required by some other snippet:\n\nThe problem could be either circular dependency (A depends on B, B depends on C, C depends on A)\nor missing / uncompiled stats value snippet. Check if all the StatValues snippets were successfuly compiled.");
                }
            }

            //SECOND PART // StatValues->CopyToStatValues
            statValues.Clear();
            // The passed list is cleared and refilled in place, so the caller's own list,
            // globalStatValues for the parameterless overload, ends up in dependency order.
            statValues.AddRange(sortedColumns);
        }

        private static bool checkColumnDependsOnExistingColumn(DatabankColumn column,
            List<DatabankColumn> existingColumns)
        {
            string[] dependencies = column.getDependencies();

            // A null or empty dependency array counts as satisfied. Names are matched against
            // GetType().Name, so any placed column of that class satisfies them.
            if (dependencies == null)
            {
                return true;
            }

            for (int i = 0; i < dependencies.Length; i++)
            {
                bool found = false;
                for (int j = 0; j < existingColumns.Count; j++)
                {
                    if (dependencies[i].Equals(existingColumns[j].GetType().Name))
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    return false;
                }
            }

            return true;
        }

        private static List<DatabankColumn> getDependOnColumns(DatabankColumn statValue)
        {
            // Each name is resolved through DatabankColumns.get().findClassByName; null, not an
            // empty list, is returned when the column has no dependency array.
            string[] dependencies = statValue.getDependencies();

            if (dependencies == null)
            {
                return null;
            }

            List<DatabankColumn> result = new List<DatabankColumn>();

            for (int i = 0; i < dependencies.Length; i++)
            {
                result.Add(DatabankColumns.get().findClassByName(dependencies[i]));
            }

            return result;
        }


        //method is called after result is selected to be shown
         public void initializeWithOrders(OrdersList ordersList)
         {
             // filtered is not reset here, so after an earlier filterBy the guards in other
             // methods pass and filteredOL is the whole new list.
             originalOrdersList = ordersList;
             filteredOL = ordersList;
         }
        

        /// <summary>
        /// Filtering always starts from originalOrdersList, so repeated calls replace the previous
        /// filter instead of narrowing it further.
        /// </summary>
        public void filterBy(string resultKey, sbyte direction, sbyte sampleType)
        {
           filteredOL = originalOrdersList.filter(resultKey, direction, sampleType);
            filtered = true;
        }

        public void sortAndComputeOrderValues(SettingsMap settings, SymbolsMap symbolsMap)
        {
            if (!filtered)
            {
                throw new Exception("You have to call StatsComputer.filterBy() before calling sortAndComputeOrderValues()");
            }

            // Every registered order computer runs over filteredOL in registration order, taken
            // from the static list.
            int size = globalOrderComputers.Count;
            for (int i = 0; i < size; i++)
            {
                globalOrderComputers[i].compute(filteredOL, settings, symbolsMap);
            }

        }

        public SQStats computeStats(Result result, StatsTypeCombination combination, SettingsMap settings)
        {
            if (!filtered)
            {
                throw new Exception("You have to call StatsComputer.filterBy() before calling computeStats()");
            }

            string resultName = combination.getKey();

            try
            {
                var stats = new SQStats();

                SQStats statsLong = null, statsShort = null;
                              
                if (result != null)
                {
                    // For a non-Money P/L type the Money statistics of the same direction and
                    // sample type are copied in first. With Directions.Both the long and short
                    // statistics are fetched too; a null result skips all of this, leaving
                    // statsLong and statsShort null.
                    if (combination.getPLType() != PlTypes.Money)
                    {
                        SQStats balanceStats = result.stats(combination.getDirection(), PlTypes.Money,
                            combination.getSampleType());
                        stats.copyValuesFrom(balanceStats);
                    }

                    if (combination.getDirection() == Directions.Both)
                    {
                        statsLong = result.stats(Directions.Long, combination.getPLType(),
                            combination.getSampleType());
                        statsShort = result.stats(Directions.Short, combination.getPLType(),
                            combination.getSampleType());
                    }
                }

                computeStatValues(stats, combination, filteredOL, settings, statsLong, statsShort);

                return stats;
            }
            catch (Exception ex)
            {
                // The combination key is added to the message and the original exception kept as
                // the inner one.
                throw new Exception(
                    "Failed to compute stats for combination: " + resultName + ", message: " + ex.Message, ex);
            }
        }

        private void computeStatValues(SQStats stats, StatsTypeCombination combination, OrdersList ordersList,
            SettingsMap settings, SQStats statsLong, SQStats statsShort)
        {
            int size = statValues.Count;

            // Columns run in statValues order, so after createDependencyGraph each column's
            // dependencies have already written their values into stats.
            for (int i = 0; i < size; i++)
            {
                DatabankColumn current = statValues[i];
                string statsValueName = current.getStatsValueName();
                bool restricted = false;

                sbyte[] plRestrictions = current.getPLTypeRestrictions();
                // An empty restriction array means no restriction, and the direction list is
                // checked only if the P/L type passed; e.g. a column restricted to Money is
                // skipped for any other P/L type.
                if (plRestrictions.Length != 0 && !SQUtils.isInByteArray(combination.getPLType(), plRestrictions))
                {
                    restricted = true;
                }

                if (!restricted)
                {
                    sbyte[] directionRestrictions = current.getDirectionRestrictions();
                    if (directionRestrictions.Length != 0)
                    {
                        restricted = !SQUtils.isInByteArray(combination.getDirection(), directionRestrictions);
                    }
                }

                if (!restricted)
                {
                    double computedValue = current.compute(stats, combination, ordersList, settings, statsLong,
                        statsShort);
                    stats.set(statsValueName, computedValue);
                }
                else if (!stats.containsKey(statsValueName))
                {
                    // A skipped column keeps any value already in stats, such as one copied from
                    // the Money statistics, and gets 0 only when it has none.
                    stats.set(statsValueName, 0);
                }
            }
        }

        public OrdersList getFilteredOrders()
        {
            if (!filtered)
            {
                throw new Exception("You have to call StatsComputer.filterBy() before calling getFilteredOrders()");
            }
            return filteredOL;
        }

        public int checkStrategyProblems(string resultKey, int strategyProblems)
        {
            if (filteredOL.size() == 0)
            {
                return strategyProblems;
            }

            double firstBiggest = 0;
            double secondBiggest = 0;
            double thirdBiggest = 0;

            int tradesCount = 0;

            for (int i = 0; i < filteredOL.size(); i++)
            {
                var cur = filteredOL.get(i);

                if (cur.isBalanceOrder())
                {
                    continue;
                }

                // Balance orders are skipped; the three largest absolute P/L values are kept by
                // shifting down on each larger one, and a value equal to the top goes into second
                // place.
                double plAbs = Math.Abs(cur.PL);

                if (plAbs > firstBiggest)
                {
                    thirdBiggest = secondBiggest;
                    secondBiggest = firstBiggest;
                    firstBiggest = plAbs;
                }
                else if (plAbs > secondBiggest)
                {
                    thirdBiggest = secondBiggest;
                    secondBiggest = plAbs;
                }
                else if (plAbs > thirdBiggest)
                {
                    thirdBiggest = plAbs;
                }

                tradesCount++;
            }

            // Example: 100, 20 and 10 give 100 > 2 × 30 = 60, so the flag is set; 50, 30 and 20
            // give 50 > 100, false. At least three non-balance trades are needed, and OR keeps
            // flags already set.
            if (tradesCount > 2 && firstBiggest > 2 * (secondBiggest + thirdBiggest))
            {
                strategyProblems |= BadStrategyException.ReasonOutlierTrade;
            }

            return strategyProblems;
        }

        public void setRGSpecialValues(SettingsMap specialValues)
        {
            // Replaces any map set earlier.
            rgSpecialValues = specialValues;
        }
    }
}
