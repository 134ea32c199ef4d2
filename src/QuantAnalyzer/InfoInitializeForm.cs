namespace QuantAnalyzer
{
    /// <summary>
    /// Small window shown while the analyzer is starting.
    /// </summary>
    public class InfoInitializeForm : InfoForm
    {
        public InfoInitializeForm() : base("Starting MTQuantAnalyzer...")
        {
        }
    }
}
