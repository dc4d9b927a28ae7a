/*
 * Runs a small add-on against a locally built company and client. Main first fills the company's
 * administration row and starts the client, then creates the add-on and prints the company data
 * and formats it reads. It then registers the client-form handler and the main menu. Next it acts
 * out one user session: activating the menu entry makes the menu handler create the example form,
 * and a simulated press on item "1" makes the form handler write a status-bar message. Finally it
 * closes the form, counts the open forms and disconnects the company. The loaders map names to
 * objects: "CALLAZA_EXAMPLE" to the example form, "CALLAZA_SAPFORM" to a plain base form, and any
 * menu name to the example menu.
 */
using System;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;

namespace CALLAZA.Example
{
    /// <summary>
    /// The example add-on: one main menu with one entry that opens one form
    /// </summary>
    public class CALLAZA_ExampleAddOn : CALLAZA_AddOn
    {
        #region Constructor
        /// <summary>
        /// Starts the add-on in connect mode "A" from the program's folder
        /// </summary>
        public CALLAZA_ExampleAddOn(string callaza_a_sConnectMode)
            : base("CALLAZA_EXAMPLE", "EX", callaza_a_sConnectMode, AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'),
                  "Forms", "Menu", "CodeList", "Help", "Messages", "Reports", "Rpt", "Schema", "Sql", "Images", "Templates", "", "EX", 1)
        {
        }
        #endregion

        #region LOADERS
        /// <summary>
        /// Creates the form object for a form name. Names other than the two matched here give
        /// null.
        /// </summary>
        protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            if (callaza_a_sFormName == "CALLAZA_EXAMPLE") return new CALLAZA_ExampleForm(this, callaza_a_sFormName, callaza_a_ParentObject);
            // The handler of the client's own forms lets their events bubble
            if (callaza_a_sFormName == "CALLAZA_SAPFORM") return new CALLAZA.Base.Form.CALLAZA_Form(this, callaza_a_sFormName, callaza_a_ParentObject);
            return null;
        }

