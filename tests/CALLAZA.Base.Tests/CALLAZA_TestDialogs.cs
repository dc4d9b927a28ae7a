using System;
using System.Threading;
using System.Windows.Forms;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// Closes the Windows Forms box or dialog that a call under test waits on, from another thread
    /// </summary>
    public static class CALLAZA_TestDialogs
    {
        /// <summary>
        /// Runs the call while a watcher waits for a new open form, hands it to the action (on the form's own
        /// thread) and closes it; returns the form's caption and texts, null when none opened
        /// </summary>
        public static string CALLAZA_m_RunClosing(Action callaza_a_Call, Action<System.Windows.Forms.Form> callaza_a_OnForm = null)
        {
            string callaza_l_sSeen = null;
            bool callaza_l_bReturned = false;
            int callaza_l_iBefore = Application.OpenForms.Count;
            Thread callaza_l_thWatcher = new Thread(() =>
            {
                for (int i = 0; i < 600 && callaza_l_sSeen == null && !callaza_l_bReturned; i++)
                {
                    Thread.Sleep(100);
                    System.Windows.Forms.Form callaza_l_frm = null;
                    try { if (Application.OpenForms.Count > callaza_l_iBefore) callaza_l_frm = Application.OpenForms[Application.OpenForms.Count - 1]; } catch { }
                    // A dialog's owner form (shown, not modal) opens before the dialog itself
                    if (callaza_l_frm == null || !callaza_l_frm.IsHandleCreated || !callaza_l_frm.Modal) continue;
                    callaza_l_frm.Invoke(new Action(() =>
                    {
                        string s = callaza_l_frm.Text;
                        foreach (Control c in callaza_l_frm.Controls) s += "|" + c.Text;
                        // A message box draws its text itself and keeps it in a field of its own
                        foreach (System.Reflection.FieldInfo f in callaza_l_frm.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic))
                            if (f.FieldType == typeof(string)) s += "|" + f.GetValue(callaza_l_frm);
                        callaza_l_sSeen = s;
                        if (callaza_a_OnForm != null) callaza_a_OnForm(callaza_l_frm);
                        callaza_l_frm.Close();
                    }));
                }
            });
            callaza_l_thWatcher.IsBackground = true;
            callaza_l_thWatcher.Start();
            callaza_a_Call();
            // A call that returns without a form stops the watcher
            callaza_l_bReturned = true;
            callaza_l_thWatcher.Join(5000);
            return callaza_l_sSeen;
        }
    }
}
