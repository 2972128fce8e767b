using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

namespace ZenteNor.Tests
{
    /// <summary>
    /// Drives the program's windows as a user would: finds open forms, clicks their buttons and
    /// answers message boxes.
    /// </summary>
    static class Ui
    {
        /// <summary>
        /// Runs Program.Main on a thread of its own, as the user's start does.
        /// </summary>
        public static Thread StartProgram()
        {
            var main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return Run(() => main.Invoke(null, new object[] { new string[0] }));
        }

        /// <summary>
        /// Shows a form on a thread of its own with its own message loop.
        /// </summary>
        public static Thread Show(Func<Form> create)
        {
            return Run(() => Application.Run(create()));
        }

        private static Thread Run(Action action)
        {
            var thread = new Thread(() => action()) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        public static T Until<T>(Func<T> find, string what, int seconds = 30)
        {
            var end = DateTime.Now.AddSeconds(seconds);
            while (DateTime.Now < end)
            {
                try
                {
                    var found = find();
                    if (found != null && !found.Equals(false))
                        return found;
                }
                catch (InvalidOperationException)
                {
                    // the open forms changed while they were read
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("Timed out waiting for " + what);
        }

        public static T Form<T>() where T : Form
        {
            return Until(() => Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible), typeof(T).Name);
        }

        public static T Control<T>(Control form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        public static TResult On<TResult>(Control control, Func<TResult> func)
        {
            return (TResult)control.Invoke(func);
        }

        /// <summary>
        /// Clicks without waiting, since a click may open a modal window.
        /// </summary>
        public static void Click(Control form, string buttonName)
        {
            var button = Control<Button>(form, buttonName);
            form.BeginInvoke(new MethodInvoker(button.PerformClick));
        }

        /// <summary>
        /// Clicks Exit of a ping form once its stopped tests have ended their last round, then
        /// answers the offer to create an incident with No and returns the offer's text.
        /// </summary>
        public static string ExitPingForm(Form form)
        {
            // Under Mono a second message box after "tests are still running" leaves the
            // message loop running once the form is gone, so Exit is clicked only once.
            Thread.Sleep(3000);
            Click(form, "btnExit");
            return Answer("No");
        }

        /// <summary>
        /// Waits for a message box, clicks the first of the given buttons that it has and returns
        /// its message.
        /// </summary>
        public static string Answer(params string[] buttonTexts)
        {
            var box = Until(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm" && f.Visible), "a message box");
            var text = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
            var button = Until(() => On(box, () => box.Controls.OfType<Button>().Where(b => buttonTexts.Contains(b.Text.Replace("&", ""))).OrderBy(b => Array.IndexOf(buttonTexts, b.Text.Replace("&", ""))).FirstOrDefault()), "a button " + string.Join(" or ", buttonTexts));
            box.BeginInvoke(new MethodInvoker(button.PerformClick));
            Until(() => box.IsDisposed || !On(box, () => box.Visible), "the message box to close");
            return text;
        }
    }
}
