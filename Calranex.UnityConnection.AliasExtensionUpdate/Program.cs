using System;
using System.Windows.Forms;

namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    internal static class Program
    {
        /// <summary>
        /// Starts the wizard at its first page.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(Page1_SelectUserAction.Default);
        }
    }
}
