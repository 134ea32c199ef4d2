/*
 * Named string keys for trading-result statistics, shared as constants so callers don't repeat the
 * literal names. Apart from the two optimization-parameter names, every value here also appears as
 * a long name in StatsKeyCache.defaultKeysMap, so StatsKeyCache.getKey resolves them.
 */
using System;

namespace QuantAnalyzer.Stats
{
	/// <summary>
	/// Keys with different values are distinct statistics, so changing a value here changes which
	/// StatsKeyCache entry a lookup reaches; StrategyFingerprint passes the literal values
	/// "NumberOfTrades", "NetProfit" and "Drawdown" directly.
	/// </summary>
	class StatsKey
	{
		public const String FITNESS = "Fitness";
        public const String NET_PROFIT = "NetProfit";
        public const String GROSS_PROFIT = "GrossProfit";
        public const String GROSS_LOSS = "GrossLoss";
        public const String PROFIT_FACTOR = "ProfitFactor";
        public const String NUMBER_OF_TRADES = "NumberOfTrades";
	    public const String NUMBER_OF_LOSSES = "NumberOfLosses";
	    public const String NUMBER_OF_PROFITS = "NumberOfProfits";
	    public const String NUMBER_OF_CANCELED = "NumberOfCanceled"; 
	    public const String WIN_LOSS_RATIO = "WinLossRatio";
	    /// <summary>
	    /// The value is "AvgBarsInTrade", not a spelled-out form of the constant name; lookups use
	    /// the value.
	    /// </summary>
	    public const String AVG_BARS_TRADE = "AvgBarsInTrade";
	    public const String AVG_BARS_WIN = "AvgBarsWin";
	    public const String AVG_BARS_LOSS = "AvgBarsLoss";
	    public const String AVG_TRADE = "AvgTrade";
	    public const String AVG_ABS_TRADE = "AvgAbsTrade";
	    public const String AVG_WIN = "AvgWin";
	    public const String AVG_LOSS = "AvgLoss";
	    public const String PAYOUT_RATIO = "PayoutRatio";
	    public const String AVG_PROFIT_BY_DAY = "AvgProfitPerDay";
	    public const String AVG_PROFIT_BY_MONTH = "AvgProfitPerMonth";
	    public const String AVG_PROFIT_BY_YEAR = "AvgProfitPerYear";
	    public const String AVG_TRADES_PER_DAY = "AvgTradesPerDay";
	    public const String AVG_TRADES_PER_MONTH = "AvgTradesPerMonth";
	    public const String AVG_TRADES_PER_YEAR = "AvgTradesPerYear";
	    public const String MAX_CONSEC_WINS = "MaxConsecWins";
		/// <summary>
		/// The constant name is singular but the value is plural, and the value must stay
		/// "MaxConsecLosses" to match StatsKeyCache.
		/// </summary>
		public const String MAX_CONSEC_LOSS = "MaxConsecLosses";
		public const String AVG_CONSEC_WIN = "AvgConsecWins";
		public const String AVG_CONSEC_LOSS = "AvgConsecLosses";
		public const String MAX_PROFIT = "MaxProfit";
		public const String MAX_LOSS = "MaxLoss";
		public const String STANDARD_DEV = "StandardDev";
		public const String Z_SCORE = "ZScore";
		public const String Z_PROBABILITY = "ZProbability";
		public const String EXPECTANCY = "Expectancy";
		public const String R_EXPECTANCY = "RExpectancy";
		public const String R_EXPECTANCY_SCORE = "RExpectancyScore";
		public const String SYMMETRY = "Symmetry";
	    /// <summary>
	    /// StatsKeyCache stores StagnationFrom and StagnationTo as TypeLong, Stagnation as TypeInt
	    /// and StagnationPct as TypeDouble, so these four related keys do not share one value type.
	    /// </summary>
	    public const String STAGNATION_FROM = "StagnationFrom";
	    public const String STAGNATION_TO = "StagnationTo";
	    public const String STAGNATION_PERIOD = "Stagnation";
	    public const String STAGNATION_PERIOD_PCT = "StagnationPct";
		public const String EXPOSURE = "Exposure";
        public const String DRAWDOWN = "Drawdown"; 
	    public const String PCT_DRAWDOWN = "DrawdownPct";
	    public const String PIPS_DRAWDOWN = "DrawdownPips";
		public const String RETURN_DD_RATIO = "ReturnDDRatio";
		public const String STABILITY = "Stability";
		public const String DEGREES_OF_FREEDOM = "DegreesOfFreedom";
		public const String AHPR = "AHPR";
		public const String SHARPE_RATIO = "SharpeRatio"; 
	    public const String SQN = "SQN";
	    public const String SQN_SCORE = "SQNScore";
		public const String AAR_DD_RATIO = "AnnualPctReturnDDRatio";
		public const String TOTAL_TRADING_DAYS = "TotalTradingDays";
		public const String TOTAL_TRADING_MONTHS = "TotalTradingMonths";
		public const String TOTAL_TRADING_YEARS = "TotalTradingYears";
		public const String CAGR = "CAGR";
		public const String WINNING_PCT = "WinningPct";
		public const String COMMISSION = "Commission";
		public const String CALMAR_RATIO = "CalmarRatio";
        /// <summary>
        /// These two values have no entry in StatsKeyCache.defaultKeysMap, so getKey returns null
        /// for them; StatsKeyCache.registerKey accepts them.
        /// </summary>
        public const String OPTIMIZATION_PARAMETERS = "OptimizationParameters";
        public const String OPTIMIZATION_PARAMETERS_ARRAY = "OptimizationParametersArray";
	}
}
