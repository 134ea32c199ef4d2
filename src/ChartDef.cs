/*
 * Describes the data source for one chart: connection, symbol, timeframe and session. The mode is
 * live (with backload settings) or backtest (with a history range and spread), set by which
 * constructor is used. Hashes of the connection name and symbol are cached at construction, and
 * isSameConnectionSymbol compares those hashes. getClone copies every field and clones the nested
 * info objects, optionally replacing the history range. getChartsHash joins the key fields into
 * one string key.
 */
using System.Linq;
using System.Text;

namespace QuantAnalyzer.Stats
{
    internal class ChartDef
    {
        /// <summary>
        /// The two values stored in type. isBacktestDataDef tests for BACKTEST.
        /// </summary>
        protected const int LIVETRADING = 1;
        protected const int BACKTEST = 2; 

        protected string connectionName;
        /// <summary>
        /// Computed once in the constructor. No setter changes connectionName or symbol afterwards,
        /// so the hash stays in step with the string.
        /// </summary>
        protected int connectionNameHash;
        protected string symbol;
        protected int symbolHash;
        protected string instrument;
        protected string timeframe;
        protected long historyFrom;
        protected long historyTo;
        protected double spread;
        protected bool registered;
        protected string session;     // session start and end time
        protected DataInfo dataInfo;

        // live trading or backtest
        protected int type;

        /// <summary>
        /// The backtest constructor starts this equal to historyFrom. setHistoryFrom does not
        /// update it, so the two can differ afterwards.
        /// </summary>
        protected long loadedHistoryFrom; // for multiple chart recalculation

        /// <summary>
        /// Used only in live mode. The backtest constructor sets the type to 0 and leaves the
        /// number at 0.
        /// </summary>
        private int backloadType;
        private long backloadNumber;

        private InstrumentInfo instrumentInfo;
        private double minDistance;
        private bool realSpread;

        public ChartDef()
        {
        }

        // Constructor for live data
        public ChartDef(string connectionName, string symbol, string timeframe, int backloadType, long backloadNumber, 
                        string session) {
            this.type = LIVETRADING;
            this.connectionName = connectionName;
            // GetHashCode is called on both strings, so a null connectionName or symbol throws
            // here. A null symbol, as isSymbolRecognized tests, can therefore only come from the
            // parameterless constructor.
            this.connectionNameHash = connectionName.GetHashCode();
            this.symbol = symbol;
            this.symbolHash = symbol.GetHashCode();
            this.timeframe = timeframe;
            this.session = session;

            this.backloadType = backloadType;
            this.backloadNumber = backloadNumber;
            this.minDistance = 0;
        }

        // Constructor for backtest data
        public ChartDef(string connectionName, string symbol, string timeframe, long historyFrom, long historyTo, double spread, string session) {
            this.type = BACKTEST;
            this.connectionName = connectionName;
            this.connectionNameHash = connectionName.GetHashCode();
            this.symbol = symbol;
            this.symbolHash = symbol.GetHashCode();
            this.timeframe = timeframe;
            this.historyFrom = historyFrom;
            // Only this constructor passes the end time through SQTime.correctDayEnd. setHistoryTo
            // and getClone store the value as given.
            this.historyTo = SQTime.correctDayEnd(historyTo);
            this.loadedHistoryFrom = historyFrom;
            this.spread = spread;
            this.session = session;

            this.backloadType = 0;
        }

        public string getConnectionName() {
            return connectionName;
        }

        public bool isSymbolRecognized() {
            return symbol != null;
        }

        public string getTimeframe() {
            return timeframe;
        }

        public long getHistoryFrom() {
            return historyFrom;
        }

        public void setHistoryFrom(long time) {
            this.historyFrom = time;
        }

        public long getHistoryTo() {
            return historyTo;
        }

        public void setHistoryTo(long time) {
            historyTo = time;
        }

        public double getSpread() {
            // When realSpread is set, -1 is returned as a marker and the stored spread is kept.
            // Clearing realSpread makes the old value visible again.
            if (realSpread) {
                return -1;
            }
            return spread;
        }

        /// <summary>
        /// Has the same effect as modifySpread: both just assign the field.
        /// </summary>
        public void setSpread(double spread) {
            this.spread = spread;
        }

        public bool isRealSpread() {
            return realSpread;
        }

