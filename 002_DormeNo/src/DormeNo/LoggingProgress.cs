using System.Drawing;
using System.Windows.Forms;

namespace DormeNo
{
    /// <summary>
    /// The modal window shown while a login runs in the background; whoever runs the login closes it.
    /// </summary>
    public class LoggingProgress : Form
    {
        public LoggingProgress()
        {
            Label label = new Label { Text = "Logging in to Torlaro...", Location = new Point(12, 12), Size = new Size(260, 20) };
            ProgressBar progressBar = new ProgressBar { Style = ProgressBarStyle.Marquee, Location = new Point(12, 38), Size = new Size(260, 18) };
            this.Controls.Add(label);
            this.Controls.Add(progressBar);
            this.Text = "Torlaro";
            this.ClientSize = new Size(284, 70);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.ControlBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
