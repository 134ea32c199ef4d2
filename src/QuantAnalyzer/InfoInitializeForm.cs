using System.Windows.Forms;

namespace QuantAnalyzer
{
    /// <summary>
    /// Small window shown while the analyzer is starting.
    /// </summary>
    public class InfoInitializeForm : Form
    {
        private Label label1;

        public InfoInitializeForm()
        {
            InitializeComponent();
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
            this.label1.Text = "Starting MTQuantAnalyzer...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // InfoInitializeForm
            // 
            this.ClientSize = new System.Drawing.Size(300, 80);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "InfoInitializeForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "MTQuantAnalyzer";
            this.ResumeLayout(false);
        }
    }
}
