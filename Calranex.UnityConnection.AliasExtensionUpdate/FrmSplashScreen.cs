using System.Drawing;
using System.Windows.Forms;

namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    /// <summary>
    /// "Please wait" box the pages show modally while their background load runs; the load closes it.
    /// </summary>
    public class FrmSplashScreen : Form
    {
        public FrmSplashScreen()
        {
            var lblPleaseWait = new Label
            {
                Dock = DockStyle.Fill,
                Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold),
                Text = "Please wait, loading users...",
                TextAlign = ContentAlignment.MiddleCenter
            };
            Controls.Add(lblPleaseWait);
            ClientSize = new Size(300, 80);
            ControlBox = false;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Please wait";
            // The load may finish before ShowDialog runs; with a handle in place its Invoke of Close
            // waits for the dialog's message loop instead of closing a form that is not shown yet.
            CreateHandle();
        }

        /// <summary>
        /// Closing the dialog destroys the handle; it is made again at once, so the same splash
        /// serves the page's next load.
        /// </summary>
        public new DialogResult ShowDialog(IWin32Window owner)
        {
            DialogResult result = base.ShowDialog(owner);
            if (!IsHandleCreated && !IsDisposed)
            {
                CreateHandle();
            }
            return result;
        }
    }
}
