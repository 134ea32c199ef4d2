using System.Collections.Generic;
using System.Windows.Forms;

namespace QuantAnalyzer
{
    /// <summary>
    /// Tells the user that the update server offers another version than the running one.
    /// </summary>
    public class AutoUpdateForm : Form
    {
        private Label label1;

        /// <param name="nodes">The leaf values of the update server's XML.</param>
        public AutoUpdateForm(Dictionary<string, string> nodes)
        {
            InitializeComponent();
            this.label1.Text = "A new version " + nodes["version"] + " is available (installed: " + QuantAnalyzer.QA_version + ").";
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Name = "label1";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // AutoUpdateForm
            // 
            this.ClientSize = new System.Drawing.Size(400, 120);
            this.Controls.Add(this.label1);
            this.Name = "AutoUpdateForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MTQuantAnalyzer update";
            this.ResumeLayout(false);
        }
    }
}
