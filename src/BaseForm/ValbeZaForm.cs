using System;
using System.Windows.Forms;

namespace CALLAZA.Base.BaseForm
{
    /// <summary>
    /// Windows form that owns the file, folder and print dialogs the add-on shows over the client
    /// </summary>
    public class ValbeZaForm : System.Windows.Forms.Form
    {
        #region Variable
        // The dialogs, created once with the form
        private OpenFileDialog callaza_i_dlgOpenFile;
        private SaveFileDialog callaza_i_dlgSaveFile;
        private FolderBrowserDialog callaza_i_dlgFolderBrowser;
        private PrintDialog callaza_i_dlgPrint;
        // The text the caller writes into the file chosen in the save dialog
        private string callaza_i_sStringToSave = "";
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ValbeZaForm()
        {
            callaza_i_dlgOpenFile = new OpenFileDialog();
            callaza_i_dlgSaveFile = new SaveFileDialog();
            callaza_i_dlgFolderBrowser = new FolderBrowserDialog();
            callaza_i_dlgPrint = new PrintDialog();
        }
        #endregion

        #region Property
        /// <summary>
        /// Property to return the open file dialog
        /// </summary>
        public OpenFileDialog CALLAZA_p_OpenFileDialog
        {
            get { return callaza_i_dlgOpenFile; }
        }

        /// <summary>
        /// Property to return the save file dialog
        /// </summary>
        public SaveFileDialog CALLAZA_p_SaveFileDialog
        {
            get { return callaza_i_dlgSaveFile; }
        }

        /// <summary>
        /// Property to return the folder browser dialog
        /// </summary>
        public FolderBrowserDialog CALLAZA_p_FolderBrowserDialog
        {
            get { return callaza_i_dlgFolderBrowser; }
        }

        /// <summary>
        /// Property to return the print dialog
        /// </summary>
        public PrintDialog CALLAZA_p_PrintDialog
        {
            get { return callaza_i_dlgPrint; }
        }

        /// <summary>
        /// Property to return or set the text to save
        /// </summary>
        public string CALLAZA_p_StringToSave
        {
            get { return callaza_i_sStringToSave; }
            set { callaza_i_sStringToSave = value; }
        }
        #endregion
    }
}
