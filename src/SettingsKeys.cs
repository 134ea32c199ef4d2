/*
 * Groups string constants used as keys for task settings, result settings and stored options. A
 * lookup matches a key's string value, not its constant name, so constants with equal values
 * address the same entry, and changing a value points code at a different entry.
 */
namespace QuantAnalyzer.Stats
{
    internal class SettingsKeys
    {
        /// <summary>
        /// TaskSetting_BuildingBlocks maps to "Blocks", unlike BuildingBlocks, which maps to
        /// "BuildingBlocks".
        /// </summary>
        public const string TaskSetting_Options = "Options";
        public const string TaskSetting_Data = "Data";
        public const string TaskSetting_StrategyRanking = "StrategyRanking";
        public const string TaskSetting_RiskMoneyManagement = "RiskMoneyManagement";
        /// <summary>
        /// Same value as RobustnessTests, so both constants name one key.
        /// </summary>
        public const string TaskSetting_RobustnessTests = "RobustnessTests";
        public const string TaskSetting_WaitForUserAction = "WaitForUserAction";
        public const string TaskSetting_BuildingBlocks = "Blocks";
        public const string TaskSetting_DatabankActions = "DatabankActions";
        /// <summary>
        /// Same value as Notes, so both constants name one key.
        /// </summary>
        public const string TaskSetting_Notes = "Notes";
        public const string TaskSetting_Optimize = "Optimize";
        public const string TaskSetting_SkipToTask = "SkipToTask";
        public const string TaskSetting_Parameters = "Parameters";

        public const string BacktestPrecision = "BacktestPrecision";
        public const string Slippage = "Slippage";
        /// <summary>
        /// The constant name and its value differ: the key is "MinDistance".
        /// </summary>
        public const string MinimumDistance = "MinDistance";
        public const string Commission = "Commission";
        /// <summary>
        /// These three values share the "MoneyManagement." prefix; the MoneyManagement constant is
        /// the "MoneyManagement.Method" key, not "MoneyManagement".
        /// </summary>
        public const string InitialCapital = "MoneyManagement.InitialCapital";
        public const string MoneyManagement = "MoneyManagement.Method";
        public const string UseGlobalMMFromStrategy = "MoneyManagement.UseFromStrategy";
        /// <summary>
        /// A plain key string with no link to the OutOfSample class.
        /// </summary>
        public const string OutOfSample = "OutOfSample";
        public const string AddCommissionSwapToPL = "AddCommissionSwapToPL";
        public const string RiskManagement = "RiskManagement";
        public const string BuildingBlocks = "BuildingBlocks";
        public const string RobustnessTests = "RobustnessTests";
        public const string UseRobustnessTests = "UseRobustnessTests";
        public const string CrossChecks = "CrossChecks";
        /// <summary>
        /// Uses a dotted name under the CrossChecks key value.
        /// </summary>
        public const string CrossChecksEvaluateAll = "CrossChecks.EvaluateAll";
        public const string RTMethods = "RTMethods";
        public const string RTNumberOfSimulations = "RTNumberOfSimulations";
        public const string RTForEverySetup = "RTForEverySetup";

        public const string PartsToImprove = "PartsToImprove";
        public const string FitnessFunction = "FitnessFunction";
        public const string MaxStrategies = "MaxStrategies";
        public const string MaxStrategiesPassed = "MaxStrategiesPassed";
        public const string MaxBuildRunTime = "MaxBuildRunTime";
        public const string StopConditionType = "StopConditionType";
        public const string ChartSetups = "ChartSetups";
        public const string StrategyObject = "StrategyObject";
        public const string StrategyClass = "StrategyClass";
        public const string StoreChartData = "StoreChartData";
        public const string StartingBar = "StartingBar";

        /// <summary>
        /// Min and Max pairs for pips, ATR multiple and ATR period; the PT group below mirrors
        /// these suffixes with a PT prefix.
        /// </summary>
        public const string SLRequired = "SLRequired";
        public const string MinSLInPips = "MinSLInPips";
        public const string MaxSLInPips = "MaxSLInPips";
        public const string MinSLATRMultiple = "MinSLATRMultiple";
        public const string MaxSLATRMultiple = "MaxSLATRMultiple";
        public const string MinSLATRPeriod = "MinSLATRPeriod";
        public const string MaxSLATRPeriod = "MaxSLATRPeriod";

        public const string PTRequired = "PTRequired";
        public const string MinPTInPips = "MinPTInPips";
        public const string MaxPTInPips = "MaxPTInPips";
        public const string MinPTATRMultiple = "MinPTATRMultiple";
        public const string MaxPTATRMultiple = "MaxPTATRMultiple";
        public const string MinPTATRPeriod = "MinPTATRPeriod";
        public const string MaxPTATRPeriod = "MaxPTATRPeriod";

        public const string SLATR = "SLATR";
        public const string PTATR = "PTATR";

