using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace VelmeTro.Tests
{
    /// <summary>
    /// Drives the real dialogs: the test body runs on its own STA thread (dialogs block it), while
    /// a script on a worker thread waits for each expected form and acts on it through Invoke.
    /// </summary>
    internal sealed class Ui
    {
        private readonly List<KeyValuePair<Type, Action<Form>>> _steps = new List<KeyValuePair<Type, Action<Form>>>();

        public int Done { get; private set; }

        /// <summary>Adds a step: wait until a visible form of type T is open, then run act on its thread.</summary>
        public Ui On<T>(Action<T> act) where T : Form
        {
            _steps.Add(new KeyValuePair<Type, Action<Form>>(typeof(T), f => act((T)f)));
            return this;
        }

        /// <summary>Runs body on an STA thread while the steps play; rethrows the first failure.</summary>
        public void Run(Action body, int timeoutMs = 60000)
        {
            Exception error = null;
            var script = Task.Run(() =>
            {
                foreach (var step in _steps)
                {
                    Form form = WaitFor(step.Key, timeoutMs);
                    if (form == null) return;
                    Thread.Sleep(100);
                    form.Invoke((MethodInvoker)(() => step.Value(form)));
                    Done++;
                    WaitGone(form, timeoutMs);
                }
            });
            var thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(timeoutMs))
            {
                CloseAll();
                thread.Join(5000);
                throw new TimeoutException("UI run did not end; steps done: " + Done + " of " + _steps.Count);
            }
            if (script.IsFaulted) ExceptionDispatchInfo.Capture(script.Exception.InnerException).Throw();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        public static Form[] OpenForms()
        {
            for (int i = 0; i < 5; i++)
            {
                try { return Application.OpenForms.Cast<Form>().ToArray(); }
                catch (InvalidOperationException) { Thread.Sleep(20); }
            }
            return new Form[0];
        }

        private static Form WaitFor(Type type, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                Form form = OpenForms().LastOrDefault(f => type.IsInstanceOfType(f) && IsShown(f));
                if (form != null) return form;
                Thread.Sleep(50);
            }
            return null;
        }

        private static void WaitGone(Form form, int timeoutMs)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end && IsShown(form) && !(form is FrmMainScreen)) Thread.Sleep(50);
        }

        private static bool IsShown(Form f)
        {
            try { return !f.IsDisposed && f.IsHandleCreated && (bool)f.Invoke((Func<bool>)(() => f.Visible)); }
            catch { return false; }
        }

        /// <summary>Closes every open form, each on its own thread (ends a stuck run or a main window).</summary>
        public static void CloseAll()
        {
            foreach (Form f in OpenForms())
            {
                try { f.Invoke((MethodInvoker)f.Close); } catch { }
            }
        }

        /// <summary>All controls of type TC under root, depth first.</summary>
        public static IEnumerable<TC> All<TC>(System.Windows.Forms.Control root) where TC : System.Windows.Forms.Control
        {
            foreach (System.Windows.Forms.Control c in root.Controls)
            {
                if (c is TC) yield return (TC)c;
                foreach (TC inner in All<TC>(c)) yield return inner;
            }
        }

        public static TC Find<TC>(System.Windows.Forms.Control root, string name) where TC : System.Windows.Forms.Control
        {
            return All<TC>(root).First(c => c.Name == name);
        }

        /// <summary>
        /// Clicks the button of form named (or labelled) button, on the form's thread, while a worker
        /// reads the T box it raises and presses the box's button named answer; returns the box's
        /// message, null when none came.
        /// </summary>
        public static string Answer<T>(Form form, string button, string answer) where T : Form
        {
            string text = null;
            var worker = new Thread(() =>
            {
                for (int i = 0; i < 200 && text == null; i++)
                {
                    Thread.Sleep(50);
                    T box = OpenForms().OfType<T>().FirstOrDefault(b => b.IsHandleCreated && !b.IsDisposed);
                    if (box == null) continue;
                    try
                    {
                        box.Invoke((MethodInvoker)(() =>
                        {
                            if (!box.Visible) return;
                            text = Find<Label>(box, "labelMessage").Text;
                            Find<Button>(box, answer).PerformClick();
                        }));
                    }
                    catch (ObjectDisposedException) { }
                }
            });
            worker.Start();
            All<Button>(form).First(b => b.Name == button || b.Text == button).PerformClick();
            worker.Join();
            return text;
        }

        /// <summary>Clicks the button whose text is text.</summary>
        public static void Click(System.Windows.Forms.Control root, string text)
        {
            All<Button>(root).First(b => b.Text == text).PerformClick();
        }
    }
}
