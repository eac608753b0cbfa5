using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Monitoring.Tests.FirstLaunchWizard
{
    /// <summary>
    /// Runs an action on the test's thread and answers the modal windows that it opens: a message
    /// box is closed with OK and its text recorded, any other dialog is handed to answer.
    /// </summary>
    static class Dialogs
    {
        public static List<string> Run(Action action, Action<Form> answer = null)
        {
            var texts = new List<string>();
            var seen = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => !f.InvokeRequired && f.Modal && !seen.Contains(f)).ToList())
                {
                    seen.Add(f);
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text != null) texts.Add((string)text.GetValue(f));
                    // after this tick, so that the boxes that the answer opens are answered too
                    f.BeginInvoke(new Action(() =>
                    {
                        if (text == null && answer != null) answer(f);
                        if (f.DialogResult == DialogResult.None) f.DialogResult = DialogResult.OK;
                    }));
                }
            };
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return texts;
        }

        /// <summary>A control of a window by the name of its field.</summary>
        public static T Field<T>(object owner, string name)
        {
            for (Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(owner);
            }
            throw new MissingFieldException(owner.GetType().Name, name);
        }
    }
}
