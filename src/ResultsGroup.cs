/*
 * Groups a named set of results held in a ResultsMap with the orders they came from, a settings
 * map of special values and a symbol map. Each method that reaches the ResultsMap first calls
 * ensureResultsMap and then delegates; the map is built with a back-reference to this group.
 * createPortfolioResult combines the non-special results into one registered under the Portfolio
 * key. createSymbolMapFromOrders builds the symbol map from the orders using the grouping flags in
 * BrowserForm.user_settings, the same ones OrdersList.parse_resultKey reads, joining parts with
 * ':' in the order symbol, magic number, comment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace QuantAnalyzer.Stats
{
    public class ResultsGroup
    {
        /// <summary>
        /// Key of the combined portfolio result; OrdersList compares result keys against this
        /// value.
        /// </summary>
        public const string Portfolio = "Portfolio";
        public const string MergedPortfolio = "Merged portfolio";
        public const string WFResult = "WF";
        public const string AdditionalMarket = "AdditionalMarket";

        private string resultName;

        private ResultsMap resultsMap;

        /// <summary>
        /// Stays null until setSettings or the copy constructor assigns it; createPortfolioResult
        /// writes into it.
        /// </summary>
        private SettingsMap specialValues;

        private OrdersList ordersList;

        /// <summary>
        /// Replaced as a whole by createSymbolMapFromOrders and setSymbolMap rather than edited in
        /// place.
        /// </summary>
        private SymbolsMap symbolsMap = new SymbolsMap();

        private ReaderWriterLockSlim resultsGroupLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Set true on construction and after createPortfolioResult; nothing in this class sets it
        /// back to false.
        /// </summary>
        public bool updated = true;

        public ResultsGroup(string resultName)
        {
            // Commas become dots before the name is stored or used as the OrdersList identifier; a
            // null name stays null.
            resultName = correctName(resultName);
            // The map receives this group so that it can reach back to it.
            resultsMap = new ResultsMap(this);
            this.resultName = resultName;
            this.ordersList = new OrdersList(resultName);
        }

        public ResultsGroup(string resultName, OrdersList orders)
        {
            resultName = correctName(resultName);
            resultsMap = new ResultsMap(this);
            this.resultName = resultName;
            // Takes cloneOrders of the given list, so this group holds neither the caller's list
            // nor its Order objects.
            this.ordersList = orders.cloneOrders();
        }

        public ResultsGroup(ResultsGroup orig)
        {
            // The name is copied without correctName because the source already applied it. The
            // results themselves are not copied: a fresh ResultsMap is created for this group.
            this.resultName = orig.resultName;
            this.resultsMap = new ResultsMap(this);
            this.ordersList = orig.ordersList.cloneOrders();
            // Assigned by reference, so both groups share one SettingsMap and a setString on one
            // is seen by the other.
            this.specialValues = orig.specialValues;
            this.symbolsMap = orig.symbolsMap.getClone();
        }

        public string getName()
        {
            return resultName;
        }

        public SettingsMap getspecialValues()
        {
            return specialValues;
        }

        public void setSettings(SettingsMap setup)
        {
            // Stores setup.clone() instead of setup itself.
            this.specialValues = setup.clone();
        }

        public bool isPortfolio()
        {
            ensureResultsMap();
            return resultsMap.isPortfolio();
        }

        public OrdersList orders()
        {
            return this.ordersList;
        }

        /**
	     * Returns main result, result that was used for computation of Special values and is corresponding to portfolio
	     * for multi-market portfolio.
	     * @return main Result
	     */
        public Result mainResult()
        {
            // Resolves the main key first, then looks it up through subResult.
            ensureResultsMap();

            // get main result
            string mainResultKey = resultsMap.getMainResultKey();
            return this.subResult(mainResultKey);
        }

        public string getMainResultKey() {
            // ensure resultsMap is initialized
            ensureResultsMap();
            return resultsMap.getMainResultKey();
        }

        public void setName(string name)
        {
            this.resultName = correctName(name);
        }

        private string correctName(string name)
        {
            if (name == null)
            {
                return null;
            }
            // Example: "a,b" becomes "a.b".
            return name.Replace(",", ".");
        }

        /**
	     * Returns result stored under the key resultKey.
	     * @param resultKey key of the Result that is requested
	     * @return Result for the resultKey key
	     */
        public Result subResult(string resultKey)
        {
            ensureResultsMap();
            return resultsMap.get(resultKey);
        }

        private void ensureResultsMap()
        {
            // Every constructor assigns resultsMap; the message names the group through ToString
            // and its name.
            if (resultsMap == null)
            {
                throw new Exception("ResultsMap is empty, this ResultsGroup was destroyed before! " + this.ToString() + " - " + this.getName());
            }
        }

        public List<string> getResultKeys()
        {
            ensureResultsMap();
            return resultsMap.keys();
        }

        public List<string> getSymbolsForResult(string resultKey)
        {
            ensureResultsMap();
            return resultsMap.getSymbolsForResult(resultKey);
        }

        /// <summary>
        /// Needs at least two non-special results and a non-null special-values map. Builds the
        /// Portfolio result from the first non-special result's settings, re-registers it, then
        /// computes its stats and mini equity chart.
        /// </summary>
        public void createPortfolioResult()
        {

            // create settings
            Result anyResult = null;
            string timeframe = null;
            int resultsCount = 0;
            foreach (string key in getResultKeys())
            {
                // Results marked special do not count and supply neither timeframe nor settings.
                Result result = subResult(key);
                if (!result.isSpecial())
                {
                    resultsCount++;
                    if (timeframe == null)
                    {
                        // The first non-special result sets the timeframe, defaulting to "N/A".
                        timeframe = result.getString(SpecialValues.Timeframe, "N/A");
                    }
                    else
                    {
                        if (!timeframe.Equals(result.getString(SpecialValues.Timeframe, "N/A")))
                        {
                            // Any mismatch switches to the translated "multiple" text. Later
                            // results then also differ from it, so it stays; e.g. "A", "A", "B"
                            // gives "multiple".
                            timeframe = L.t("multiple", true);
                        }
                    }
                    if (anyResult == null)
                    {
                        anyResult = result;
                    }
                }
            }
            // One or no non-special result is not enough for a portfolio, so this throws before
            // anything is changed.
            if (resultsCount <= 1)
            {
                throw new Exception("ResultGroup doesn't contain more Results, cannot create a portfolio!");
            }
            if (anyResult == null)
            {
                throw new Exception("No Result in ResultGroup to create portfolio!");
            }

            // create portfolio result
            Result portfolioResult = new Result(Portfolio, this, anyResult.getSettings());

            // remove exsiting portfolio and create a new one
            removeSubresult(Portfolio, true);
            // The old Portfolio entry is removed and destroyed first, so the map holds only the
            // new one.
            addSubresult(Portfolio, anyResult.getSettings(), portfolioResult);

            // getspecialValues must not be null here; the group's symbol becomes the Portfolio key
            // and its timeframe the merged value.
            getspecialValues().setString(SpecialValues.Symbol, Portfolio);
            getspecialValues().setString(SpecialValues.Timeframe, timeframe);

            OrdersList orders = this.orders();

            // Stats are computed after registration, using the group's special values.
            portfolioResult.computeAllStats(getspecialValues());

            // The chart computer gets the group and the key instead of the result, so the result
            // must already be registered under Portfolio.
            MiniEquityChartComputer.computeForResult(this, ResultsGroup.Portfolio);

            this.updated = true;
        }

        public void removeSubresult(string resultKey, bool destroyRemovedResult)
        {
            ensureResultsMap();
            resultsMap.removeResult(resultKey, destroyRemovedResult);
        }

        public void addSubresult(string resultKey, SettingsMap settings)
        {
            ensureResultsMap();
            resultsMap.addResult(resultKey, settings);
        }

        public void addSubresult(string resultKey, SettingsMap settings, Result result)
        {
            ensureResultsMap();
            resultsMap.addResult(resultKey, settings, result);
        }

        public void addResultSymbol(string resultKey, string symbolName)
        {
            ensureResultsMap();
            resultsMap.addSymbol(resultKey, symbolName);
        }

        public SymbolsMap symbols()
        {
            return symbolsMap;
        }

        /**
		 * Computes all statistics.
		 * Throws Exception - when error happens, passes the thrown Exception further
		 */
        public void computeAllStats(OrdersList orders)
        {
            ensureResultsMap();
            // Passes the given orders on to the map instead of relying on this group's own list.
            resultsMap.computeAllStats(getspecialValues(), orders);
        }

        /**
     * Computes all statistics.
     * Throws Exception - when error happens, passes the thrown Exception further
     */
        public void computeAllStats()
        {
            ensureResultsMap();
            resultsMap.computeAllStats(getspecialValues());
        }

        public double getFitness()
        {
            var fitness = 0.0;
            try
            {
                // Fitness is read from the portfolio stats for both directions, money PL and the
                // full sample. Any failure is rethrown with the group name and the original as
                // inner exception.
                fitness = portfolio().stats(Directions.Both, PlTypes.Money, SampleTypes.FullSample).getDouble("Fitness");
            }
            catch (Exception e)
            {
                throw new Exception("Error while getting fitness value of ResultsGroup '" + resultName + "'.", e);
            }
            // Zero and negative values, and NaN since it fails the comparison, all become 0; e.g.
            // -3.2 gives 0.
            return fitness > 0 ? fitness : 0;
        }

        public Result portfolio()
        {
            ensureResultsMap();
            // The portfolio is requested with a null key.
            return resultsMap.get(null);
        }

        public void setSymbolMap(SymbolsMap symbolsMap)
        {
            this.symbolsMap = symbolsMap.getClone();
        }

        public SymbolsMap getSymbolMap()
        {
            return this.symbolsMap.getClone();
        }

        /// <summary>
        /// Fills symbolsMap with one entry per distinct grouping key found among the orders, using
        /// tick size, point value and digits taken from the first order that has that key.
        /// </summary>
        public void createSymbolMapFromOrders()
        {
            // Counts the true flags except filterBalanceOrders, exactly as parse_resultKey does,
            // so the keys built here have the same number of parts that parser expects.
            byte icntr = 0;
            foreach (var key in BrowserForm.user_settings)
                if (!key.Key.Equals("filterBalanceOrders"))
                    icntr += Convert.ToByte(key.Value);
            // With no grouping flag, the entries are the distinct non-blank symbols.
            if (icntr <= 0)
            {
                SortedDictionary<string, Tuple<double, double, int>> symbols = new SortedDictionary<string, Tuple<double, double, int>>();
                for (int i = 0; i < ordersList.size(); i++)
                {
                    Order order = ordersList.get(i);
                    // Only the first order with a given symbol adds it, so that order's instrument
                    // values win; balance orders never add an entry.
                    if (!symbols.Keys.Contains(order.Symbol) && !string.IsNullOrWhiteSpace(order.Symbol))
                    {
                        if (order.isBalanceOrder())
                        {
                            continue;
                        }

                        // Tuple order is tick size, point value, digits; the loops below copy them
                        // into an InstrumentInfo.
                        symbols.Add(order.Symbol, new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue, order.Symboldigits));
                    }
                }
                this.symbolsMap = new SymbolsMap();
                foreach (var symbol in symbols)
                {
                    InstrumentInfo instrument = new InstrumentInfo();
                    instrument.decimals = symbol.Value.Item3;
                    instrument.tickSize = symbol.Value.Item1;
                    instrument.pointValue = symbol.Value.Item2;
                    this.symbolsMap.add(symbol.Key, symbol.Key, instrument);
                }
            }
            else
            {

                // Without orders the map is reset to empty.
                if (ordersList.size() < 1 || ordersList == null)
                {
                    this.symbolsMap = new SymbolsMap();
                    return;
                }
                SortedDictionary<string, Tuple<double, double, int>> symbols = new SortedDictionary<string, Tuple<double, double, int>>();
                SortedDictionary<string, Tuple<double, double, int>> magicNumbers = new SortedDictionary<string, Tuple<double, double, int>>();
                SortedDictionary<string, Tuple<double, double, int>> comments = new SortedDictionary<string, Tuple<double, double, int>>();
                // First pass: collects the distinct non-blank values for each enabled flag.
                for (int i = 0; i < ordersList.size(); i++)
                {
                    Order order = ordersList.get(i);
                    if (BrowserForm.user_settings["tradesBySymbols"] && !symbols.Keys.Contains(order.Symbol) && !string.IsNullOrWhiteSpace(order.Symbol))
                    {
                        // A balance order never adds a key, and the continue also skips its
                        // remaining checks for this order.
                        if (order.isBalanceOrder())
                        {
                            continue;
                        }

                        symbols.Add(order.Symbol, new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue, order.Symboldigits));
                    }
                    if (BrowserForm.user_settings["tradesByMagicNumbers"] && !magicNumbers.Keys.Contains(order.MagicNumber.ToString()) && !string.IsNullOrWhiteSpace(order.MagicNumber.ToString()))
                    {
                        if (order.isBalanceOrder())
                        {
                            continue;
                        }

                        magicNumbers.Add(order.MagicNumber.ToString(), new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue,
                            order.Symboldigits));
                    }
                    if (BrowserForm.user_settings["tradesByComments"] && !comments.Keys.Contains(order.Comment) && !string.IsNullOrWhiteSpace(order.Comment))
                    {
                        if (order.isBalanceOrder())
                        {
                            continue;
                        }

                        comments.Add(order.Comment, new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue, order.Symboldigits));
                    }
                }

                // With one flag, the map takes the values of that flag, checked in the order
                // symbols, magic numbers, comments.
                if (icntr < 2)
                {
                    this.symbolsMap = new SymbolsMap();
                    if (BrowserForm.user_settings["tradesBySymbols"])
                    {
                        foreach (var symbol in symbols)
                        {
                            InstrumentInfo instrument = new InstrumentInfo();
                            instrument.decimals = symbol.Value.Item3;
                            instrument.tickSize = symbol.Value.Item1;
                            instrument.pointValue = symbol.Value.Item2;
                            this.symbolsMap.add(symbol.Key, symbol.Key, instrument);
                        }
                    }
                    else if (BrowserForm.user_settings["tradesByMagicNumbers"])
                    {
                        foreach (var magicN in magicNumbers)
                        {
                            InstrumentInfo instrument = new InstrumentInfo();
                            instrument.decimals = magicN.Value.Item3;
                            instrument.tickSize = magicN.Value.Item1;
                            instrument.pointValue = magicN.Value.Item2;
                            this.symbolsMap.add(magicN.Key, magicN.Key, instrument);
                        }
                    }
                    else
                    {
                        foreach (var comment in comments)
                        {
                            InstrumentInfo instrument = new InstrumentInfo();
                            instrument.decimals = comment.Value.Item3;
                            instrument.tickSize = comment.Value.Item1;
                            instrument.pointValue = comment.Value.Item2;
                            this.symbolsMap.add(comment.Key, comment.Key, instrument);
                        }
                    }
                }
                else if (icntr < 3)
                {
                    // Second pass for two flags: builds "part:part" keys in the same order
                    // parse_resultKey splits them.
                    SortedDictionary<string, Tuple<double, double, int>> combinations = new SortedDictionary<string, Tuple<double, double, int>>();
                    for (int n = 0; n < ordersList.size(); n++)
                    {
                        Order order = ordersList.get(n);
                        if (BrowserForm.user_settings["tradesBySymbols"] && BrowserForm.user_settings["tradesByMagicNumbers"])
                        {
                            // A pair is formed only when both parts were collected in the first
                            // pass, so blank parts and values seen only on balance orders are left
                            // out; e.g. symbol "ABC" with magic 7 gives "ABC:7".
                            if (symbols.Keys.Contains(order.Symbol) && magicNumbers.Keys.Contains(order.MagicNumber.ToString()) && !combinations.Keys.Contains(order.Symbol + ":" + order.MagicNumber.ToString()))
                            {
                                combinations.Add(order.Symbol + ":" + order.MagicNumber.ToString(), new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue, order.Symboldigits));
                            }
                        }
                        else if (BrowserForm.user_settings["tradesBySymbols"] && BrowserForm.user_settings["tradesByComments"])
                        {
                            if (symbols.Keys.Contains(order.Symbol) && comments.Keys.Contains(order.Comment) && !combinations.Keys.Contains(order.Symbol + ":" + order.Comment))
                            {
                                combinations.Add(order.Symbol + ":" + order.Comment, new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue, order.Symboldigits));
                            }
                        }
                        else if (BrowserForm.user_settings["tradesByMagicNumbers"] && BrowserForm.user_settings["tradesByComments"])
                        {
                            if (magicNumbers.Keys.Contains(order.MagicNumber.ToString()) && comments.Keys.Contains(order.Comment) && !combinations.Keys.Contains(order.MagicNumber.ToString() + ":" + order.Comment))
                            {
                                combinations.Add(order.MagicNumber.ToString() + ":" + order.Comment, new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue, order.Symboldigits));
                            }
                        }
                    }
                    this.symbolsMap = new SymbolsMap();
                    foreach (var combination in combinations)
                    {
                        InstrumentInfo instrument = new InstrumentInfo();
                        instrument.decimals = combination.Value.Item3;
                        instrument.tickSize = combination.Value.Item1;
                        instrument.pointValue = combination.Value.Item2;
                        this.symbolsMap.add(combination.Key, combination.Key, instrument);
                    }
                }
                else
                {
                    SortedDictionary<string, Tuple<double, double, int>> combinations = new SortedDictionary<string, Tuple<double, double, int>>();
                    for (int n = 0; n < ordersList.size(); n++)
                    {
                        Order order = ordersList.get(n);
                        // With three or more flags, the key is "symbol:magic:comment", e.g.
                        // "ABC:7:note", and all three parts must have been collected.
                        if (symbols.Keys.Contains(order.Symbol) && magicNumbers.Keys.Contains(order.MagicNumber.ToString()) && comments.Keys.Contains(order.Comment) && !combinations.Keys.Contains(order.Symbol + ":" + order.MagicNumber.ToString() + ":" + order.Comment))
                        {
                            combinations.Add(order.Symbol + ":" + order.MagicNumber.ToString() + ":" + order.Comment, new Tuple<double, double, int>(order.SymboltickSize, order.SymbolpointValue, order.Symboldigits));
                        }
                    }
                    this.symbolsMap = new SymbolsMap();
                    foreach (var combination in combinations)
                    {
                        InstrumentInfo instrument = new InstrumentInfo();
                        instrument.decimals = combination.Value.Item3;
                        instrument.tickSize = combination.Value.Item1;
                        instrument.pointValue = combination.Value.Item2;
                        // The combined key is passed as both the first and second argument of add.
                        this.symbolsMap.add(combination.Key, combination.Key, instrument);
                    }
                }
            }
        }
    }
}
