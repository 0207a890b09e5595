using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace cysaLin.Tests
{
    /// <summary>
    /// Answers the windows an action opens on the test's thread, as a user would: the handler
    /// gets each window once, when it shows.
    /// </summary>
    public static class Dialogs
    {
        public static void Run(Action action, Action<Form> answer)
        {
            var seen = new HashSet<Form>();
            var timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.Visible && seen.Add(form)) answer(form);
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
        }

        public static string TextOf(Form form, string name)
        {
            return form.Controls.Find(name, true)[0].Text;
        }

        public static void Click(Form form, string name)
        {
            ((IButtonControl)form.Controls.Find(name, true)[0]).PerformClick();
        }
    }
}
