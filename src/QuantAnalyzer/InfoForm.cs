/*
 * Builds a borderless, screen-centred form whose only control is a label filling it; subclasses
 * supply the message.
 */
using System.Windows.Forms;

namespace QuantAnalyzer
{
    /// <summary>
    /// Small centred window with one message, shown while the analyzer is busy.
    /// </summary>
    public class InfoForm : Form
    {
        private Label label1;

        public InfoForm(string message)
        {
            InitializeComponent();
            // Set after InitializeComponent, because that is where the label is created.
            this.label1.Text = message;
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
            // InfoForm
            // 
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "InfoForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MTQuantAnalyzer";
            this.ResumeLayout(false);
        }
    }
}
