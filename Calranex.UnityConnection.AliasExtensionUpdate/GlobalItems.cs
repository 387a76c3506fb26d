/*
 * Holds the shared server connection and two UI helpers. The exit routine can first ask the user
 * to confirm. It then stops logging, disconnects and disposes the server, and ends the
 * application. The help launcher opens the HTML help file under the executable's Help folder with
 * the shell's default handler, and reports any failure in a message box.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Calranex.UnityConnection.OdbcSdk;
using Calranex.Utility;

namespace Calranex.UnityConnection.AliasExtensionUpdate
{
    public static class GlobalItems
    {
        public static UnityConnectionServerOdbcSdk CurrentServer;

        /// <summary>
        /// Returns false only when the user answers No to the prompt. If pAskToExit is false, no
        /// prompt is shown and shutdown always proceeds.
        /// </summary>
        internal static bool FinalExit(bool pAskToExit)
        {
            if (pAskToExit && MessageBox.Show("Are you sure you want to exit?", "Exit application?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
            {
                return false;
            }
            Logger.StopLogging();
            if (CurrentServer != null)
            {
                CurrentServer.Disconnect();
                CurrentServer.Dispose();
            }
            // Application.Exit is used only while a message loop is running. Without one,
            // Environment.Exit(0) ends the process at once, so the return below is not reached.
            if (Application.MessageLoop)
            {
                // WinForms app
                Application.Exit();
            }
            else
            {
                // Console app
                Environment.Exit(0);
            }
            return true;
        }

        internal static void OpenHelpFile()
        {
            string helpFilePath;
            helpFilePath = Directory.GetParent(Application.ExecutablePath) + @"\Help\UnityConnectionAliasAndExtensionUpdate.htm";

            if (File.Exists(helpFilePath) == true)
            {
                try
                {
                    // Starting a document path opens it with the program associated with its
                    // extension.
                    Process.Start(helpFilePath);
                }
                catch (FileNotFoundException)
                {
                    MessageBox.Show("Error launching help file, file not found: " + helpFilePath, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ObjectDisposedException e2)
                {
                    MessageBox.Show("Error launching help file, object disposed: " + e2.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Win32Exception e3)
                {
                    MessageBox.Show("Error launching help file, Win32Exception: " + e3.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (Exception e4)
                {
                    MessageBox.Show("Error launching help file: " + e4.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            else
            {
                MessageBox.Show("Help file not found under install directory", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
