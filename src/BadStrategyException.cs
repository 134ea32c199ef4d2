/*
 * Defines the integer codes a strategy can be rejected with, together with their short and long
 * texts, and the exception that carries one such code. Codes below ReasonThreshold are single-bit
 * flags that can be OR-ed into one int. The codes from ReasonThreshold up to 10013 are plain
 * distinct values. From PrefixInitialConditions, PrefixNormalConditions and
 * PrefixCrossCheckConditions upward, a code is a prefix plus a condition number. Static helpers
 * split combined flags, pick the first set flag in a fixed order, test or throw on a mask, and
 * turn codes into text. That text is localized through L when the class is first loaded.
 * TradingException is the base type, and StrategyProblem pairs a flag code with its two texts for
 * listing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace QuantAnalyzer.Stats {
    /// <summary>Thrown when a strategy has some flaws or weaknesses.</summary>
    internal class BadStrategyException : TradingException
    {
        // keep it <ReasonThreshold
        public const int ReasonNoTrades = 1;
        /// <summary>
        /// The flag values are distinct powers of two, so several combine without loss. For
        /// example, ReasonNoTrades | ReasonZeroPLTrades = 1 | 4 = 5, and getSubReasons(5) gives
        /// back [1, 4].
        /// </summary>
        public const int ReasonTooLittleTrades = 2;
        public const int ReasonZeroPLTrades = 4;
        public const int ReasonTooShortTrades = 8;
        public const int ReasonZeroDurationTrades = 16;
        public const int ReasonTooManyOpenTrades = 32;
        public const int ReasonTooLongTrade = 64;
        public const int ReasonNoFilledTrades = 256;
        public const int ReasonOutlierTrade = 512;
        public const int ReasonAmbiguousTrades = 1024;

        // keep it >=ReasonThreshold && <PrefixInitialConditions
        public const int ReasonThreshold = 10000;
        /// <summary>
        /// These values are matched by equality, not as bits. getSubReasons passes any value at or
        /// above ReasonThreshold through whole. ReasonThreshold itself, 10000, is also a reason
        /// with its own text in getReasonAsString.
        /// </summary>
        public const int ReasonBacktestException = 10001;
        public const int ReasonStopped = 10002;
        public const int ReasonExceptionEvaluatingConditions = 10003;
        public const int ReasonCrossCheckException = 10004;
        public const int ReasonInitialPopulation = 10005;
        public const int ReasonStrategyTooSimilar = 10006;
        public const int ReasonReplacedWithBetterStrategy = 10007;
        public const int ReasonOptProfileProfitableOptimizations = 10008;
        public const int ReasonOptProfileAvgProfit = 10009;
        public const int ReasonOptProfileUniformDistribution = 10010;
        public const int ReasonOptProfileBestOptimizationProfit = 10011;
        public const int ReasonAdditionalMarketsFilter = 10012;
        public const int ReasonWrongParamsException = 10013;

        // keep it bigger than the above
        public const int PrefixInitialConditions = 100000;
        // keep it bigger than the above
        public const int PrefixNormalConditions = 200000;
        // keep it bigger than the above
        public const int PrefixCrossCheckConditions = 300000;
        /// <summary>
        /// The static readonly texts are translated once, when the type is initialized. L.map must
        /// therefore be filled before BadStrategyException is first touched. Otherwise each text
        /// stays in English for the rest of the process, because a missing key returns the input
        /// unchanged.
        /// </summary>
        public static readonly string TxtShortReasonNoTrades = L.t("no trades", true);
        public static readonly string TxtShortReasonTooLittleTrades = L.t("too little trades", true);
        public static readonly string TxtShortReasonZeroPLTrades = L.t("zero PL trades", true);
        public static readonly string TxtShortReasonTooShortTrades = L.t("too many trades closing at the same bar", true);
        public static readonly string TxtShortReasonZeroDurationTrades = L.t("zero duration trades", true);
        public static readonly string TxtShortReasonTooManyOpenTrades = L.t("too many open trades", true);
        public static readonly string TxtShortReasonTooLongTrade = L.t("unfinished trades", true);
        public static readonly string TxtShortReasonNoFilledTrades = L.t("no filled trades", true);
        /// <summary>
        /// The private texts are reachable only through getReasonAsString, and getExplanation has
        /// no long counterpart for them.
        /// </summary>
        private static readonly string TxtShortReasonThreshold = L.t("Fitness threshold not reached", true);
        private static readonly string TxtShortReasonBacktestException = L.t("backtest exception", true);
        private static readonly string TxtReasonCrossCheckException = L.t("cross check exception", true);
        private static readonly string TxtShortReasonStopped = L.t("test stopped", true);
        private static readonly string TxtShortReasonExceptionEvaluatingConditions = L.t("exception evaluating conditions", true);
        public static readonly string TxtShortReasonInitialPopulation = L.t("initial population", true);
        public static readonly string TxtShortReasonStrategyTooSimilar = L.t("too similar strategy in databank", true);
        public static readonly string TxtShortReasonOutlierTrade = L.t("outlier trade - one exceptionally big trade", true);
        public static readonly string TxtShortReasonAmbiguousTrades = L.t("too many ambiguous trades", true);
        public static readonly string TxtShortReplacedWithBetterStrategy = L.t("replaced with better strategy", true);
        public static readonly string TxtShortOptProfileProfitableOptimizations = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': % of Profitable Optimizations", true);
        public static readonly string TxtShortOptProfileAvgProfit = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': average profit", true);
        public static readonly string TxtShortOptProfileUniformDistribution = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': uniform distribution", true);
        public static readonly string TxtShortOptProfileBestOptimizationProfit = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': best Optimization profit", true);
        public static readonly string TxtShortAdditionalMarketsFilter = L.t("Cross Check filter in 'Retest on additional markets': additional markets filter failed (multiple conditions)", true);
        private static readonly string TxtShortReasonWrongParamsException = L.t("wrong params exception", true);
        public static readonly string TxtLongReasonNoTrades = L.t("Strategy produces no trades", true);
        public static readonly string TxtLongReasonTooLittleTrades = L.t("Strategy produces too little trades, results are not statistically significant", true);
        public static readonly string TxtLongReasonZeroPLTrades = L.t("Strategy produces trades with zero P/L", true);
        public static readonly string TxtLongReasonTooShortTrades = L.t("Strategy produces too many trades closing at the same bar", true);
        public static readonly string TxtLongReasonZeroDurationTrades = L.t("Strategy produces trades with zero duration - trades that are closed immediately after they are opened", true);
        public static readonly string TxtLongReasonTooManyOpenTrades = L.t("Strategy produces too many open trades", true);
        public static readonly string TxtLongReasonTooLongTrade = L.t("Strategy produces unfinished trade(s) - trade that is not closed until the very end of trading", true);
        public static readonly string TxtLongReasonNoFilledTrades = L.t("Strategy produces no filled trades", true);
        public static readonly string TxtLongReasonInitialPopulation = L.t("initial population", true);
        public static readonly string TxtLongReasonStrategyTooSimilar = L.t("Strategy is too similar or the same as some other strategy in databank", true);
        public static readonly string TxtLongReasonOutlierTrade = L.t("Strategy produces outlier trade - one exceptionally big trade", true);
        public static readonly string TxtLongReasonAmbiguousTrades = L.t("Strategy produces too many ambiguous trades - where it is not possible to determine if SL or PT is reached first", true);
        public static readonly string TxtLongReplacedWithBetterStrategy = L.t("Replaced with better strategy", true);
        public static readonly string TxtLongOptProfileProfitableOptimizations = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': % of Profitable Optimizations", true);
        public static readonly string TxtLongOptProfileAvgProfit = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': average profit", true);
        public static readonly string TxtLongOptProfileUniformDistribution = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': uniform distribution", true);
        public static readonly string TxtLongOptProfileBestOptimizationProfit = L.t("Cross Check filter in 'Opt. Profile / Sys. Param. Permutation': best Optimization profit", true);
        public static readonly string TxtLongAdditionalMarketsFilter = L.t("Cross Check filter in 'Retest on additional markets': additional markets filter failed (multiple conditions)", true);
        public static readonly string ExplanationUnknown = L.t("Unknown", true);
        /// <summary>
        /// Unlike the other texts, this string is not passed through L.t, so it never changes with
        /// the language.
        /// </summary>
        public static readonly string ReplacedWorseStrategy = "ReplacedWorseStrategy";
        /// <summary>
        /// Set only by the constructor. It holds whatever int the thrower passed, which may be a
        /// combined flag value rather than a single reason.
        /// </summary>
        readonly int reason;

        /// <summary>
        /// Passes no message to the base, so Exception.Message holds the default framework text.
        /// Readable text comes from getMessage or getReasonAsString instead.
        /// </summary>
        public BadStrategyException(int reason) {
            this.reason = reason;
        }

        public int getReason() {
            return this.reason;
        }

        /// <summary>
        /// Only exact single codes hit a case. A combined value such as 5 (1 | 4) matches no case,
        /// falls to default, and is below every prefix, so it yields "Unknown: 5". The ten flag
        /// reasons get an "Automatic filter: " prefix; the other named codes return their text
        /// bare.
        /// </summary>
        public static string getReasonAsString(int reason) {
            switch (reason) {
                case ReasonNoTrades: return "Automatic filter: " + TxtShortReasonNoTrades;
                case ReasonZeroPLTrades: return "Automatic filter: " + TxtShortReasonZeroPLTrades;
                case ReasonTooShortTrades: return "Automatic filter: " + TxtShortReasonTooShortTrades;
                case ReasonZeroDurationTrades: return "Automatic filter: " + TxtShortReasonZeroDurationTrades;
                case ReasonTooManyOpenTrades: return "Automatic filter: " + TxtShortReasonTooManyOpenTrades;
                case ReasonTooLongTrade: return "Automatic filter: " + TxtShortReasonTooLongTrade;
                case ReasonNoFilledTrades: return "Automatic filter: " + TxtShortReasonNoFilledTrades;
                case ReasonTooLittleTrades: return "Automatic filter: " + TxtShortReasonTooLittleTrades;
                case ReasonOutlierTrade: return "Automatic filter: " + TxtShortReasonOutlierTrade;
                case ReasonAmbiguousTrades: return "Automatic filter: " + TxtShortReasonAmbiguousTrades;
                case ReasonThreshold: return TxtShortReasonThreshold;
                case ReasonBacktestException: return TxtShortReasonBacktestException;
                case ReasonCrossCheckException: return TxtReasonCrossCheckException;
                case ReasonStopped: return TxtShortReasonStopped;
                case ReasonExceptionEvaluatingConditions: return TxtShortReasonExceptionEvaluatingConditions;
                case ReasonInitialPopulation: return TxtShortReasonInitialPopulation;
                case ReasonStrategyTooSimilar: return TxtShortReasonStrategyTooSimilar;
                case ReasonReplacedWithBetterStrategy: return TxtShortReplacedWithBetterStrategy;
                case ReasonOptProfileProfitableOptimizations: return TxtShortOptProfileProfitableOptimizations;
                case ReasonOptProfileAvgProfit: return TxtShortOptProfileAvgProfit;
                case ReasonOptProfileUniformDistribution: return TxtShortOptProfileUniformDistribution;
                case ReasonOptProfileBestOptimizationProfit: return TxtShortOptProfileBestOptimizationProfit;
                case ReasonAdditionalMarketsFilter: return TxtShortAdditionalMarketsFilter;
                case ReasonWrongParamsException: return TxtShortReasonWrongParamsException;
                default:
                    if (reason >= PrefixInitialConditions && reason < PrefixNormalConditions) {
                        // The translated pattern uses the %d placeholder, which is replaced with
                        // {0} so string.Format can fill it. For example, 100007 becomes "initial
                        // condition: 7", since 100007 - 100000 = 7.
                        return string.Format(L.t("initial condition: %d", true).Replace("%d", "{0}"), reason - PrefixInitialConditions);
                    }
                    if (reason >= PrefixNormalConditions && reason < PrefixCrossCheckConditions) {
                        return string.Format(L.t("condition: %d", true).Replace("%d", "{0}"), reason - PrefixNormalConditions);
                    }
                    // There is no upper bound, so every value from 300000 up is read as a
                    // cross-check condition. For example, 300012 gives "cross check condition:
                    // 12".
                    if (reason >= PrefixCrossCheckConditions) {
                        return string.Format(L.t("cross check condition: %d", true).Replace("%d", "{0}"), reason - PrefixCrossCheckConditions);
                    }
                    // This is reached by 0, negative values, combined flags and codes from 10014
                    // to 99999.
                    return string.Format("{0}: {1}", ExplanationUnknown,reason);
            }
        }

        /// <summary>
        /// Returns true only for the ten single flag codes. A combined value such as 3 (1 | 2), or
        /// any code at or above ReasonThreshold, returns false.
        /// </summary>
        public static bool isBadStrategyException(int reason) {
            switch (reason) {
                case BadStrategyException.ReasonNoTrades:
                case BadStrategyException.ReasonTooLittleTrades:
                case BadStrategyException.ReasonZeroPLTrades:
                case BadStrategyException.ReasonTooShortTrades:
                case BadStrategyException.ReasonZeroDurationTrades:
                case BadStrategyException.ReasonTooManyOpenTrades:
                case BadStrategyException.ReasonTooLongTrade:
                case BadStrategyException.ReasonNoFilledTrades:
                case BadStrategyException.ReasonOutlierTrade:
                case BadStrategyException.ReasonAmbiguousTrades:
                    return true;
                default: return false;
            }
        }

        public string getReasonAsString() {
            return BadStrategyException.getReasonAsString(this.reason);
        }

        /// <summary>
        /// True when the two ints share any bit. For example, checkType 6 (2 | 4) with reason 4
        /// gives true, and with reason 1 gives false.
        /// </summary>
        public static bool check(int checkType, int reason) {
            return (checkType & reason) != 0;
        }

        /// <summary>
        /// Throw <see cref="BadStrategyException"/> exception if evaluated to true.
        /// </summary>
        /// <param name="reason"></param>
        /// <returns>The orginal value if not thrown</returns>
        public static int setOrThrow(int throwType, int reason) {
            // On any shared bit, the whole reason value is thrown, not just the matched flags. For
            // example, throwType 1 with reason 3 throws with reason 3. Otherwise the value is
            // returned unchanged, so the call can sit inside an expression.
            if ((throwType & reason) != 0) {
                throw new BadStrategyException(reason);
            }
            return reason;
        }

        /// <summary>
        /// Only the flag codes and the codes from ReasonInitialPopulation through
        /// ReasonAdditionalMarketsFilter have long texts. Every other value, including
        /// ReasonThreshold, the exception codes, prefixed conditions and combined flags, returns
        /// ExplanationUnknown.
        /// </summary>
        public static string getExplanation(int reason) {
            switch (reason) {
                case ReasonNoTrades: return TxtLongReasonNoTrades;
                case BadStrategyException.ReasonZeroPLTrades: return TxtLongReasonZeroPLTrades;
                case BadStrategyException.ReasonTooShortTrades: return TxtLongReasonTooShortTrades;
                case ReasonZeroDurationTrades: return TxtLongReasonZeroDurationTrades;
                case ReasonTooManyOpenTrades: return TxtLongReasonTooManyOpenTrades;
                case ReasonTooLongTrade: return TxtLongReasonTooLongTrade;
                case ReasonNoFilledTrades: return TxtLongReasonNoFilledTrades;
                case ReasonTooLittleTrades: return TxtLongReasonTooLittleTrades;
                case ReasonOutlierTrade: return TxtLongReasonOutlierTrade;
                case ReasonAmbiguousTrades: return TxtLongReasonAmbiguousTrades;
                case ReasonInitialPopulation: return TxtLongReasonInitialPopulation;
                case ReasonStrategyTooSimilar: return TxtLongReasonStrategyTooSimilar;
                case ReasonReplacedWithBetterStrategy: return TxtLongReplacedWithBetterStrategy;
                case ReasonOptProfileProfitableOptimizations: return TxtLongOptProfileProfitableOptimizations;
                case ReasonOptProfileAvgProfit: return TxtLongOptProfileAvgProfit;
                case ReasonOptProfileUniformDistribution: return TxtLongOptProfileUniformDistribution;
                case ReasonOptProfileBestOptimizationProfit: return TxtLongOptProfileBestOptimizationProfit;
                case ReasonAdditionalMarketsFilter: return TxtLongAdditionalMarketsFilter;
                default: return ExplanationUnknown;
            }
        }

        /// <summary>
        /// Ungroups multiple <see cref="BadStrategyException"/> or hard coded filters which were checked together into one number.
        /// </summary>
        /// <param name="dismissalReason"></param>
        /// <returns></returns>
        public static List<int> getSubReasons(int dismissalReason) {
            // The list comes out in fixed flag order, whatever order the bits were set in. A value
            // of 0, or one holding only bits with no named flag such as 128, gives an empty list.
            List<int> list = new List<int>();
            // Below the threshold, the value is read as a set of flags. At or above it, the value
            // is one indivisible code, prefixed conditions included.
            if (dismissalReason < ReasonThreshold) {
                if ((dismissalReason & BadStrategyException.ReasonNoTrades) > 0) {
                    list.Add(BadStrategyException.ReasonNoTrades);
                }
                if ((dismissalReason & BadStrategyException.ReasonTooLittleTrades) > 0) {
                    list.Add(BadStrategyException.ReasonTooLittleTrades);
                }
                if ((dismissalReason & BadStrategyException.ReasonZeroPLTrades) > 0) {
                    list.Add(BadStrategyException.ReasonZeroPLTrades);
                }
                if ((dismissalReason & BadStrategyException.ReasonTooShortTrades) > 0) {
                    list.Add(BadStrategyException.ReasonTooShortTrades);
                }
                if ((dismissalReason & BadStrategyException.ReasonZeroDurationTrades) > 0) {
                    list.Add(BadStrategyException.ReasonZeroDurationTrades);
                }
                if ((dismissalReason & BadStrategyException.ReasonTooManyOpenTrades) > 0) {
                    list.Add(BadStrategyException.ReasonTooManyOpenTrades);
                }
                if ((dismissalReason & BadStrategyException.ReasonTooLongTrade) > 0) {
                    list.Add(BadStrategyException.ReasonTooLongTrade);
                }
                if ((dismissalReason & BadStrategyException.ReasonNoFilledTrades) > 0) {
                    list.Add(BadStrategyException.ReasonNoFilledTrades);
                }
                if ((dismissalReason & BadStrategyException.ReasonOutlierTrade) > 0) {
                    list.Add(BadStrategyException.ReasonOutlierTrade);
                }
                if ((dismissalReason & BadStrategyException.ReasonAmbiguousTrades) > 0) {
                    list.Add(BadStrategyException.ReasonAmbiguousTrades);
                }
            }  else {
                // Non-flag codes are returned as a one-element list, so callers can handle both
                // kinds in the same loop.
                list.Add(dismissalReason);
            }
            return list;
        }

        public static List<StrategyProblem> listProblems() {
            // A new list is built on each call, so callers may change it freely. Its order differs
            // from the priority order used by getFirstReason and getSubReasons.
            List<StrategyProblem> list = new List<StrategyProblem>{
                new StrategyProblem(ReasonNoTrades, TxtShortReasonNoTrades, TxtLongReasonNoTrades),
                new StrategyProblem(ReasonZeroPLTrades, TxtShortReasonZeroPLTrades, TxtLongReasonZeroPLTrades),
                new StrategyProblem(ReasonAmbiguousTrades, TxtShortReasonAmbiguousTrades, TxtLongReasonAmbiguousTrades),
                new StrategyProblem(ReasonZeroDurationTrades, TxtShortReasonZeroDurationTrades, TxtLongReasonZeroDurationTrades),
                new StrategyProblem(ReasonTooManyOpenTrades, TxtShortReasonTooManyOpenTrades, TxtLongReasonTooManyOpenTrades),
                new StrategyProblem(ReasonTooLongTrade, TxtShortReasonTooLongTrade, TxtLongReasonTooLongTrade),
                new StrategyProblem(ReasonNoFilledTrades, TxtShortReasonNoFilledTrades, TxtLongReasonNoFilledTrades),
                new StrategyProblem(ReasonTooLittleTrades, TxtShortReasonTooLittleTrades, TxtLongReasonTooLittleTrades),
                new StrategyProblem(ReasonOutlierTrade, TxtShortReasonOutlierTrade, TxtLongReasonOutlierTrade),
                new StrategyProblem(ReasonTooShortTrades, TxtShortReasonTooShortTrades, TxtLongReasonTooShortTrades),
            };
            return list;
        }

        /// <summary>
        /// Flags are checked in a fixed priority order, and the first one set wins. For example, 6
        /// (2 | 4) returns ReasonTooLittleTrades (2). With no flag set it returns 0, which matches
        /// no reason constant.
        /// </summary>
        public static int getFirstReason(int strategyProblems) {
            if ((strategyProblems & ReasonNoTrades) > 0) {
                return ReasonNoTrades;
            }
            if ((strategyProblems & ReasonTooLittleTrades) > 0) {
                return ReasonTooLittleTrades;
            }
            if ((strategyProblems & ReasonZeroPLTrades) > 0) {
                return ReasonZeroPLTrades;
            }
            if ((strategyProblems & ReasonTooShortTrades) > 0) {
                return ReasonTooShortTrades;
            }
            if ((strategyProblems & ReasonZeroDurationTrades) > 0) {
                return ReasonZeroDurationTrades;
            }
            if ((strategyProblems & ReasonTooManyOpenTrades) > 0) {
                return ReasonTooManyOpenTrades;
            }
            if ((strategyProblems & ReasonTooLongTrade) > 0) {
                return ReasonTooLongTrade;
            }
            if ((strategyProblems & ReasonNoFilledTrades) > 0) {
                return ReasonNoFilledTrades;
            }
            if ((strategyProblems & ReasonOutlierTrade) > 0) {
                return ReasonOutlierTrade;
            }
            if ((strategyProblems & ReasonAmbiguousTrades) > 0) {
                return ReasonAmbiguousTrades;
            }
            return 0;
        }

        /// <summary>
        /// This is a plain method, not an override of the Message property. Code that reads Message
        /// gets the base exception text instead.
        /// </summary>
        public string getMessage() {
            return getReasonAsString(reason);
        }
    }

    /// <summary>
    /// Base for trading failures that carry a text message and, optionally, an inner exception.
    /// </summary>
    internal class TradingException : Exception
    {
        public TradingException():base() { }

        public TradingException(string message) : base(message) { }

        public TradingException(string message, Exception e) : base(message, e) { }

        /// <summary>
        /// Does not change this instance. It builds a new TradingException whose message gains " -
        /// &gt; " and the name. That result has no inner exception and is a plain TradingException,
        /// so a BadStrategyException passed through it loses its reason code.
        /// </summary>
        public TradingException addCall(string indicatorName) {
            return new TradingException(Message + " - > " + indicatorName);
        }
    }

    /// <summary>
    /// Static translation holder. map is keyed by the English source text, and a lookup that misses
    /// returns the input unchanged.
    /// </summary>
    internal class L
    {
        /// <summary>
        /// The private constructor leaves L usable only through its static members.
        /// </summary>
        private L() { }

        public static List<string> langList = new List<string>();
        /// <summary>
        /// A SortedDictionary, so lookups compare keys by ordinal or culture order rather than
        /// hashing. Keys must match the English text exactly.
        /// </summary>
        public static SortedDictionary<string, string> map = new SortedDictionary<string, string>();
        public static Hashtable flagsMap = new Hashtable();
        /// <summary>
        /// When set, appends asterisk markers to returned texts so text that passed through L can
        /// be spotted on screen.
        /// </summary>
        public static bool debug = false;
        public const string SEPARATOR = ";";
        public const string FILE_EXTENSION = ".csv";
        public const string ENG_LANG = "English";

        /// <summary>
        /// Uses List.Contains, so the match is exact and case-sensitive.
        /// </summary>
        public static bool isAvailable(string lang) {
            return langList.Contains(lang);
        }

        /// <summary>
        /// With translate false the text comes back as given, so this overload never consults map.
        /// </summary>
        public static string t(string text) {
            return t(text, false);
        }

        /// <summary>
        /// Only when translate is true is the map looked up and the debug marker added. With
        /// translate false, both steps are skipped.
        /// </summary>
        public static string t(string text, bool translate) {
            if (translate) {
                if (map.ContainsKey(text)) {
                    text = map[text];
                    if (debug) {
                        text = text + "*";
                    }
                }
                if (debug) {
                    text = text + "*";
                }
            }
            return text;
        }

        /// <summary>
        /// Always translates, unlike t, then wraps the result in html tags for display.
        /// </summary>
        public static string tHtml(string text) {
            if (map.ContainsKey(text)) {
                text = map[text];
                if (debug) {
                    text = text + "*";
                }
            }
            if (debug) {
                text = text + "*";
            }
            return ("<html>" + text + "</html>");
        }
    }

    /// <summary>
    /// Bundles one flag code with its short and long text. listProblems builds one for each of the
    /// ten flags.
    /// </summary>
    class StrategyProblem
    {
        public int code;
        public string shortInfo;
        public string longInfo;

        public StrategyProblem(int code, string shortInfo, string longInfo) {
            this.code = code;
            this.shortInfo = shortInfo;
            this.longInfo = longInfo;
        }
    }
}
