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

        private volatile bool _stopped;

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
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            var script = Task.Run(() =>
            {
                foreach (var step in _steps)
                {
                    // A step runs on a form still visible when its thread takes the call; it
                    // counts as gone once it hides, closes or is disposed.
                    var gone = new ManualResetEventSlim();
                    Form form = null;
                    while (form == null)
                    {
                        Form found = WaitFor(step.Key, end);
                        if (found == null) return;
                        // Lets the thread leave the loop of the form that went before: closing the
                        // main window from inside a dialog's ending loop leaves Run waiting under Mono.
                        Thread.Sleep(100);
                        Invoke(found, () =>
                        {
                            if (!found.Visible) return;
                            found.VisibleChanged += (s, e) => { if (!found.Visible) gone.Set(); };
                            found.Disposed += (s, e) => gone.Set();
                            form = found;
                            step.Value(found);
                        });
                    }
                    Done++;
                    while (!(form is FrmMainScreen) && !gone.Wait(50) && IsShown(form) && DateTime.Now < end) { }
                }
            });
            var thread = new Thread(() =>
            {
                try { body(); }
                catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            bool ended = thread.Join(timeoutMs);
            _stopped = true;
            if (!ended)
            {
                CloseAll();
                thread.Join(5000);
                throw new TimeoutException("UI run did not end; steps done: " + Done + " of " + _steps.Count);
            }
            script.Wait(5000);
            if (script.IsFaulted) ExceptionDispatchInfo.Capture(script.Exception.InnerException).Throw();
            if (error != null) ExceptionDispatchInfo.Capture(error).Throw();
        }

        /// <summary>
        /// Runs act on form's thread; false, without a call, when the form has no live handle
        /// (not made yet, or destroyed between a hide and the next showing).
        /// </summary>
        public static bool Invoke(Form form, MethodInvoker act)
        {
            Exception failure = null;
            try
            {
                if (form.IsDisposed || !form.IsHandleCreated) return false;
                form.Invoke((MethodInvoker)(() =>
                {
                    try { act(); }
                    catch (Exception e) { failure = e; }
                }));
            }
            catch (InvalidOperationException)
            {
                // The handle went between the check and the call.
                return false;
            }
            if (failure != null) ExceptionDispatchInfo.Capture(failure).Throw();
            return true;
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

        private Form WaitFor(Type type, DateTime end)
        {
            while (!_stopped && DateTime.Now < end)
            {
                Form form = OpenForms().LastOrDefault(f => type.IsInstanceOfType(f) && IsShown(f));
                if (form != null) return form;
                Thread.Sleep(50);
            }
            return null;
        }

        private static bool IsShown(Form f)
        {
            bool shown = false;
            return Invoke(f, () => shown = f.Visible) && shown;
        }

        /// <summary>Closes every open form, each on its own thread (ends a stuck run or a main window).</summary>
        public static void CloseAll()
        {
            foreach (Form f in OpenForms())
            {
                Invoke(f, f.Close);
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
                    Invoke(box, () =>
                    {
                        if (!box.Visible) return;
                        text = Find<Label>(box, "labelMessage").Text;
                        Find<Button>(box, answer).PerformClick();
                    });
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
