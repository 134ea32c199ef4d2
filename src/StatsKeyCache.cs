/*
 * Resolves statistic names to StatInfo records, each giving a value type and a slot index, through
 * tables keyed by string.GetHashCode. It also keeps a lock-guarded registry for names outside
 * those tables. A long name goes straight to getKey. A short name goes through getShortKey, which
 * turns its hash into the long-name hash and then calls getKey. Names missing from defaultKeysMap
 * are recorded with registerKey, whose returned hash later recovers the name through
 * getUnknownKeyName; both methods throw for hashes that defaultKeysMap already holds. All tables
 * are static and shared by every caller in the process.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace QuantAnalyzer.Stats
{

    /// <summary>
    /// Every member is static; the class keeps no per-instance state besides what StatInfo holds.
    /// </summary>
    class StatsKeyCache
    {
        /// <summary>
        /// One statistic's entry: long name, short name, value type, and its slot index among
        /// statistics of that type.
        /// </summary>
        public class StatInfo
        {
            /// <summary>
            /// Indices restart for each type: in defaultKeysMap, ints run 0 to 11, doubles 0 to 62
            /// and longs 0 to 1, so each index is below the matching intsCount, doublesCount or
            /// longsCount.
            /// </summary>
            public Int32 index;
            public string name;
            public string shortName;
            /// <summary>
            /// Holds TypeInt (1), TypeLong (2) or TypeDouble (3); the tables use only these three
            /// values.
            /// </summary>
            public int type;

            public StatInfo(Int32 index, string name, string shortName, int type)
            {
                this.index = index;
                this.name = name;
                this.shortName = shortName;
                this.type = type;
            }
        }

        /// <summary>
        /// Maps a short-name hash to a long-name hash. getShortKey passes the value on to getKey,
        /// so every value here must also be a key in defaultKeysMap, or the lookup yields null.
        /// </summary>
        public static Hashtable defaultShortKeysMap = new Hashtable(new Dictionary<int, int>
        {
            { "NmbLss".GetHashCode(), "NumberOfLosses".GetHashCode() },
            { "MxCnsLss".GetHashCode(), "MaxConsecLosses".GetHashCode() },
            { "TtlTrdMons".GetHashCode(), "TotalTradingMonths".GetHashCode() },
            { "StgntnPrd".GetHashCode(), "Stagnation".GetHashCode() },
            { "MxCnsWns".GetHashCode(), "MaxConsecWins".GetHashCode() },
            { "NmbPrfts".GetHashCode(), "NumberOfProfits".GetHashCode() },
            { "TtlTrdYrs".GetHashCode(), "TotalTradingYears".GetHashCode() },
            { "NmbCncld".GetHashCode(), "NumberOfCanceled".GetHashCode() },
            { "TtlTrdDs".GetHashCode(), "TotalTradingDays".GetHashCode() },
            { "DgrsFrdm".GetHashCode(), "DegreesOfFreedom".GetHashCode() },
            { "NmbTrds".GetHashCode(), "NumberOfTrades".GetHashCode() },
            { "Cmplxt".GetHashCode(), "Complexity".GetHashCode() },
            { "MxLss".GetHashCode(), "MaxLoss".GetHashCode() },
            { "ShrpRt".GetHashCode(), "SharpeRatio".GetHashCode() },
            { "Cmmsn".GetHashCode(), "Commission".GetHashCode() },
            { "AvgCnsLss".GetHashCode(), "AvgConsecLosses".GetHashCode() },
            { "ZPrbb".GetHashCode(), "ZProbability".GetHashCode() },
            { "ZScr".GetHashCode(), "ZScore".GetHashCode() },
            { "RXpScr".GetHashCode(), "RExpectancyscore".GetHashCode() },
            { "Ahpr".GetHashCode(), "AHPR".GetHashCode() },
            { "ClmrRt".GetHashCode(), "CalmarRatio".GetHashCode() },
            { "DD".GetHashCode(), "Drawdown".GetHashCode() },
            { "NtPrft".GetHashCode(), "NetProfit".GetHashCode() },
            { "Stblt".GetHashCode(), "Stability".GetHashCode() },
            { "AvgTrdsMnt".GetHashCode(), "AvgTradesPerMonth".GetHashCode() },
            { "PipDD".GetHashCode(), "DrawdownPips".GetHashCode() },
            { "AvgPrftYr".GetHashCode(), "AvgProfitPerYear".GetHashCode() },
            { "GrsLss".GetHashCode(), "GrossLoss".GetHashCode() },
            { "AvgPrftMnt".GetHashCode(), "AvgProfitPerMonth".GetHashCode() },
            { "AvgTrd".GetHashCode(), "AvgTrade".GetHashCode() },
            { "AvgAbsTrd".GetHashCode(), "AvgAbsTrade".GetHashCode() },
            { "AvgPrftD".GetHashCode(), "AvgProfitPerDay".GetHashCode() },
            { "AvgCnsWn".GetHashCode(), "AvgConsecWins".GetHashCode() },
            { "PctDD".GetHashCode(), "DrawdownPct".GetHashCode() },
            { "WnLssRt".GetHashCode(), "WinLossRatio".GetHashCode() },
            { "AarDDRt".GetHashCode(), "AnnualPctReturnDDRatio".GetHashCode() },
            { "AnnPctRet".GetHashCode(), "AnnualPctReturn".GetHashCode() },
            { "RetDDRt".GetHashCode(), "ReturnDDRatio".GetHashCode() },
            { "PayRt".GetHashCode(), "PayoutRatio".GetHashCode() },
            { "PrfFctr".GetHashCode(), "ProfitFactor".GetHashCode() },
            { "AvgBrWn".GetHashCode(), "AvgBarsWin".GetHashCode() },
            { "Sng".GetHashCode(), "SQN".GetHashCode() },
            { "AvgBrTrd".GetHashCode(), "AvgBarsInTrade".GetHashCode() },
            { "AvgWn".GetHashCode(), "AvgWin".GetHashCode() },
            { "AvfLss".GetHashCode(), "AvgLoss".GetHashCode() },
            { "CAGR".GetHashCode(), "CAGR".GetHashCode() },
            { "RXpctnc".GetHashCode(), "RExpectancy".GetHashCode() },
            { "RXpctncScr".GetHashCode(), "RExpectancyScore".GetHashCode() },
            { "Smmtr".GetHashCode(), "Symmetry".GetHashCode() },
            { "SqnScr".GetHashCode(), "SQNScore".GetHashCode() },
            { "AvgTrdsD".GetHashCode(), "AvgTradesPerDay".GetHashCode() },
            { "AvgTrdsY".GetHashCode(), "AvgTradesPerYear".GetHashCode() },
            { "Expc".GetHashCode(), "Expectancy".GetHashCode() },
            { "GrssPrft".GetHashCode(), "GrossProfit".GetHashCode() },
            { "AvrBrLss".GetHashCode(), "AvgBarsLoss".GetHashCode() },
            { "WinPct".GetHashCode(), "WinningPct".GetHashCode() },
            { "StagPct".GetHashCode(), "StagnationPct".GetHashCode() },
            { "MxPrft".GetHashCode(), "MaxProfit".GetHashCode() },
            { "Expsr".GetHashCode(), "Exposure".GetHashCode() },
            { "IntDep".GetHashCode(), "InitialDeposit".GetHashCode() },
            { "Fitness".GetHashCode(), "Fitness".GetHashCode() },
            { "StdDev".GetHashCode(), "StandardDev".GetHashCode() },
            { "StagFrm".GetHashCode(), "StagnationTo".GetHashCode() },
            { "StagTo".GetHashCode(), "StagnationFrom".GetHashCode() },
            { "SHPR".GetHashCode(), "SHPR".GetHashCode() },
            { "AmbTrd".GetHashCode(), "AmbiguousTrades".GetHashCode() },
            { "AmbTrdPct".GetHashCode(), "AmbiguousTradesPct".GetHashCode() },
            { "BckDur".GetHashCode(), "BacktestDuration".GetHashCode() },
            { "FiltRes".GetHashCode(), "FiltersResult".GetHashCode() },
            { "MinEC".GetHashCode(), "MiniEquityChart".GetHashCode() },
            { "RSQR".GetHashCode(), "RSquared".GetHashCode() },
            { "StabSQ3".GetHashCode(), "StabilitySQ3".GetHashCode() },
            { "TrdSym".GetHashCode(), "TradesSymmetry".GetHashCode() },
            { "WYP".GetHashCode(), "WorstYearProfit".GetHashCode() },
            { "ActDD".GetHashCode(), "ActualDD".GetHashCode() },
            { "ActDDPct".GetHashCode(), "ActualDrawdownPct".GetHashCode() },
            { "NSym".GetHashCode(), "NSymmetry".GetHashCode() },
        });

        /// <summary>
        /// Keyed by the hash of the long name, the same hash getKey(String) computes. Because the
        /// keys come from string.GetHashCode, a stored int key only matches hashes computed in the
        /// same process on runtimes that randomize string hashing. Each entry's shortName is a key
        /// in defaultShortKeysMap that maps back to this entry's name hash; an entry added here
        /// needs that reverse pair as well.
        /// </summary>
        public static Hashtable defaultKeysMap = new Hashtable(new Dictionary<int, StatInfo>
        {
            { ("NumberOfLosses").GetHashCode(), new StatsKeyCache.StatInfo(0, "NumberOfLosses", "NmbLss", 1) },
            { ("MaxConsecLosses").GetHashCode(), new StatsKeyCache.StatInfo(1, "MaxConsecLosses", "MxCnsLss", 1) },
            { ("TotalTradingMonths").GetHashCode(), new StatsKeyCache.StatInfo(2, "TotalTradingMonths", "TtlTrdMons", 1) },
            { ("Stagnation").GetHashCode(), new StatsKeyCache.StatInfo(3, "Stagnation", "StgntnPrd", 1) },
            { ("MaxConsecWins").GetHashCode(), new StatsKeyCache.StatInfo(4, "MaxConsecWins", "MxCnsWns", 1) },
            { ("NumberOfProfits").GetHashCode(), new StatsKeyCache.StatInfo(5, "NumberOfProfits", "NmbPrfts", 1) },
            { ("TotalTradingYears").GetHashCode(), new StatsKeyCache.StatInfo(6, "TotalTradingYears", "TtlTrdYrs", 1) },
            { ("NumberOfCanceled").GetHashCode(), new StatsKeyCache.StatInfo(7, "NumberOfCanceled", "NmbCncld", 1) },
            { ("TotalTradingDays").GetHashCode(), new StatsKeyCache.StatInfo(8, "TotalTradingDays", "TtlTrdDs", 1) },
            { ("DegreesOfFreedom").GetHashCode(), new StatsKeyCache.StatInfo(9, "DegreesOfFreedom", "DgrsFrdm", 1) },
            { ("NumberOfTrades").GetHashCode(), new StatsKeyCache.StatInfo(10, "NumberOfTrades", "NmbTrds", 1) },
            { ("Complexity").GetHashCode(), new StatsKeyCache.StatInfo(11, "Complexity", "Cmplxt", 1) },
            { ("MaxLoss").GetHashCode(), new StatsKeyCache.StatInfo(0, "MaxLoss", "MxLss", 3) },
            { ("SharpeRatio").GetHashCode(), new StatsKeyCache.StatInfo(1, "SharpeRatio", "ShrpRt", 3) },
            { ("Commission").GetHashCode(), new StatsKeyCache.StatInfo(2, "Commission", "Cmmsn", 3) },
            { ("AvgConsecLosses").GetHashCode(), new StatsKeyCache.StatInfo(3, "AvgConsecLosses", "AvgCnsLss", 3) },
            { ("ZProbability").GetHashCode(), new StatsKeyCache.StatInfo(4, "ZProbability", "ZPrbb", 3) },
            { ("ZScore").GetHashCode(), new StatsKeyCache.StatInfo(5, "ZScore", "ZScr", 3) },
            { ("RExpectancyscore").GetHashCode(), new StatsKeyCache.StatInfo(6, "RExpectancyscore", "RXpScr", 3) },
            { ("AHPR").GetHashCode(), new StatsKeyCache.StatInfo(7, "AHPR", "Ahpr", 3) },
            { ("CalmarRatio").GetHashCode(), new StatsKeyCache.StatInfo(8, "CalmarRatio", "ClmrRt", 3) },
            { ("Drawdown").GetHashCode(), new StatsKeyCache.StatInfo(9, "Drawdown", "DD", 3) },
            { ("NetProfit").GetHashCode(), new StatsKeyCache.StatInfo(10, "NetProfit", "NtPrft", 3) },
            { ("Stability").GetHashCode(), new StatsKeyCache.StatInfo(11, "Stability", "Stblt", 3) },
            { ("AvgTradesPerMonth").GetHashCode(), new StatsKeyCache.StatInfo(12, "AvgTradesPerMonth", "AvgTrdsMnt", 3) },
            { ("DrawdownPips").GetHashCode(), new StatsKeyCache.StatInfo(13, "DrawdownPips", "PipDD", 3) },
            { ("AvgProfitPerYear").GetHashCode(), new StatsKeyCache.StatInfo(14, "AvgProfitPerYear", "AvgPrftYr", 3) },
            { ("GrossLoss").GetHashCode(), new StatsKeyCache.StatInfo(15, "GrossLoss", "GrsLss", 3) },
            { ("AvgProfitPerMonth").GetHashCode(), new StatsKeyCache.StatInfo(16, "AvgProfitPerMonth", "AvgPrftMnt", 3) },
            { ("AvgTrade").GetHashCode(), new StatsKeyCache.StatInfo(17, "AvgTrade", "AvgTrd", 3) },
            { ("AvgAbsTrade").GetHashCode(), new StatsKeyCache.StatInfo(18, "AvgAbsTrade", "AvgAbsTrd", 3) },
            { ("AvgProfitPerDay").GetHashCode(), new StatsKeyCache.StatInfo(19, "AvgProfitPerDay", "AvgPrftD", 3) },
            { ("AvgConsecWins").GetHashCode(), new StatsKeyCache.StatInfo(20, "AvgConsecWins", "AvgCnsWn", 3) },
            { ("DrawdownPct").GetHashCode(), new StatsKeyCache.StatInfo(21, "DrawdownPct", "PctDD", 3) },
            { ("WinLossRatio").GetHashCode(), new StatsKeyCache.StatInfo(22, "WinLossRatio", "WnLssRt", 3) },
            { ("AnnualPctReturnDDRatio").GetHashCode(), new StatsKeyCache.StatInfo(23, "AnnualPctReturnDDRatio", "AarDDRt", 3) },
            { ("AnnualPctReturn").GetHashCode(), new StatsKeyCache.StatInfo(24, "AnnualPctReturn", "AnnPctRet", 3) },
            { ("ReturnDDRatio").GetHashCode(), new StatsKeyCache.StatInfo(25, "ReturnDDRatio", "RetDDRt", 3) },
            { ("PayoutRatio").GetHashCode(), new StatsKeyCache.StatInfo(26, "PayoutRatio", "PayRt", 3) },
            { ("ProfitFactor").GetHashCode(), new StatsKeyCache.StatInfo(27, "ProfitFactor", "PrfFctr", 3) },
            { ("AvgBarsWin").GetHashCode(), new StatsKeyCache.StatInfo(28, "AvgBarsWin", "AvgBrWn", 3) },
            { ("SQN").GetHashCode(), new StatsKeyCache.StatInfo(29, "SQN", "Sng", 3) },
            { ("AvgBarsInTrade").GetHashCode(), new StatsKeyCache.StatInfo(30, "AvgBarsInTrade", "AvgBrTrd", 3) },
            { ("AvgWin").GetHashCode(), new StatsKeyCache.StatInfo(31, "AvgWin", "AvgWn", 3) },
            { ("AvgLoss").GetHashCode(), new StatsKeyCache.StatInfo(32, "AvgLoss", "AvfLss", 3) },
            { ("CAGR").GetHashCode(), new StatsKeyCache.StatInfo(33, "CAGR", "CAGR", 3) },
            { ("RExpectancy").GetHashCode(), new StatsKeyCache.StatInfo(34, "RExpectancy", "RXpctnc", 3) },
            { ("RExpectancyScore").GetHashCode(), new StatsKeyCache.StatInfo(35, "RExpectancyScore", "RXpctncScr", 3) },
            { ("Symmetry").GetHashCode(), new StatsKeyCache.StatInfo(36, "Symmetry", "Smmtr", 3) },
            { ("SQNScore").GetHashCode(), new StatsKeyCache.StatInfo(37, "SQNScore", "SqnScr", 3) },
            { ("AvgTradesPerDay").GetHashCode(), new StatsKeyCache.StatInfo(38, "AvgTradesPerDay", "AvgTrdsD", 3) },
            { ("AvgTradesPerYear").GetHashCode(), new StatsKeyCache.StatInfo(39, "AvgTradesPerYear", "AvgTrdsY", 3) },
            { ("Expectancy").GetHashCode(), new StatsKeyCache.StatInfo(40, "Expectancy", "Expc", 3) },
            { ("GrossProfit").GetHashCode(), new StatsKeyCache.StatInfo(41, "GrossProfit", "GrssPrft", 3) },
            { ("AvgBarsLoss").GetHashCode(), new StatsKeyCache.StatInfo(42, "AvgBarsLoss", "AvrBrLss", 3) },
            { ("WinningPct").GetHashCode(), new StatsKeyCache.StatInfo(43, "WinningPct", "WinPct", 3) },
            { ("StagnationPct").GetHashCode(), new StatsKeyCache.StatInfo(44, "StagnationPct", "StagPct", 3) },
            { ("MaxProfit").GetHashCode(), new StatsKeyCache.StatInfo(45, "MaxProfit", "MxPrft", 3) },
            { ("Exposure").GetHashCode(), new StatsKeyCache.StatInfo(46, "Exposure", "Expsr", 3) },
            { ("InitialDeposit").GetHashCode(), new StatsKeyCache.StatInfo(47, "InitialDeposit", "IntDep", 3) },
            { ("Fitness").GetHashCode(), new StatsKeyCache.StatInfo(48, "Fitness", "Fitness", 3) },
            { ("StandardDev").GetHashCode(), new StatsKeyCache.StatInfo(49, "StandardDev", "StdDev", 3) },
            { ("SHPR").GetHashCode(), new StatsKeyCache.StatInfo(50, "SHPR", "SHPR", 3) },
            { ("AmbiguousTrades").GetHashCode(), new StatsKeyCache.StatInfo(51, "AmbiguousTrades", "AmbTrd", 3) },
            { ("AmbiguousTradesPct").GetHashCode(), new StatsKeyCache.StatInfo(52, "AmbiguousTradesPct", "AmbTrdPct", 3) },
            { ("BacktestDuration").GetHashCode(), new StatsKeyCache.StatInfo(53, "BacktestDuration", "BckDur", 3) },
            { ("FiltersResult").GetHashCode(), new StatsKeyCache.StatInfo(54, "FiltersResult", "FiltRes", 3) },
            { ("MiniEquityChart").GetHashCode(), new StatsKeyCache.StatInfo(55, "MiniEquityChart", "MinEC", 3) },
            { ("RSquared").GetHashCode(), new StatsKeyCache.StatInfo(56, "RSquared", "RSQR", 3) },
            { ("StabilitySQ3").GetHashCode(), new StatsKeyCache.StatInfo(57, "StabilitySQ3", "StabSQ3", 3) },
            { ("TradesSymmetry").GetHashCode(), new StatsKeyCache.StatInfo(58, "TradesSymmetry", "TrdSym", 3) },
            { ("WorstYearProfit").GetHashCode(), new StatsKeyCache.StatInfo(59, "WorstYearProfit", "WYP", 3) },
            { ("ActualDD").GetHashCode(), new StatsKeyCache.StatInfo(60, "ActualDD", "ActDD", 3) },
            { ("ActualDrawdownPct").GetHashCode(), new StatsKeyCache.StatInfo(61, "ActualDrawdownPct", "ActDDPct", 3) },
            { ("NSymmetry").GetHashCode(), new StatsKeyCache.StatInfo(62, "NSymmetry", "NSym", 3) },
            { ("StagnationTo").GetHashCode(), new StatsKeyCache.StatInfo(0, "StagnationTo", "StagFrm", 2) },
            { ("StagnationFrom").GetHashCode(), new StatsKeyCache.StatInfo(1, "StagnationFrom", "StagTo", 2) },
        });

        /// <summary>
        /// Holds names registered at run time, keyed by name hash with the name as value. Only
        /// registerKey adds to it, and stampedLock guards it.
        /// </summary>
        private static Hashtable unknownKeysMap = new Hashtable();

        /// <summary>
        /// Reader/writer lock for unknownKeysMap. The default constructor makes it non-recursive,
        /// so a thread already holding it must not try to enter it again.
        /// </summary>
        private static ReaderWriterLockSlim stampedLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Int type
        /// </summary>
        public const int TypeInt = 1;
        /// <summary>
        /// Long type
        /// </summary>
        public const int TypeLong = 2;
        /// <summary>
        /// Double type
        /// </summary>
        public const int TypeDouble = 3;

        /// <summary>
        /// Slot counts per value type. Each equals the number of defaultKeysMap entries of that
        /// type: 12 TypeInt, 63 TypeDouble and 2 TypeLong. Adding an entry of a type means raising
        /// the matching count.
        /// </summary>
        private static int intsCount = 12;
        private static int doublesCount = 63;
        private static int longsCount = 2;

        /// <summary>
        /// A null key throws at the hash step, before any lookup. A name absent from
        /// defaultKeysMap, such as one given to registerKey, yields null.
        /// </summary>
        public static StatsKeyCache.StatInfo getKey(String key)
        {
            return getKey(key.GetHashCode());
        }

        /// <summary>
        /// Checks for the hash first, so a missing hash gives null instead of a failed cast. For
        /// example, the hash of "NetProfit" returns the entry with index 10 and type 3.
        /// </summary>
        public static StatsKeyCache.StatInfo getKey(int keyHash)
        {
            if (defaultKeysMap.ContainsKey(keyHash))
            {
                return (StatsKeyCache.StatInfo)defaultKeysMap[keyHash];
            }
            return null;
        }

        /// <summary>
        /// Works in two steps: defaultShortKeysMap turns the short-name hash into a long-name hash,
        /// then getKey looks that hash up. For example, the hash of "NtPrft" becomes the hash of
        /// "NetProfit" and yields index 10, type 3.
        /// </summary>
        public static StatsKeyCache.StatInfo getShortKey(int hashCode)
        {
            // Sentinel that stays in place when the short-name hash is not in the table, sending
            // the method to the null return.
            int longKeyHash = -1111111111;
            if (defaultShortKeysMap.ContainsKey(hashCode))
            {
                // Table values are boxed ints, so this cast unboxes them.
                longKeyHash = (int)defaultShortKeysMap[hashCode];
            }
            if (longKeyHash == -1111111111)
            {
                return null;
            }
            // Null also comes back here when the mapped long-name hash has no entry in
            // defaultKeysMap.
            return getKey(longKeyHash);
        }

        /// <summary>
        /// Records a name that has no defaultKeysMap entry and returns its hash. That hash is the
        /// handle getUnknownKeyName takes. Registering the same name again returns the same hash
        /// and adds nothing.
        /// </summary>
        public static int registerKey(String key)
        {
            int hashCode = key.GetHashCode();
            // Known names are refused with an exception, which keeps default statistics out of
            // unknownKeysMap.
            if (defaultKeysMap.ContainsKey(hashCode))
            {
                throw new Exception("Key " + key + "is known, use getKey() instead!");
            }
            //check for fast cases
            stampedLock.TryEnterReadLock(10);
            // Fast path: the read lock is tried for at most 10 ms before this block. An existing
            // entry is returned only if that lock was actually obtained; otherwise control falls
            // through to the write path.
            try
            {
                if (unknownKeysMap.ContainsKey(hashCode) && stampedLock.IsReadLockHeld)
                {
                    return hashCode;
                }
            }
            finally
            {
                // Exits only when the timed attempt succeeded, since ExitReadLock throws if the
                // lock is not held.
                if (stampedLock.IsReadLockHeld)
                {
                    stampedLock.ExitReadLock();
                }
            }
            // The ContainsKey check below is repeated because another thread may have added the
            // key between the two locks.
            stampedLock.EnterWriteLock();
            // EnterWriteLock above waits with no timeout, so the check and add below always run
            // with exclusive access.
            try
            {
                if (unknownKeysMap.ContainsKey(hashCode))
                {
                    return hashCode;
                }
                // Hashtable.Add throws on a duplicate key; the check just above, under the same
                // write lock, keeps that from happening.
                unknownKeysMap.Add(hashCode, key);
                return hashCode;
            }
            finally
            {
                // The write lock is released on both return paths and if Add throws.
                if (stampedLock.IsWriteLockHeld)
                {
                    stampedLock.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Returns the name registerKey stored under this hash, or null if none was stored, because
        /// the Hashtable indexer returns null for a missing key.
        /// </summary>
        public static String getUnknownKeyName(int hash)
        {
            // Hashes found in defaultKeysMap are refused with an exception; their names come from
            // getKey instead.
            if (defaultKeysMap.ContainsKey(hash))
            {
                throw new Exception("Key with hash " + hash + "is known, use getKey() instead!");
            }

            // Tries the read lock for up to 10 ms, then reads the entry on the next line.
            stampedLock.TryEnterReadLock(10);
            String key = (String)unknownKeysMap[hash];

            // If the first attempt obtained the lock, it is released and the first lookup is
            // returned. Otherwise one more 10 ms attempt is made, and its lookup result replaces
            // the first.
            if (stampedLock.IsReadLockHeld)
            {
                stampedLock.ExitReadLock();
            }
            else
            {
                stampedLock.TryEnterReadLock(10);
                try
                {
                    key = (String)unknownKeysMap[hash];
                }
                finally
                {
                    // Released only if this second timed attempt actually acquired the lock.
                    if (stampedLock.IsReadLockHeld)
                    {
                        stampedLock.ExitReadLock();
                    }
                }
            }
            return key;
        }

        /// <summary>
        /// True only for long-name hashes in defaultKeysMap. A short-name hash counts only where it
        /// equals its long name, as with "CAGR", "Fitness" and "SHPR". Hashes returned by
        /// registerKey give false, since registerKey refuses known names.
        /// </summary>
        public static bool isDefaultValue(int hash)
        {
            return defaultKeysMap.ContainsKey(hash);
        }

        /// <summary>
        /// These counts are only ever read here and do not grow when registerKey adds names.
        /// </summary>
        public static int getIntsCount()
        {
            return intsCount;
        }

        public static int getDoublesCount()
        {
            return doublesCount;
        }

        public static int getLongsCount()
        {
            return longsCount;
        }
    }
}