        public int getConnectionHash() {
            return connectionNameHash;
        }

        public string getSymbol() {
            return symbol;
        }

        public int getSymbolHash() {
            return symbolHash;
        }

        public bool isRegistered() {
            return registered;
        }

        public string getSession() {
            return session;
        }

        public void setRegistered() {
            registered = true;
        }

        public InstrumentInfo getSymbolInfo() {
            return instrumentInfo;
        }

        public string getInstrument() {
            return instrument;
        }

        public bool isBacktestDataDef() {
            return type == BACKTEST;
        }

        public void setLoadedHistoryFrom(long loadedHistoryFrom) {
            this.loadedHistoryFrom = loadedHistoryFrom;
        }

        public long getLoadedHistoryFrom() {
            return loadedHistoryFrom;
        }

        /// <summary>
        /// Only cached hashes are compared, so any two definitions with equal hashes for both
        /// fields count as the same connection and symbol.
        /// </summary>
        public bool isSameConnectionSymbol(ChartDef otherChart) {
            if (getSymbolHash() != otherChart.getSymbolHash()) {
                return false;
            }
            if (getConnectionHash() != otherChart.getConnectionHash()) {
                return false;
            }
            return true;
        }

        public int getBackloadType() {
            return backloadType;
        }

        public long getBackloadNumber() {
            return backloadNumber;
        }

        /**
         * Return TICK/DEPTH/TIME
         */
        public int getBarTimeType() {
            // Reads through dataInfo, so it throws a NullReferenceException when dataInfo is null.
            return dataInfo.barTimeType;
        }

        public InstrumentInfo getInstrumentInfo() {
            return instrumentInfo;
        }

        public void setMinDistance(double minDistance) {
            this.minDistance = minDistance;
        }

        public double getMinDistance() {
            return minDistance;
        }

        /// <summary>
        /// Passing 0 for both bounds keeps the original range, because overrides apply only to
        /// values above 0.
        /// </summary>
        public ChartDef getClone() {
            return getClone(0, 0);
        }

        /// <summary>
        /// For example, getClone(500, 0) gives historyFrom 500 and keeps the original historyTo.
        /// loadedHistoryFrom is copied as-is and is not reset to the new start. dataInfo and
        /// instrumentInfo are cloned, so the copy does not share them.
        /// </summary>
        public ChartDef getClone(long historyFrom, long historyTo) {
            return new ChartDef() {
                connectionName = this.connectionName,
                connectionNameHash = this.connectionNameHash,
                symbol = this.symbol,
                symbolHash = this.symbolHash,
                instrument = this.instrument,
                timeframe = this.timeframe,
                historyFrom = historyFrom > 0 ? historyFrom : this.historyFrom,
                historyTo = historyTo > 0 ? historyTo : this.historyTo,
                spread = this.spread,
                registered = this.registered,
                session = this.session,
                dataInfo = this.dataInfo != null ? (DataInfo)this.dataInfo.clone() : null,
                type = this.type,
                loadedHistoryFrom = this.loadedHistoryFrom,
                backloadType = this.backloadType,
                backloadNumber = this.backloadNumber,
                instrumentInfo = this.instrumentInfo != null ? (InstrumentInfo)this.instrumentInfo.clone() : null,
                minDistance = this.minDistance,
                realSpread = this.realSpread
            };
        }

        /// <summary>
        /// The fields are appended without separators, using their default ToString. The spread
        /// part goes through getSpread, so with realSpread set it reads -1 whatever the stored
        /// spread is.
        /// </summary>
        public string getChartsHash() {
            StringBuilder hash = new StringBuilder(getSymbol());
            hash.Append(getConnectionName());
            hash.Append(getHistoryFrom());
            hash.Append(getHistoryTo());
            hash.Append(getSpread());
            hash.Append(getSession());
            hash.Append(getTimeframe());
            return hash.ToString();
        }

        /// <summary>
        /// Allow spread change after chart data is downloaded.
        /// </summary>
        public void modifySpread(double spread) {
            this.spread = spread;
        }

        /// <summary>
        /// Switches getSpread, and with it getChartsHash, between the stored spread and -1.
        /// </summary>
        public void setRealSpread(bool realSpread) {
            this.realSpread = realSpread;
        }
    }
}
