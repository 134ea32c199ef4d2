/*
 * Ordered, duplicate-free collection of symbols, each with a SymbolInfo, looked up by name or by
 * the name's hash code. aSymbolInfo and aSymbols are parallel lists in insertion order, and both
 * hashtables map to positions in them. A name already present is ignored on add, so all four
 * structures stay aligned.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats
{
    public class SymbolsMap
    {
        private List<SymbolInfo> aSymbolInfo = new List<SymbolInfo>();
        private List<String> aSymbols = new List<String>();
        /// <summary>
        /// Name to list position.
        /// </summary>
        private Hashtable symbolIndex = new Hashtable();
        /// <summary>
        /// Name hash code to list position.
        /// </summary>
        private Hashtable symbolHashIndex = new Hashtable();

        public void add(String symbolName, String instrumentName, InstrumentInfo instrumentInfo)
        {
            if (!contains(symbolName))
            {
                aSymbolInfo.Add(new SymbolInfo(symbolName, instrumentName, instrumentInfo));
                aSymbols.Add(symbolName);
                symbolIndex.Add(symbolName, aSymbolInfo.Count - 1);
                // Hashtable.Add rejects an existing key, so two distinct names with equal hash
                // codes make this call throw.
                symbolHashIndex.Add(symbolName.GetHashCode(), aSymbolInfo.Count - 1);
            }
        }

        public bool contains(String symbolName)
        {
            return symbolIndex.ContainsKey(symbolName);
        }

        public List<String> list()
        {
            return aSymbols;
        }

        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public SymbolInfo get(String symbolName)
        {
            if (!contains(symbolName))
            {
                return null;
            }

            return aSymbolInfo[(int) symbolIndex[symbolName]];
        }

        public SymbolInfo get(int symbolHash)
        {
            if (!symbolHashIndex.ContainsKey(symbolHash))
            {
                return null;
            }
            return aSymbolInfo[(int) symbolHashIndex[symbolHash]];
        }

        /// <summary>
        /// Merges another map in its order; names already present are skipped by add.
        /// </summary>
        public void add(SymbolsMap symbolsMap)
        {
            foreach (String symbolName in symbolsMap.list())
            {
                SymbolInfo si = symbolsMap.get(symbolName);
                add(si.Symbol(), si.Instrument(), si.InstrumentInfo());
            }
        }

        /// <summary>
        /// SymbolInfo entries are copied through getClone, and the position tables are copied entry
        /// by entry, so the clone's structures are independent of this map's.
        /// </summary>
        public SymbolsMap getClone()
        {
            SymbolsMap clone = new SymbolsMap();
            foreach (SymbolInfo si in aSymbolInfo)
            {
                clone.aSymbolInfo.Add(si.getClone());
            }
            clone.aSymbols.AddRange(aSymbols);
            foreach (object key in symbolHashIndex.Keys)
            {
                clone.symbolHashIndex.Add(key, symbolHashIndex[key]);
            }
            foreach (object key in symbolIndex.Keys)
            {
                clone.symbolIndex.Add(key, symbolIndex[key]);
            }

            return clone;
        }

        /// <summary>
        /// Returns a result only when there is exactly one symbol; an empty or multi-symbol map
        /// gives null.
        /// </summary>
        public InstrumentInfo getDefaultInstrumentInfo()
        {
            if (aSymbolInfo.Count == 1)
            {
                return aSymbolInfo[0].InstrumentInfo();
            }
            return null;
        }

    }
}
