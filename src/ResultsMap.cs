/*
 * Holds the named results of one results group, keeping their keys in insertion order and a list
 * of symbols for each result. Adding a result under an existing key clears and replaces the old
 * one, moving the key to the end. Removing a result drops its key, result and symbols together.
 * Lookups map null or "*" to the portfolio result and fall back to the main result key, which is
 * chosen lazily as the first key. Each change sets the owning group's updated flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace QuantAnalyzer.Stats
{

    public class ResultsMap
    {

        /// <summary>
        /// Insertion order matters, because the first key becomes the main result key when none is
        /// set.
        /// </summary>
        private List<string> resultKeys = new List<string>();

        /// <summary>
        /// Set by the first addResult, cleared when that result is removed, and refilled lazily by
        /// getMainResultKey.
        /// </summary>
        private string mainResultKey;

        private ResultsGroup resultsGroup;

        /// <summary>
        /// Wraps resultKeys itself, so it reflects every later add and remove.
        /// </summary>
        private ReadOnlyCollection<string> unmodifiableResultKeys;

        /// <summary>
        /// Maps each result key to a List&lt;string&gt; of symbol names, and is always kept in step
        /// with resultKeys.
        /// </summary>
        private Hashtable resultSymbols = new Hashtable();

        private Hashtable results = new Hashtable();


        public ResultsMap(ResultsGroup resultsGroup)
        {
            this.resultsGroup = resultsGroup;
            resultKeys.Clear();
            // The read-only wrapper must be built after the list exists and holds the same list
            // instance.
            unmodifiableResultKeys = new ReadOnlyCollection<string>(resultKeys);
        }

        public virtual ResultsMap clone(ResultsGroup newRG)
        {
            ResultsMap rm = new ResultsMap(newRG);
            // The new group is marked updated as soon as the copy begins.
            newRG.updated = true;

            //clone the result keys directly
            rm.resultKeys.AddRange(resultKeys);

            //clone the result symbols
            foreach (string key in resultSymbols.Keys)
            {
                // Each symbol list is copied into a new list, so symbols added later to the copy
                // do not affect this map.
                List<string> resultSymbols = ((IEnumerable<string>) this.resultSymbols[key]).ToList();
                rm.resultSymbols.Add(key, resultSymbols.Select((item) => (string) item.Clone()).ToList());
            }
            //clone the result themselves
            rm.results.Clear();
            foreach (string key in results.Keys)
            {
                Result r = (Result) results[key];
                // Each result is cloned against the new group, not this map's group.
                rm.results.Add(key, r.clone(newRG));
            }
            //clone the main result key
            rm.mainResultKey = mainResultKey;

            return rm;
        }


        public virtual Result get(string resultKey)
        {
            // Null and "*" both mean the portfolio result.
            if (resultKey == null || resultKey.Equals("*"))
            {
                resultKey = "Portfolio";
            }

            // An empty map throws here, before any key is tried.
            if (results.Count == 0)
            {
                throw new Exception("ResultGroup doesn't contain any results!");
            }

            if (resultKeys.Contains(resultKey))
            {
                return (Result) results[resultKey];
            }
            else if (resultKey.Equals("Portfolio"))
            {
                // Without a "Portfolio" key, a portfolio request falls back to the main result,
                // which is the first key unless one was set.
                if (this.isPortfolio())
                {
                    return (Result) results[resultKey];
                }
                else
                {
                    //take the first one in the results
                    return (Result) results[this.getMainResultKey()];
                }
            }
            else
            {
                //check if there's a result that has this symbol name + '*'
                //remove the '*'
                resultKey = resultKey.Replace("*", "");

                //then check if that key exists
                if (resultKeys.Contains(resultKey))
                {
                    return (Result) results[resultKey];
                }
            }
            throw new Exception("ResultGroup doesn't contain result with key '" + resultKey + "'!");
        }

        public virtual bool isPortfolio()
        {
            return resultKeys.Contains("Portfolio");
        }


        public virtual string getMainResultKey()
        {
            // After the main result is removed this picks the first remaining key. With no results
            // it throws instead of indexing an empty list.
            if (mainResultKey == null)
            {
                if (results.Count == 0)
                {
                    throw new Exception("ResultGroup doesn't contain any results!");
                }

                mainResultKey = resultKeys[0];
            }
            return mainResultKey;
        }

        public virtual List<string> keys()
        {
            // Returns a new list, so callers cannot change the stored key order through it.
            return unmodifiableResultKeys.ToList();
        }


        public virtual void removeResult(string resultKey, bool destroyRemovedResult)
        {
            // An unknown key is a no-op, and the group is not marked updated.
            if (!results.ContainsKey(resultKey))
            {
                return;
            }

            Result r = (Result) results[resultKey];
            // The result is cleared only on request, so a caller may keep using a result it
            // detached.
            if (destroyRemovedResult)
            {
                r.clear();
            }
            resultKeys.Remove(resultKey);
            results.Remove(resultKey);
            resultSymbols.Remove(resultKey);

            // The next getMainResultKey call picks the first remaining key.
            if (mainResultKey != null && mainResultKey.Equals(resultKey))
            {
                mainResultKey = null;
            }
            resultsGroup.updated = true;
        }

        public virtual void addResult(string resultKey, SettingsMap settings)
        {
            this.addResult(resultKey, settings, null);
        }

        public virtual void addResult(string resultKey, SettingsMap settings, Result result)
        {
            //If this key already exists, remove the old one and clear it
            if (results.ContainsKey(resultKey))
            {
                ((Result) results[resultKey]).clear();
                results.Remove(resultKey);
                resultSymbols.Remove(resultKey);
                resultKeys.Remove(resultKey);
            }

            if (mainResultKey == null)
            {
                mainResultKey = resultKey;
            }

            if (result == null)
            {
                // With no result supplied, a new one is built for this key, this map's group and
                // the given settings.
                result = new Result(resultKey, this.resultsGroup, settings);
            }


            // A replaced result starts again with an empty symbol list.
            resultSymbols.Add(resultKey, new List<string>());
            resultKeys.Add(resultKey);
            results.Add(resultKey, result);

            resultsGroup.updated = true;

        }

        public virtual void computeAllStats(SettingsMap specialValues, OrdersList orders)
        {
            // Every result computes its statistics, in the enumeration order of the Hashtable, not
            // in key order.
            foreach (string name in results.Keys)
            {
                ((Result) results[name]).computeAllStats(specialValues, orders);
            }
        }

        public virtual void computeAllStats(SettingsMap specialValues)
        {
            foreach (string name in results.Keys)
            {
                ((Result) results[name]).computeAllStats(specialValues);
            }
        }

        //add a symbol to a result
        public virtual void addSymbol(string resultKey, string symbolName)
        {
            // A symbol is added only if the result exists and the group's symbols map defines it.
            // Adding it twice throws.
            if (!hasResult(resultKey))
            {
                throw new Exception("Result '" + resultKey + "' is not defined in this Results map!");
            }

            if (!resultsGroup.symbols().contains(symbolName))
            {
                throw new Exception("Symbol '" + symbolName + "' is not defined in Symbols map of this results group! Use symbols.add(...) to define it before adding it here. Available symbols: " + string.Join(",", resultsGroup.symbols().list().ToArray()));
            }

            List<string> checkForDuplicates = ((IEnumerable<string>) resultSymbols[resultKey]).ToList();
            foreach (string symbol in checkForDuplicates)
            {
                if (symbol.Equals(symbolName))
                {
                    throw new Exception("this symbol already exists in the array, we don't need to add it there");
                }
            }
            ((List<string>) resultSymbols[resultKey]).Add(symbolName);
        }

        //get symbols for which this individual result was performed
        public virtual List<string> getSymbolsForResult(string resultKey)
        {
            if (!hasResult(resultKey))
            {
                throw new Exception("Result '" + resultKey + "' is not defined in this Results map!");
            }
            // The stored list itself is returned, so symbols added to it by the caller change this
            // map.
            return (List<string>) resultSymbols[resultKey];
        }

        public virtual bool hasResult(string resultKey)
        {
            return resultKeys.Contains(resultKey);
        }


    } //end class

}
