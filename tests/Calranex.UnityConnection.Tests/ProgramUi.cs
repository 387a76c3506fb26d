using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Calranex.UnityConnection.AliasExtensionUpdate;

namespace Calranex.UnityConnection.Tests
{
    /// <summary>Drives the program's pages as a user's clicks do: their fields and handlers.</summary>
    internal static class ProgramUi
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public static T Field<T>(object page, string name)
        {
            return (T)page.GetType().GetField(name, Members).GetValue(page);
        }

        /// <summary>Runs a handler; with no arguments it gets (null, EventArgs.Empty) like a click.</summary>
        public static object Call(object page, string method, params object[] args)
        {
            try
            {
                return page.GetType().GetMethod(method, Members).Invoke(page, args.Length == 0 ? new object[] { null, EventArgs.Empty } : args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static void LogIn()
        {
            if (GlobalItems.CurrentServer == null || GlobalItems.CurrentServer.DatabaseConnectionStatus != System.Data.ConnectionState.Open)
            {
                GlobalItems.CurrentServer = StandIn.LoggedIn();
            }
        }
    }

    /// <summary>
    /// Answers the message boxes and folder dialogs a page opens while it is alive, from inside
    /// their modal loop, and keeps the texts of the message boxes.
    /// </summary>
    internal sealed class ModalAnswers : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 50 };
        private readonly Func<string, DialogResult> _answer;

        public ModalAnswers(Func<string, DialogResult> answer = null)
        {
            _answer = answer ?? (text => DialogResult.OK);
            _timer.Tick += (sender, e) => AnswerOpenDialogs();
            _timer.Start();
        }

        public List<string> Texts { get; } = new List<string>();

        private void AnswerOpenDialogs()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().ToList())
            {
                var type = form.GetType();
                if (type.Name == "MessageBoxForm")
                {
                    var text = (string)type.GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    Texts.Add(text);
                    form.DialogResult = _answer(text);
                }
                else if (form.Modal && type.Namespace == "System.Windows.Forms")
                {
                    form.DialogResult = DialogResult.OK;
                }
            }
        }

        public void Dispose()
        {
            _timer.Dispose();
        }
    }
}
