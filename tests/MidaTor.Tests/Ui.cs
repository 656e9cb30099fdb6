using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MidaTor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MidaTor.Tests
{
    /// <summary>
    /// Starts the real main window once, as Program.Main does, on its own UI thread, and runs test
    /// steps there; answers the modal dialogs that the steps open.
    /// </summary>
    internal static class Ui
    {
        private static frmMain main;

        public static frmMain Main => main;

        public static void Run(Action step)
        {
            if (main == null)
            {
                var ready = new ManualResetEvent(false);
                var thread = new Thread(() =>
                {
                    main = frmMain.GetInstance();
                    main.Load += (s, e) => ready.Set();
                    Application.Run(main);
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                Assert.True(ready.WaitOne(30000), "main window did not load");
            }
            Exception error = null;
            main.Invoke((MethodInvoker)delegate
            {
                try { step(); }
                catch (Exception ex) { error = ex; }
            });
            if (error != null)
                throw new Exception(error.Message, error);
        }

        /// <summary>Runs each answer on the next modal dialog that opens, in order.</summary>
        public static void Answer(params Action<Form>[] answers)
        {
            var queue = new Queue<Action<Form>>(answers);
            Form last = null;
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                if (top == null || top == last)
                    return;
                last = top;
                var answer = queue.Dequeue();
                if (queue.Count == 0)
                    timer.Stop();
                answer(top);
            };
            timer.Start();
        }

        public static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t)
                    yield return t;
                foreach (var d in All<T>(c))
                    yield return d;
            }
        }

        public static void Click(Form form, string text)
        {
            All<Button>(form).First(b => b.Text.StartsWith(text)).PerformClick();
        }

        /// <summary>Raises a control's protected On... event method, as a user's action would.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }
    }
}
