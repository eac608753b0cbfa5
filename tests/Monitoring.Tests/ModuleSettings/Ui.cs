using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

namespace Monitoring.Tests.ModuleSettings
{
    /// <summary>
    /// Reaches the private controls and handlers of a window, and answers the modal message boxes
    /// and dialogs that an action opens, from a timer on the test's own thread.
    /// </summary>
    static class Ui
    {
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

        public static T Get<T>(object owner, string field)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, Members);
                if (f != null)
                    return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, field);
        }

        /// <summary>Calls a method of the window: a handler as its control would (sender and EventArgs), or with the given arguments.</summary>
        public static void Call(object owner, string method, params object[] args)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(method, Members | BindingFlags.DeclaredOnly);
                if (m != null)
                {
                    m.Invoke(owner, args.Length > 0 ? args : new object[] { null, EventArgs.Empty });
                    return;
                }
            }
            throw new MissingMethodException(owner.GetType().Name, method);
        }

        /// <summary>
        /// Runs the action; every message box it shows is answered with the given result and its
        /// text returned, every other dialog is handed to fill (which closes it).
        /// </summary>
        public static List<string> Answer(DialogResult result, Action action, Action<Form> fill = null)
        {
            List<string> texts = new List<string>();
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                List<Form> open = new List<Form>();
                foreach (Form form in Application.OpenForms)
                    open.Add(form);
                Form box = open.Find(f => f.GetType().Name == "MessageBoxForm");
                Form dialog = open.FindLast(f => f.Modal && f.Visible);
                if (box != null)
                {
                    texts.Add((string)box.GetType().GetField("msgbox_text", Members).GetValue(box));
                    box.DialogResult = result;
                }
                else if (dialog != null && fill != null)
                {
                    // Filled after this tick, so that the timer answers a message box the dialog opens.
                    timer.Stop();
                    dialog.BeginInvoke((MethodInvoker)delegate { timer.Start(); fill(dialog); });
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            return texts;
        }
    }
}
