using System.Collections.Generic;

namespace QuantAnalyzer
{
    /// <summary>
    /// Tells the user that the update server offers another version than the running one.
    /// </summary>
    public class AutoUpdateForm : InfoForm
    {
        /// <param name="nodes">The leaf values of the update server's XML.</param>
        public AutoUpdateForm(Dictionary<string, string> nodes)
            : base("A new version " + nodes["version"] + " is available (installed: " + QuantAnalyzer.QA_version + ").")
        {
            this.ClientSize = new System.Drawing.Size(400, 120);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.ShowInTaskbar = true;
            this.Text = "MTQuantAnalyzer update";
        }
    }
}
