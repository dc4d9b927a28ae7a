/*
 * Tests for starting the example add-on in both modes and several languages, for the per-user form
 * and report folders, for the stored licence record, for menus, and for the example program run
 * end to end. CALLAZA_TestAddOn derives from the example add-on, supplies the test form and
 * replaces three virtual hooks with recorders. The helpers set up a host client, start the add-on
 * with USERPROFILE temporarily set, optionally set the version and copy the forms, and run a test
 * inside a temporary folder that is deleted afterwards. Settings tables are added to the host
 * database through the DI API before the add-on reads them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CALLAZA.Base;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// The example add-on with the recording form and recording virtual methods
    /// </summary>
    public class CALLAZA_TestAddOn : CALLAZA_ExampleAddOn
    {
        /// <summary>
        /// Each overridden hook appends its name here, giving the order in which the add-on called
        /// them.
        /// </summary>
        public List<string> CALLAZA_p_Calls { get; } = new List<string>();

        public CALLAZA_TestAddOn(string callaza_a_sMode) : base(callaza_a_sMode) { }

        protected override CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_Parent)
        {
            // Only "CALLAZA_EXAMPLE" gets the test form; every other name gives null.
            return callaza_a_sFormName == "CALLAZA_EXAMPLE" ? new CALLAZA_TestForm(this, callaza_a_sFormName, callaza_a_Parent) : null;
        }

        /// <summary>
        /// Records the call instead of running the base hook; the same holds for the two overrides
        /// below.
        /// </summary>
        protected override void CALLAZA_m_CompanyChanged() { CALLAZA_p_Calls.Add("CompanyChanged"); }
        protected override void CALLAZA_m_ServerTerminition() { CALLAZA_p_Calls.Add("ServerTerminition"); }
        protected override void CALLAZA_m_ShutDown() { CALLAZA_p_Calls.Add("ShutDown"); }
    }

    public class CALLAZA_StartTests
    {
        #region Helpers
        /// <summary>
        /// Starts the test add-on on the running client; USERPROFILE is the given folder (null: none) during the start
        /// </summary>
        internal static CALLAZA_TestAddOn CALLAZA_m_StartOnClient(string callaza_a_sMode, string callaza_a_sProf)
        {
            string callaza_l_sOld = Environment.GetEnvironmentVariable("USERPROFILE");
            // Null removes the variable, which is how a test starts without a user profile.
            Environment.SetEnvironmentVariable("USERPROFILE", callaza_a_sProf);
            try { return new CALLAZA_TestAddOn(callaza_a_sMode); }
            finally { Environment.SetEnvironmentVariable("USERPROFILE", callaza_l_sOld); }
        }

        /// <summary>
        /// Sets up a new client and starts the test add-on on it
        /// </summary>
        internal static CALLAZA_TestAddOn CALLAZA_m_Start(SAPbouiCOM.BoLanguages callaza_a_lng, string callaza_a_sMode, string callaza_a_sProf)
        {
            // The host is set up first so the add-on's constructor starts against this new client.
            CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(callaza_a_lng);
            return CALLAZA_m_StartOnClient(callaza_a_sMode, callaza_a_sProf);
        }

        /// <summary>
        /// Starts in English, then takes the program's steps: version set and forms copied
        /// </summary>
        internal static CALLAZA_TestAddOn CALLAZA_m_StartWithForms(string callaza_a_sProf)
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English, "A", callaza_a_sProf);
            callaza_l_ao.CALLAZA_p_AddOnVersion = "1.0.0";
            callaza_l_ao.CALLAZA_m_HandleUserForms(true);
            return callaza_l_ao;
        }

        /// <summary>
        /// Runs the test with a new temporary folder and deletes it afterwards
        /// </summary>
        internal static void CALLAZA_m_InFolder(Action<string> callaza_a_Test)
        {
            // The "N" format gives 32 hex digits without hyphens, so each run gets its own folder
            // name.
            string callaza_l_sPath = Path.Combine(Path.GetTempPath(), "callaza_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(callaza_l_sPath);
            try { callaza_a_Test(callaza_l_sPath); }
            finally { Directory.Delete(callaza_l_sPath, true); }
        }

        /// <summary>
        /// The host's database gets the add-on's settings table with one text field
        /// </summary>
        private static void CALLAZA_m_AddSettingsTable(string callaza_a_sTable, string callaza_a_sField)
        {
            // A separate DI company connected to the host's database, used only to create the
            // table and field.
            SAPbobsCOM.Company callaza_l_co = new SAPbobsCOM.Company { CompanyDB = "SBO_EXAMPLE" };
            callaza_l_co.Connect();
            SAPbobsCOM.UserTablesMD callaza_l_tab = (SAPbobsCOM.UserTablesMD)callaza_l_co.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
            callaza_l_tab.TableName = callaza_a_sTable;
            // Add returns 0 on success, so a failed table or field creation stops the test here.
            Assert.Equal(0, callaza_l_tab.Add());
            SAPbobsCOM.UserFieldsMD callaza_l_fld = (SAPbobsCOM.UserFieldsMD)callaza_l_co.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
            callaza_l_fld.TableName = callaza_a_sTable;
            callaza_l_fld.Name = callaza_a_sField;
            callaza_l_fld.Type = SAPbobsCOM.BoFieldTypes.db_Memo;
            Assert.Equal(0, callaza_l_fld.Add());
        }
        #endregion

        [Fact]
        public void CALLAZA_Start_ModeBInCzechUsesTheClientsCompanyReadsFoldersAndSubscribes()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_Czech_Cz, "B", null);
            SAPbobsCOM.Company callaza_l_co = callaza_l_ao.CALLAZA_p_SboCompany;
            string callaza_l_sStart = callaza_l_ao.CALLAZA_p_AddOnStartUpPath;

            // Mode B uses the client's own DI company object rather than connecting a second one.
            Assert.Same(callaza_l_ao.CALLAZA_p_SboApplication.Company.GetDICompany(), callaza_l_co);
            Assert.Equal("CZ", CALLAZA_Lang.CALLAZA_p_MessagesLng);
            Assert.Equal("Položka %par1% byla stisknuta.", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("CALLAZA_EXAMPLE", "MSG01"));
            callaza_l_ao.CALLAZA_p_AddOnVersion = "1.0.0";
            callaza_l_ao.CALLAZA_m_HandleUserForms(true);
            // Without a user profile the folders stay under the start-up path; forms and Rpt get
            // the language folder "CZ", Reports does not.
            Assert.Equal(callaza_l_sStart + "Forms\\CZ\\", callaza_l_ao.CALLAZA_p_FormsDirectoryPath);
            Assert.Equal(callaza_l_sStart + "Reports\\", callaza_l_ao.CALLAZA_p_ReportsDirectoryPath);
            Assert.Equal(callaza_l_sStart + "Rpt\\CZ\\", callaza_l_ao.CALLAZA_p_RptDirectoryPath);
            // Company identifier and decimal separator are read from the host company during
            // start-up.
            Assert.Equal("12345678", callaza_l_ao.CALLAZA_p_CompanyICO);
            Assert.Equal(",", callaza_l_ao.CALLAZA_p_DecimalSeparator);
            // The start subscribed to all five kinds of client event.
            Assert.True(callaza_l_ao.CALLAZA_p_RegisteredAppEvent && callaza_l_ao.CALLAZA_p_RegisteredMenuEvent && callaza_l_ao.CALLAZA_p_RegisteredItemEvent
                && callaza_l_ao.CALLAZA_p_RegisteredFormDataEvent && callaza_l_ao.CALLAZA_p_RegisteredRightClickEvent);

            callaza_l_ao.CALLAZA_m_CompanyDisconnect();
            // Disconnecting closes the company and clears the add-on's reference to it.
            Assert.False(callaza_l_co.Connected);
            Assert.Null(callaza_l_ao.CALLAZA_p_SboCompany);
        }

        [Fact]
        public void CALLAZA_Start_ModeAConnectsItsOwnCompanyAndMapsOtherLanguages()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English_Gb, "A", null);
            // Mode A connects its own company object to the same database the client uses.
            Assert.NotSame(callaza_l_ao.CALLAZA_p_SboApplication.Company.GetDICompany(), callaza_l_ao.CALLAZA_p_SboCompany);
            Assert.True(callaza_l_ao.CALLAZA_p_SboCompany.Connected);
            Assert.Equal("SBO_EXAMPLE", callaza_l_ao.CALLAZA_p_SboCompany.CompanyDB);
            Assert.Equal("EN", CALLAZA_Lang.CALLAZA_p_MessagesLng);

            // A language the add-on has no messages for gives Slovak, and the Slovak forms
            callaza_l_ao = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_German, "A", null);
            Assert.Equal("SK", CALLAZA_Lang.CALLAZA_p_MessagesLng);
            callaza_l_ao.CALLAZA_p_AddOnVersion = "1.0.0";
            callaza_l_ao.CALLAZA_m_HandleUserForms(true);
            Assert.EndsWith("Forms\\SK\\", callaza_l_ao.CALLAZA_p_FormsDirectoryPath);
        }

        [Fact]
        public void CALLAZA_UserFolders_CopyFormsPerUserAndVersionAndPlaceReports()
        {
            CALLAZA_m_InFolder(callaza_l_sProf =>
            {
                CALLAZA_TestAddOn callaza_l_ao = CALLAZA_m_StartWithForms(callaza_l_sProf);
                // The per-user root is the profile folder, then CALLAZA, then CALLAZA_EXAMPLE.
                string callaza_l_sUser = callaza_l_sProf + "\\CALLAZA\\CALLAZA_EXAMPLE\\";
                string callaza_l_sForms = callaza_l_ao.CALLAZA_p_FormsDirectoryPath;
                Assert.Equal(callaza_l_sUser + "Reports\\", callaza_l_ao.CALLAZA_p_ReportsDirectoryPath);
                Assert.True(Directory.Exists(callaza_l_ao.CALLAZA_p_ReportsDirectoryPath));
                // The form copy sits under the version folder and the language: version 1.0.0 in
                // English gives 1_0_0\Forms\EN.
                Assert.Equal(callaza_l_sUser + "1_0_0\\Forms\\EN\\", callaza_l_sForms);
                Assert.True(File.Exists(callaza_l_sForms + "CALLAZA_LOAD.srf"));

                // The user's copy keeps what was written into it; a missing file is copied again
                File.WriteAllText(callaza_l_sForms + "CALLAZA_EXAMPLE.srf", "kept");
                File.Delete(callaza_l_sForms + "CALLAZA_EXAMPLE_ds.xml");
                // false keeps existing files and copies back only missing ones: the edited .srf
                // stays, the deleted _ds.xml returns.
                callaza_l_ao.CALLAZA_m_HandleUserForms(false);
                Assert.Equal("kept", File.ReadAllText(callaza_l_sForms + "CALLAZA_EXAMPLE.srf"));
                Assert.True(File.Exists(callaza_l_sForms + "CALLAZA_EXAMPLE_ds.xml"));
                // Outside RELEASE mode the start rebuilds the copy
                callaza_l_ao.CALLAZA_p_ApplicationMode = "DEBUG";
                // With mode DEBUG the start-up call overwrites the copy, so the edited text is
                // gone.
                callaza_l_ao.CALLAZA_m_HandleUserForms(true);
                Assert.NotEqual("kept", File.ReadAllText(callaza_l_sForms + "CALLAZA_EXAMPLE.srf"));

                // Copies of other versions go; the reports folder and the current version stay
                Directory.CreateDirectory(callaza_l_sUser + "0_9_0\\Forms");
                // Removes form copies of versions other than the current one.
                callaza_l_ao.CALLAZA_m_DeleteUserForms();
                Assert.False(Directory.Exists(callaza_l_sUser + "0_9_0"));
                Assert.True(Directory.Exists(callaza_l_sUser + "1_0_0") && Directory.Exists(callaza_l_sUser + "Reports"));

                // The U_CALLAZA_OUT setting takes the place of the user's report folder
                CALLAZA_m_AddSettingsTable(callaza_l_ao.CALLAZA_p_TableNAS, "CALLAZA_OUT");
                callaza_l_ao.CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(callaza_l_sProf + "\\out", "U_CALLAZA_OUT");
                // The report folder is taken from the U_CALLAZA_OUT setting with a backslash added
                // at the end.
                callaza_l_ao.CALLAZA_m_HandleUserReports();
                Assert.Equal(callaza_l_sProf + "\\out\\", callaza_l_ao.CALLAZA_p_ReportsDirectoryPath);
            });
        }

        [Fact]
        public void CALLAZA_Start_ReadsTheStoredLicenceRecordInsteadOfTheAboutForm()
        {
            SAPbouiCOM.Application callaza_l_app = CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_English);
            // The add-on reads the licence record from CALLAZA_EXNAS, so the table and its
            // CALLAZA_LIC field must exist before the record is stored.
            CALLAZA_m_AddSettingsTable("CALLAZA_EXNAS", "CALLAZA_LIC");
            // A first start stores the licence key in the database.
            CALLAZA_m_StartOnClient("A", null).CALLAZA_m_RegistryLicenceKeyDB();

            // The client now shows another number; the next start reads the stored one
            callaza_l_app.InstallationNumber = "0020000999";
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_m_StartOnClient("A", null);
            // The second start gives the stored installation number, not the one the client now
            // shows.
            Assert.Equal("0020000001", callaza_l_ao.CALLAZA_p_SBOInstallationNumber);
            Assert.Equal("K0000000001", callaza_l_ao.CALLAZA_p_SBOHardwareKeyNumber);
        }

        [Fact]
        public void CALLAZA_CreateMenu_LoadsTheMainMenuWhoseEntryOpensTheForm()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_m_StartWithForms(null);
            SAPbouiCOM.Application callaza_l_app = callaza_l_ao.CALLAZA_p_SboApplication;
            // The name is the key under which the menu goes into CALLAZA_p_MenuCollection.
            callaza_l_ao.CALLAZA_m_CreateMenu("CALLAZA_SAPMENU");

            Assert.IsType<CALLAZA_ExampleMenu>(callaza_l_ao.CALLAZA_p_Menu);
            Assert.Same(callaza_l_ao.CALLAZA_p_Menu, callaza_l_ao.CALLAZA_p_MenuCollection["CALLAZA_SAPMENU"]);
            // The add-on's entries hang under client menu "43520": the submenu CALLAZA_EXAMPLE_MNU
            // and inside it the entry CALLAZA_EXAMPLE_OPEN.
            Assert.Equal("Example form", callaza_l_app.Menus.Item("43520").SubMenus.Item("CALLAZA_EXAMPLE_MNU").SubMenus.Item("CALLAZA_EXAMPLE_OPEN").String);

            // Clicking the entry opens the form through the add-on, which adds it to its
            // collection with the unique ID CALLAZA_EXAMPLE1.
            callaza_l_app.ActivateMenuItem("CALLAZA_EXAMPLE_OPEN");
            Assert.Single(callaza_l_ao.CALLAZA_p_FormsCollection);
            Assert.Equal("CALLAZA_EXAMPLE1", callaza_l_app.Forms.ActiveForm.UniqueID);
        }

        [Fact]
        public void CALLAZA_Menus_ExtendedMenuDeleteAndRefreshChangeTheClientsEntries()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_m_StartWithForms(null);
            SAPbouiCOM.Menus callaza_l_mnus = callaza_l_ao.CALLAZA_p_SboApplication.Menus;
            callaza_l_ao.CALLAZA_m_CreateMenu("CALLAZA_SAPMENU");

            callaza_l_ao.CALLAZA_m_LoadCallazaExtendedMenu();
            Assert.True(callaza_l_mnus.Exists("CALLAZA_EXAMPLE_EXT"));
            // Unloading removes only the extended entry; the main menu's entries stay.
            callaza_l_ao.CALLAZA_m_UnLoadCallazaExtendedMenu();
            Assert.False(callaza_l_mnus.Exists("CALLAZA_EXAMPLE_EXT"));
            Assert.True(callaza_l_mnus.Exists("CALLAZA_EXAMPLE_OPEN"));

            CALLAZA.Base.Menu.CALLAZA_Menu callaza_l_mnu = callaza_l_ao.CALLAZA_p_Menu;
            // Refresh builds a new menu object and stores it again under the same key.
            callaza_l_ao.CALLAZA_m_RefreshMenu();
            Assert.NotSame(callaza_l_mnu, callaza_l_ao.CALLAZA_p_Menu);
            Assert.Same(callaza_l_ao.CALLAZA_p_Menu, callaza_l_ao.CALLAZA_p_MenuCollection["CALLAZA_SAPMENU"]);
            Assert.True(callaza_l_mnus.Exists("CALLAZA_EXAMPLE_OPEN"));

            // Removes the client's entries and clears the menu property and the collection.
            callaza_l_ao.CALLAZA_m_DeleteMenu();
            Assert.False(callaza_l_mnus.Exists("CALLAZA_EXAMPLE_MNU") || callaza_l_mnus.Exists("CALLAZA_EXAMPLE_OPEN"));
            Assert.Null(callaza_l_ao.CALLAZA_p_Menu);
            Assert.Empty(callaza_l_ao.CALLAZA_p_MenuCollection);
            // Without the main menu the click is the client's own
            callaza_l_ao.CALLAZA_p_SboApplication.ActivateMenuItem("CALLAZA_EXAMPLE_OPEN");
            Assert.Empty(callaza_l_ao.CALLAZA_p_FormsCollection);
        }

        [Fact]
        public void CALLAZA_Example_OpensPressesAndClosesItsFormAsTheClientsUser()
        {
            TextWriter callaza_l_twOut = Console.Out;
            StringWriter callaza_l_swOut = new StringWriter();
            // The program writes its report to the console; the output is captured here and
            // restored in finally.
            Console.SetOut(callaza_l_swOut);
            // Main returns 0 when the "conn" run opened, pressed and closed its form without
            // error.
            try { Assert.Equal(0, CALLAZA_ExampleProgram.Main(new[] { "conn" })); }
            finally { Console.SetOut(callaza_l_twOut); }

            string callaza_l_sOut = callaza_l_swOut.ToString();
            Assert.Contains("Menu:            Example form", callaza_l_sOut);
            Assert.Contains("Form opened:     CALLAZA_EXAMPLE2 'CALLAZA Example' visible=True", callaza_l_sOut);
            Assert.Contains("Status bar:      Item 1 was pressed.", callaza_l_sOut);
            // After closing, only the client's main menu form stays open and the add-on holds no
            // forms.
            Assert.Contains("Form closed:     1 client form(s) open (Main Menu), 0 add-on form(s)", callaza_l_sOut);
        }
    }
}
