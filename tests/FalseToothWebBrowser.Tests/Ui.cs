using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FalseToothWebBrowser.Tests
{
    // Drives the client's forms on the test's thread: pumps messages and answers the dialogs they open.
    internal static class Ui
    {
        public static void WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < milliseconds, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        // Hands every modal dialog opened while the timer runs, once, to onDialog (outside the tick,
        // so that a dialog that onDialog opens is handed on too).
        public static IDisposable OnDialog(Action<Form> onDialog)
        {
            HashSet<Form> seen = new HashSet<Form>();
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (form.Modal && form.Visible && seen.Add(form))
                    {
                        form.BeginInvoke(onDialog, form);
                    }
                }
            };
            timer.Start();
            return timer;
        }

        // Answers every message box with the given answer and records what each one said.
        public static IDisposable Answer(List<string> said, DialogResult answer = DialogResult.OK)
        {
            return OnDialog(form =>
            {
                said.Add(Message(form));
                form.DialogResult = answer;
            });
        }

        public static string Message(Form box)
        {
            FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? null : (string)text.GetValue(box);
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public static ToolStripItem Tool(Form form, string text)
        {
            return form.Controls.OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Single(i => i.Text.Trim() == text);
        }
    }
}
