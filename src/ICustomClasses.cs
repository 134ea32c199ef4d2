
namespace QuantAnalyzer.Stats
{
    /// <summary>
    /// Iterface for custom classes
    /// </summary>
    interface ICustomClasses
    {
        /// <summary>
        /// Reloads the custom classes
        /// </summary>
        void reload();
    }
}