        public const string SLFixedPips = "SLFixedPips";
        public const string PTFixedPips = "PTFixedPips";

        public const string SeparateSLPT = "SeparateSLPT";
        /// <summary>
        /// From and To extend the LimitSLPTRRR key name.
        /// </summary>
        public const string LimitSLPTRRR = "LimitSLPTRRR";
        public const string LimitSLPTRRRFrom = "LimitSLPTRRRFrom";
        public const string LimitSLPTRRRTo = "LimitSLPTRRRTo";

        public const string DismissBadStrategies = "DismissBadStrategies";
        public const string TradingOptions = "TradingOptions";
        public const string StrategyCheckDate = "StrategyCheckDate";
        public const string TestPrecision = "TestPrecision";
        public const string OptimizationSettings = "OptimizationSettings";
        public const string ResultGroupName = "ResultGroupName";
        public const string StrategyModifier = "StrategyModifier";
        public const string StrategyName = "StrategyName";
        public const string StrategyXml = "StrategyXml";
        public const string StrategyLastSettings = "StrategyLastSettings";

        public const string StrategyTemplate = "StrategyTemplate";

        public const string OptimizationIndexes = "OptimizationIndexes";
        public const string OptimizationParams = "OptimizationParams";
        /// <summary>
        /// MiniEquityChartComputer checks the main result for a non-null value under this key and,
        /// if one is found, redirects "Portfolio" to the main result key.
        /// </summary>
        public const string WalkForwardResult = "WalkForwardResult";
        public const string WalkForwardConditions = "WalkForwardConditions";
        public const string OptimizationParamIndexes = "OptimizationParamIndexes";
        public const string StrategyDismissSettings = "StrategyDismissSettings";
        public const string InitialGenerationConditions = "InitialGenerationConditions";
        public const string ConditionsType = "ConditionsType";
        public const string Conditions = "Conditions";

        public const string ConditionsElem = "ConditionsElem";

        public const string ProjectConditions = "ProjectConditions";

        public const string GoToTaskName = "GoToTaskName";
        public const string ConvertedBlocks = "ConvertedBlocks";
        public const string BuildMode = "BuildMode";
        public const string BuildType = "BuildType";
        public const string WhatToBuild = "WhatToBuild";
        public const string BuildSettings = "BuildSettings";
        public const string SendLastGeneration = "SendLastGeneration";
        public const string Replacements = "Replacements";
        public const string RandomSeed = "RandomSeed";
        /// <summary>
        /// A short, generic value; any store holding other data under "Type" shares this key.
        /// </summary>
        public const string Type = "Type";
        public const string Email = "Email";
        public const string PauseProject = "PauseProject";
        public const string DatabankSource = "DatabankSource";
        public const string DatabankTarget = "DatabankTarget";
        public const string DatabankLastGeneration = "DatabankLastGeneration";
        public const string ActionType = "ActionType";
        /// <summary>
        /// These constants hold only key names, not server details.
        /// </summary>
        public const string SMTPServer = "SMTPServer";
        public const string SMTPPort = "SMTPPort";
        public const string SMTPUsername = "SMTPUsername";
        public const string SMTPPassword = "SMTPPassword";
        public const string SMTPEmailFrom = "SMTPEmailFrom";
        public const string SMTPUseSSL = "SMTPUseSSL";

        // Robustness test for strategies classification settings
        public const string ThresholdPct = "ThresholdPct";
        public const string RobCombRows = "RobCombRows";
        public const string RobCombCols = "RobCombCols";
        public const string RobMinComb = "RobMinComb";

        public const string StrategyProblems = "StrategyProblems";
        public const string Notes = "Notes";
        public const string BacktestChart = "BacktestChart";
        /// <summary>
        /// The constant name differs from its value, "MonteCarloManipulation".
        /// </summary>
        public const string MonteCarloMethods = "MonteCarloManipulation";
        public const string CrossCheckPlugins = "CrossCheckPlugins";

        public const string AdditionalChartSetups = "AdditionalChartSetups";

        public const string MainResultKey = "MainResultKey";

        public const string GeneratorHash = "GeneratorHash";

        public const string FuzzyMinTrue = "FuzzyMinTrue";
        public const string FuzzyMaxTrue = "FuzzyMaxTrue";

        public const string Architecture = "Architecture";

        public const string ContainsChart = "ContainsChart";
        public const string BacktestSpread = "BacktestSpread";
        public const string IsRetester = "IsRetester";
        public const string ApplyExitsAtTheEndOfRule = "ApplyExitsAtTheEndOfRule";

        public const string DeleteFailedStrategies = "DeleteFailedStrategies";
        public const string CSVExportUseComma = "CSVExportUseComma";

        public const string SingleThreadedOptimizations = "SingleThreadedOptimizations";

        public const string OptProfileChecksLevels = "OptProfileChecksLevels";

        public const string DatabanksToClear = "DatabanksToClear";
        public const string ProjectToStart = "ProjectToStart";
    }
}
