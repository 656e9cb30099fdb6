using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using MidaTor;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MidaTor.Tests
{
    /// <summary>
    /// Runs a test in a program process of its own: started with mono like MidaTor.exe, from the
    /// folder that holds the program and its add-in file, with the real main window, as Program.Main
    /// makes it. The test host's own folder and entry assembly are not the program's.
    /// </summary>
    internal static class Ui
    {
        private static bool inProgram;

        public static frmMain Window => frmMain.GetInstance();

        /// <summary>True when this call ran the calling test in a program process, where it passed.</summary>
        public static bool RanInProgram(object test, [CallerMemberName] string method = null)
        {
            if (inProgram)
                return false;
            // Keeps the test host connected to the display, so that the X server does not reset
            // (and refuse connections) each time the last program process ends.
            Assert.NotNull(Screen.PrimaryScreen);
            var start = new ProcessStartInfo("mono", $"\"{typeof(Ui).Assembly.Location}\" {test.GetType().FullName} {method}")
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardOutput = true,
            };
            using (var p = Process.Start(start))
            {
                p.StandardOutput.ReadToEndAsync();
                var error = p.StandardError.ReadToEndAsync();
                bool ended = p.WaitForExit(120000);
                if (!ended)
                    p.Kill();
                Assert.True(ended, "the program did not end");
                Assert.True(p.ExitCode == 0, error.Result);
            }
            return true;
        }

        public static int Main(string[] args)
        {
            inProgram = true;
            int code = 1;
            frmMain main = frmMain.GetInstance();
            main.Shown += delegate
            {
                try
                {
                    object test = Activator.CreateInstance(Type.GetType(args[0]));
                    test.GetType().GetMethod(args[1]).Invoke(test, null);
                    code = 0;
                }
                catch (TargetInvocationException ex)
                {
                    Console.Error.WriteLine(ex.InnerException);
                }
                Application.Exit();
            };
            Application.Run(main);
            return code;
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

        /// <summary>Types each character into a control, as the key presses of a user do (WM_CHAR).</summary>
        public static void TypeText(Control control, string text)
        {
            MethodInfo wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (char c in text)
                wndProc.Invoke(control, new object[] { Message.Create(control.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
        }

        /// <summary>Raises a control's protected On... event method, as a user's action would.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null)
                .Invoke(control, new object[] { e });
        }
    }
}