        /// <summary>
        /// Every menu name gets the same menu class, so its event handler sees the events of every
        /// menu entry.
        /// </summary>
        protected override CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            return new CALLAZA_ExampleMenu(this, callaza_a_sMenuName);
        }
        #endregion
    }

    /// <summary>
    /// The add-on's main menu: its entry opens the example form
    /// </summary>
    public class CALLAZA_ExampleMenu : CALLAZA.Base.Menu.CALLAZA_Menu
    {
        public CALLAZA_ExampleMenu(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
            : base(callaza_a_clsAddOn, callaza_a_sMenuName)
        {
        }

        /// <summary>
        /// Only the entry "CALLAZA_EXAMPLE_OPEN" is acted on, and only in its after-action pass.
        /// The form is created once per click, after the client has handled the click. The event
        /// always bubbles on, so the client's own handling is never stopped.
        /// </summary>
        public override void CALLAZA_m_HandleMenuEvent(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (pVal.MenuUID == "CALLAZA_EXAMPLE_OPEN" && !pVal.BeforeAction) CALLAZA_p_AddOn.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", this);
        }
    }

    /// <summary>
    /// The example form: a pressed item is shown on the status bar
    /// </summary>
    public class CALLAZA_ExampleForm : CALLAZA.Base.Form.CALLAZA_Form
    {
        public CALLAZA_ExampleForm(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_ParentObject)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_ParentObject)
        {
        }

        /// <summary>
        /// Reacts only to after-action item presses. Other events bubble on untouched.
        /// </summary>
        public override void CALLAZA_m_HandleFormEvent(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
            if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED && !pVal.Before_Action)
            {
                // The form's message "MSG01" has %par1% replaced by the pressed item's id, so a
                // press on item "1" puts "1" in its place.
                CALLAZA_p_AddOn.CALLAZA_p_Message = CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("CALLAZA_EXAMPLE", "MSG01").Replace("%par1%", pVal.ItemUID);
                // Shows the text stored in CALLAZA_p_Message just above, so that property must be
                // set before this call.
                CALLAZA_p_AddOn.CALLAZA_m_SetStatusBarMessage(SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Success);
            }
        }
    }

    /// <summary>
    /// The example program: sets up the stand-in host, starts the add-on and acts once as the client's user
    /// </summary>
    public static class CALLAZA_ExampleProgram
    {
        /// <summary>
        /// Creates the company database and the running client on the host stand-ins
        /// </summary>
        public static SAPbouiCOM.Application CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages callaza_a_sboLanguage)
        {
            SAPbobsCOM.SboDatabase callaza_l_dbCompany = SAPbobsCOM.SboDatabase.Create("SBO_EXAMPLE", "Example Company s.r.o.");
            System.Data.DataRow callaza_l_drAdmin = callaza_l_dbCompany.Data.Tables["OADM"].Rows[0];
            // CALLAZA_m_GetDateFormat turns code 1 with separator "." into "dd.MM.yyyy". Time code
            // 0 gives "HH:mm" in CALLAZA_m_GetTimeFormat.
            callaza_l_drAdmin["DateFormat"] = 1;
            callaza_l_drAdmin["DateSep"] = ".";
            callaza_l_drAdmin["TimeFormat"] = 0;
            // With these separators, CALLAZA_m_ConvertNumberSapToSql turns "1 234,50" into
            // "1234.50".
            callaza_l_drAdmin["ThousSep"] = " ";
            callaza_l_drAdmin["DecSep"] = ",";
            // CALLAZA_m_GetAdminInfo returns this column for the property "AdditionalIdNumber".
            callaza_l_drAdmin["FreeZoneNo"] = "12345678";
            // Starts the client on this database as user "manager" in the requested language.
            SAPbouiCOM.Application callaza_l_sboApplication = SAPbouiCOM.Application.Start(callaza_l_dbCompany, "manager", callaza_a_sboLanguage);
            callaza_l_sboApplication.InstallationNumber = "0020000001";
            callaza_l_sboApplication.SystemNumber = "000000000312451";
            callaza_l_sboApplication.HardwareKey = "K0000000001";
            return callaza_l_sboApplication;
        }

        public static int Main(string[] args)
        {
            // A missing or empty first argument prints the usage and ends with exit code 1.
            if (args.Length == 0 || args[0] == "")
            {
                Console.WriteLine("Usage: CALLAZA.Example.exe <connection string>");
                return 1;
            }
            // The client is running before the add-on is created, and the add-on's company and
            // format properties are read right after its construction.
            SAPbouiCOM.Application callaza_l_sboApplication = CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_English);
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = new CALLAZA_ExampleAddOn("A");
            Console.WriteLine("Language:        " + CALLAZA_Lang.CALLAZA_p_MessagesLng);
            Console.WriteLine("Company:         " + callaza_l_clsAddOn.CALLAZA_p_CompanyName);
            Console.WriteLine("Company ID:      " + callaza_l_clsAddOn.CALLAZA_p_CompanyICO);
            Console.WriteLine("Date format:     " + callaza_l_clsAddOn.CALLAZA_p_DateFormat + " (separator '" + callaza_l_clsAddOn.CALLAZA_p_DateSeparator + "')");
            Console.WriteLine("Time format:     " + callaza_l_clsAddOn.CALLAZA_p_TimeFormat);
            Console.WriteLine("Number format:   thousands '" + callaza_l_clsAddOn.CALLAZA_p_ThousandSeparator + "', decimals '" + callaza_l_clsAddOn.CALLAZA_p_DecimalSeparator + "'");

            // The add-on program's own start steps
            callaza_l_clsAddOn.CALLAZA_p_AddOnVersion = "1.0.0";
            // Client-form handling is switched on before the "CALLAZA_SAPFORM" handler is created.
            // Per the loader, that handler lets the client's own form events bubble.
            callaza_l_clsAddOn.CALLAZA_m_HandleUserForms(true);
            callaza_l_clsAddOn.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", null);
            callaza_l_clsAddOn.CALLAZA_m_CreateMenu("CALLAZA_SAPMENU");
            // Reads the caption of the menu entry from the client's menus once the menu is
            // created.
            Console.WriteLine("Menu:            " + callaza_l_sboApplication.Menus.Item("CALLAZA_EXAMPLE_OPEN").String);

            // The client's user clicks the menu entry, presses the form's button and closes the form
            callaza_l_sboApplication.ActivateMenuItem("CALLAZA_EXAMPLE_OPEN");
            // After the menu activation, the active form is the one the menu handler created.
            SAPbouiCOM.Form callaza_l_sboForm = callaza_l_sboApplication.Forms.ActiveForm;
            Console.WriteLine("Form opened:     " + callaza_l_sboForm.UniqueID + " '" + callaza_l_sboForm.Title + "' visible=" + callaza_l_sboForm.Visible);
            // An after-action press on item "1" reaches CALLAZA_ExampleForm's handler, which
            // writes the status bar read on the next line.
            callaza_l_sboApplication.RaiseItemEvent(callaza_l_sboForm.UniqueID, new SAPbouiCOM.ItemEvent { FormUID = callaza_l_sboForm.UniqueID, ItemUID = "1", EventType = SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED, Before_Action = false });
            Console.WriteLine("Status bar:      " + callaza_l_sboApplication.StatusBar.LastText);
            callaza_l_sboForm.Close();
            // Reports both the client's open forms and the add-on's own form collection, so
            // closing the client form can be checked against the add-on's bookkeeping.
            Console.WriteLine("Form closed:     " + callaza_l_sboApplication.Forms.Count + " client form(s) open (" + callaza_l_sboApplication.Forms.ActiveForm.Title + "), " + callaza_l_clsAddOn.CALLAZA_p_FormsCollection.Count + " add-on form(s)");
            // Disconnects the company before the program ends with exit code 0.
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
            return 0;
        }
    }
}
