using System;
using System.Collections.Concurrent;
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
        // Mono's WinForms sends every callback posted to a synchronization context to the first
        // thread that used one, so all the windows of all the tests run on this one thread.
        private static readonly BlockingCollection<Action> Work = new BlockingCollection<Action>();

        static Ui()
        {
            var thread = new Thread(() =>
            {
                foreach (var action in Work.GetConsumingEnumerable())
                    action();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        /// <summary>
        /// Runs Program.Main as the user's start does; the handle is set when it returns.
        /// </summary>
        public static WaitHandle StartProgram()
        {
            var main = typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            return Run(() => main.Invoke(null, new object[] { new string[0] }));
        }

        /// <summary>
        /// Shows a form with a message loop of its own; the handle is set when it closes.
        /// </summary>
        public static WaitHandle Show(Func<Form> create)
        {
            return Run(() => Application.Run(create()));
        }

        /// <summary>
        /// Calls the program's code on the windows' thread and waits for its result.
        /// </summary>
        public static T Call<T>(Func<T> func)
        {
            var result = default(T);
            Run(() => result = func()).WaitOne();
            return result;
        }

        /// <summary>
        /// Runs the program's code on the windows' thread; the handle is set when it returns.
        /// </summary>
        public static WaitHandle Run(Action action)
        {
            var done = new ManualResetEvent(false);
            Work.Add(() =>
            {
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                done.Set();
            });
            return done;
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

        public static string Text(Control form, string name)
        {
            var control = Control<Control>(form, name);
            return On(control, () => control.Text);
        }

        public static void SetText(Control form, string name, string text)
        {
            var control = Control<Control>(form, name);
            On(control, () => control.Text = text);
        }

        /// <summary>
        /// The cells of a list view's rows.
        /// </summary>
        public static string[][] Rows(Control form, string name)
        {
            var list = Control<ListView>(form, name);
            return On(list, () => list.Items.Cast<ListViewItem>().Select(i => i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).ToArray());
        }

        /// <summary>
        /// Selects a row without waiting, since its selection may open a modal window.
        /// </summary>
        public static void Select(Control form, string listName, int index)
        {
            var list = Control<ListView>(form, listName);
            form.BeginInvoke(new MethodInvoker(() => list.Items[index].Selected = true));
        }

        /// <summary>
        /// Clicks once the control is enabled, without waiting, since a click may open a modal window.
        /// </summary>
        public static void Click(Control form, string buttonName)
        {
            var control = Control<Control>(form, buttonName);
            Until(() => On(control, () => control.Enabled), buttonName + " to be enabled");
            var radio = control as RadioButton;
            form.BeginInvoke(radio != null ? radio.PerformClick : new MethodInvoker(((Button)control).PerformClick));
        }

        /// <summary>
        /// Clicks Exit of a ping form once its stopped tests have ended their last round, then
        /// answers the offer to create an incident with No and returns the offer's text.
        /// </summary>
        public static string ExitPingForm(Form form)
        {
            // A stopped round of pings ends within a few seconds here; Exit before that is
            // refused with "the tests are still running".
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
            var button = Until(() => On(box, () => box.Controls.OfType<Button>().Where(b => buttonTexts.Contains(b.Text.Replace("&", ""))).OrderBy(b => Array.IndexOf(buttonTexts, b.Text.Replace("&", ""))).FirstOrDefault()), "a button " + string.Join(" or ", buttonTexts) + " in the box " + text);
            box.BeginInvoke(new MethodInvoker(button.PerformClick));
            Until(() => box.IsDisposed || !On(box, () => box.Visible), "the message box to close");
            return text;
        }
    }
}
