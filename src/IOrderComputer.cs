namespace QuantAnalyzer.Stats
{
    /// <summary>
    /// Generic interface for order Computer, must be implemented for magic number iterator
    /// </summary>
    public interface IOrderComputer
    {
        /// <summary>
        /// Launches order Computing
        /// </summary>
        /// <param name="ordersList">result for orders</param>
        /// <param name="settings">settings</param>
        /// <param name="symbolsMap">symbol map</param>
        void compute(OrdersList ordersList, SettingsMap settings, SymbolsMap symbolsMap);

    }
}
