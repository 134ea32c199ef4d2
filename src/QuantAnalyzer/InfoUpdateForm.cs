namespace QuantAnalyzer
{
    /// <summary>
    /// Small window shown while the update server is asked for a new version.
    /// </summary>
    public class InfoUpdateForm : InfoForm
    {
        public InfoUpdateForm() : base("Checking for updates...")
        {
        }
    }
}
