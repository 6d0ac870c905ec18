using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace RsnKChk.Tests
{
    /// <summary>
    /// Drives the program's window as a user would: its buttons, its message boxes and the
    /// folder dialog.
    /// </summary>
    internal sealed class Ui : IDisposable
    {
        public readonly List<string> Messages = new List<string>();
        private readonly Func<string, string> m_answer;
        private readonly HashSet<Form> m_handled = new HashSet<Form>();
        private readonly System.Windows.Forms.Timer m_timer = new System.Windows.Forms.Timer();

        /// <summary>The folder the next folder dialog picks; null cancels it.</summary>
        public string PickFolder;

        /// <param name="answer">The button ("Yes", "No" or "OK") for a message box's text.</param>
        public Ui(Func<string, string> answer)
        {
            m_answer = answer;
            m_timer.Interval = 20;
            m_timer.Tick += OnTimer;
            m_timer.Start();
        }

        /// <summary>
        /// Runs body on a thread of its own, so that each window has its own message queue.
        /// </summary>
        public static void Run(Action body)
        {
            Exception error = null;
            Thread thread = new Thread(() =>
            {
                try
                {
                    body();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null)
            {
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Opens the window, picks root in the folder dialog, lets setup tick its check boxes and
        /// presses 開始, answering each message box with answer (Yes when null); returns the
        /// messages shown. With kernel, the window is the one started with /kernel. after, when
        /// given, looks at the window once the run is over.
        /// </summary>
        public static List<string> CheckRun(string root, Func<string, string> answer = null, Action<frmMain> setup = null, bool kernel = false, Action<frmMain> after = null)
        {
            List<string> messages = null;
            Run(() =>
            {
                using (Ui ui = new Ui(answer ?? (text => "Yes")))
                using (frmMain form = new frmMain(kernel))
                {
                    ui.PickFolder = root;
                    form.Show();
                    Click(form, "btnSelectRootFolder");
                    if (setup != null)
                    {
                        setup(form);
                    }
                    Click(form, "btnStart");
                    if (after != null)
                    {
                        after(form);
                    }
                    messages = ui.Messages;
                }
            });
            return messages;
        }

        public static void Tick(Form form, string name)
        {
            Get<CheckBox>(form, name).Checked = true;
        }

        public static T Get<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        public static void Click(Form form, string name)
        {
            Get<Button>(form, name).PerformClick();
        }

        private void OnTimer(object sender, EventArgs e)
        {
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                if (!form.Visible || m_handled.Contains(form))
                {
                    continue;
                }
                string button;
                if (form.GetType().Name == "MessageBoxForm")
                {
                    string text = (string)Tree.Field(form, "msgbox_text");
                    Messages.Add(text);
                    button = m_answer(text);
                }
                else if (form.GetType().Name == "DialogForm")
                {
                    if (PickFolder != null)
                    {
                        ((FolderBrowserDialog)Tree.Field(form, "owner")).SelectedPath = PickFolder;
                    }
                    button = PickFolder != null ? "OK" : "Cancel";
                }
                else
                {
                    continue;
                }
                m_handled.Add(form);
                foreach (Control control in form.Controls)
                {
                    if (control is Button && (control.Text == button || form.Controls.Count == 1))
                    {
                        ((Button)control).PerformClick();
                        break;
                    }
                }
            }
        }

        public void Dispose()
        {
            m_timer.Dispose();
        }
    }
}
