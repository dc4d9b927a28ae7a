/*
 * Drives the example add-on's file, folder and printer dialogs and its Windows message box through
 * CALLAZA_TestDialogs.CALLAZA_m_RunClosing. That helper runs the add-on call, answers the open
 * dialog form with the second delegate when one is given, and returns the text it saw, which is
 * checked for titles and captions. Each dialog test runs once answered and once with no answering
 * delegate, where the call is expected to give an empty result or write nothing. Because xUnit
 * makes a new instance per test, every test gets its own add-on and temp folder, and Dispose tears
 * both down.
 */
using System;
using System.IO;
using System.Windows.Forms;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// The file, folder and printer dialogs and the Windows message box, answered from another thread
    /// </summary>
    public class CALLAZA_DialogsTests : IDisposable
    {
        #region Helpers
        /// <summary>
        /// Made by the constructor for each test; Dispose disconnects its company.
        /// </summary>
        private CALLAZA_ExampleAddOn callaza_i_clsAddOn;
        /// <summary>
        /// Form "169" of the host, passed as the client form to the answered dialog calls; the
        /// cancelled runs leave it out or pass null.
        /// </summary>
        private SAPbouiCOM.Form callaza_i_sboForm;
        /// <summary>
        /// A temp folder named with a GUID in "N" format (32 hex digits, no dashes), so runs never
        /// share files; Dispose deletes it recursively.
        /// </summary>
        private string callaza_i_sFolder;

        /// <summary>
        /// Starts the example add-on; the client's main menu form is the dialogs' client form
        /// </summary>
        public CALLAZA_DialogsTests()
        {
            // Sets up the host in English before the add-on is built and before the form lookup
            // below reads from this application.
            SAPbouiCOM.Application callaza_l_sboApplication = CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_English);
            callaza_i_clsAddOn = new CALLAZA_ExampleAddOn("A");
            callaza_i_sboForm = callaza_l_sboApplication.Forms.GetForm("169", 0);
            callaza_i_sFolder = Path.Combine(Path.GetTempPath(), "CALLAZA_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(callaza_i_sFolder);
        }

        public void Dispose()
        {
            // Disconnects first, then deletes the folder recursively, so every file a test wrote
            // goes with it.
            callaza_i_clsAddOn.CALLAZA_m_CompanyDisconnect();
            Directory.Delete(callaza_i_sFolder, true);
        }

        /// <summary>
        /// The user types a file name into the file dialog (empty: keeps the proposed one) and presses its accept button
        /// </summary>
        private static void CALLAZA_m_Choose(System.Windows.Forms.Form callaza_a_frmDialog, string callaza_a_sFileName)
        {
            // Only the dialog's top-level controls are searched, and the combo box in DropDown
            // style is taken as the box the file name is typed into.
            foreach (Control callaza_l_ctl in callaza_a_frmDialog.Controls)
            {
                ComboBox callaza_l_cmb = callaza_l_ctl as ComboBox;
                // An empty name leaves the proposed text untouched, so the dialog accepts its own
                // default name, which the save test relies on.
                if (callaza_a_sFileName != "" && callaza_l_cmb != null && callaza_l_cmb.DropDownStyle == ComboBoxStyle.DropDown) callaza_l_cmb.Text = callaza_a_sFileName;
            }
            // Accepts through the dialog's AcceptButton; a dialog form without one would throw a
            // NullReferenceException here.
            callaza_a_frmDialog.AcceptButton.PerformClick();
        }

        /// <summary>
        /// The add-on's dialog owner form, open while its dialog is shown
        /// </summary>
        private static CALLAZA.Base.BaseForm.ValbeZaForm CALLAZA_m_Owner()
        {
            // Application.OpenForms holds the open WinForms forms; the first ValbeZaForm found is
            // returned, or null when none is open, so call this only while a dialog is shown.
            foreach (System.Windows.Forms.Form callaza_l_frm in Application.OpenForms)
                if (callaza_l_frm is CALLAZA.Base.BaseForm.ValbeZaForm) return (CALLAZA.Base.BaseForm.ValbeZaForm)callaza_l_frm;
            return null;
        }
        #endregion

        [Fact]
        public void CALLAZA_m_OpenFileDialog_ReturnsTheChosenFile()
        {
            // Creates the file that the user will pick by its bare name.
            File.WriteAllText(Path.Combine(callaza_i_sFolder, "CALLAZA_IN.txt"), "x");
            string callaza_l_sFile = null;
            // The dialog opens in the initial folder with the filter: the user types the bare name
            string callaza_l_sSeen = CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sFile = callaza_i_clsAddOn.CALLAZA_m_OpenFileDialog(callaza_i_sFolder, "Text files", "txt", callaza_i_sboForm),
                f => CALLAZA_m_Choose(f, "CALLAZA_IN.txt"));
            // The seen text is pipe-separated: it starts with the dialog title and holds the
            // filter description between two separators.
            Assert.StartsWith("Open|", callaza_l_sSeen);
            Assert.Contains("|Text files|", callaza_l_sSeen);
            // The typed bare name comes back joined to the initial folder.
            Assert.Equal(Path.Combine(callaza_i_sFolder, "CALLAZA_IN.txt"), callaza_l_sFile);
            // Cancelled: the dialog's empty file name
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sFile = callaza_i_clsAddOn.CALLAZA_m_OpenFileDialog(callaza_i_sFolder, "Text files", "txt"));
            // With no answer the dialog closes unaccepted, and the call returns the empty file
            // name, not null.
            Assert.Equal("", callaza_l_sFile);
        }

        [Fact]
        public void CALLAZA_m_SaveFileDialog_WritesTheTextInTheEncodingToTheChosenFile()
        {
            // The proposed name in the initial folder is accepted as it is
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_i_clsAddOn.CALLAZA_m_SaveFileDialog("Čaj 1,5 €", callaza_i_sFolder, "CALLAZA_OUT.txt", "Text files", "txt", callaza_i_sboForm, System.Text.Encoding.Unicode),
                f => CALLAZA_m_Choose(f, ""));
            // Expected bytes: the UTF-16 LE preamble FF FE, then the text; "Čaj 1,5 €" is 9
            // characters of one UTF-16 unit each, so 18 bytes, and the array grows to 20.
            byte[] callaza_l_bytExpected = System.Text.Encoding.Unicode.GetPreamble();
            Array.Resize(ref callaza_l_bytExpected, 2 + System.Text.Encoding.Unicode.GetByteCount("Čaj 1,5 €"));
            // Copies all 9 characters into the array from offset 2, just after the preamble.
            System.Text.Encoding.Unicode.GetBytes("Čaj 1,5 €", 0, 9, callaza_l_bytExpected, 2);
            Assert.Equal(callaza_l_bytExpected, File.ReadAllBytes(Path.Combine(callaza_i_sFolder, "CALLAZA_OUT.txt")));
            // Cancelled: nothing is written
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_i_clsAddOn.CALLAZA_m_SaveFileDialog("x", callaza_i_sFolder, "CALLAZA_NOT.txt", "Text files", "txt", null));
            Assert.False(File.Exists(Path.Combine(callaza_i_sFolder, "CALLAZA_NOT.txt")));
        }

        [Fact]
        public void CALLAZA_m_SetFileDialog_ReturnsTheChosenFileOrEmptyWhenCancelled()
        {
            string callaza_l_sFile = null;
            // The typed CALLAZA_SET.txt replaces the proposed CALLAZA_OUT.txt, and the result is
            // that name in the initial folder.
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sFile = callaza_i_clsAddOn.CALLAZA_m_SetFileDialog(callaza_i_sFolder, "CALLAZA_OUT.txt", "Text files", "txt", callaza_i_sboForm),
                f => CALLAZA_m_Choose(f, "CALLAZA_SET.txt"));
            Assert.Equal(Path.Combine(callaza_i_sFolder, "CALLAZA_SET.txt"), callaza_l_sFile);
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sFile = callaza_i_clsAddOn.CALLAZA_m_SetFileDialog(callaza_i_sFolder, "CALLAZA_OUT.txt", "Text files", "txt"));
            Assert.Equal("", callaza_l_sFile);
        }

        [Fact]
        public void CALLAZA_m_FolderBrowserDialog_ReturnsTheChosenFolder()
        {
            string callaza_l_sPath = null;
            string callaza_l_sSeen = CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sPath = callaza_i_clsAddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Personal, "Folder for the reports", callaza_i_sboForm),
                f => { CALLAZA_m_Owner().CALLAZA_p_FolderBrowserDialog.SelectedPath = callaza_i_sFolder; f.AcceptButton.PerformClick(); });
            // The description follows a separator in the seen text.
            Assert.Contains("|Folder for the reports", callaza_l_sSeen);
            Assert.Equal(callaza_i_sFolder, callaza_l_sPath);
            // Cancelled: the dialog's empty selection
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sPath = callaza_i_clsAddOn.CALLAZA_m_FolderBrowserDialog(Environment.SpecialFolder.Personal, "Folder for the reports"));
            Assert.Equal("", callaza_l_sPath);
        }

        [Fact]
        public void CALLAZA_m_PrintBrowserDialog_ReturnsTheChosenPrinter()
        {
            string callaza_l_sPrinter = null;
            // The answer sets the printer name on the owner form's print dialog and then accepts
            // it.
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sPrinter = callaza_i_clsAddOn.CALLAZA_m_PrintBrowserDialog(callaza_i_sboForm),
                f =>
                {
                    // No printer is installed here: the name is set on the dialog's settings, which then fail
                    // to look the unknown printer up
                    try { CALLAZA_m_Owner().CALLAZA_p_PrintDialog.PrinterSettings.PrinterName = "CALLAZA_PRN"; } catch (NullReferenceException) { }
                    f.AcceptButton.PerformClick();
                });
            // The returned name is the one set on the settings, even though the lookup of that
            // printer failed.
            Assert.Equal("CALLAZA_PRN", callaza_l_sPrinter);
            CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_sPrinter = callaza_i_clsAddOn.CALLAZA_m_PrintBrowserDialog());
            Assert.Equal("", callaza_l_sPrinter);
        }

        [Fact]
        public void CALLAZA_m_WinMessage_ShowsAndClearsTheCollectedMessage()
        {
            // Each assignment appends to the collected message instead of replacing it, so the two
            // parts join into "Export finished.".
            callaza_i_clsAddOn.CALLAZA_p_Message = "Export ";
            callaza_i_clsAddOn.CALLAZA_p_Message = "finished.";
            Assert.Contains("|Export finished.", CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_i_clsAddOn.CALLAZA_m_WinMessage()));
            // Showing the box also resets the collected message to null.
            Assert.Null(callaza_i_clsAddOn.CALLAZA_p_Message);
        }
    }
}
