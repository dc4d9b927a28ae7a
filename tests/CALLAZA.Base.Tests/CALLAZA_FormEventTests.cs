/*
 * Tests how the add-on started by CALLAZA_StartTests.CALLAZA_m_StartWithForms creates, places,
 * registers and closes forms, and how host events are routed to them. CALLAZA_TestForm records one
 * line per event it receives, so a test can compare the exact order in which events arrive. Its
 * toolbar and window-menu handlers answer false, so those commands never reach the client while it
 * is active. The tests raise events through the host's SAPbouiCOM.Application. They then read the
 * results back from the form collection, Left and Top, the status bar, the message box text and
 * the log stream. The placement tests run inside CALLAZA_m_InFolder and pass its profile folder to
 * the start; the others pass null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CALLAZA.Base;
using CALLAZA.Base.AddOn;
using CALLAZA.Base.Form;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// The example form recording the events that reach it; it keeps toolbar and window-menu commands to itself
    /// </summary>
    public class CALLAZA_TestForm : CALLAZA_ExampleForm
    {
        /// <summary>
        /// One entry per event, in arrival order, such as "item et_ITEM_PRESSED False" for an item
        /// event after its action.
        /// </summary>
        public List<string> CALLAZA_p_Events { get; } = new List<string>();

        public CALLAZA_TestForm(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_Parent)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_Parent) { }

        /// <summary>
        /// Records the event and then hands it to the example form, which sets BubbleEvent and
        /// writes the status bar text the press test expects.
        /// </summary>
        public override void CALLAZA_m_HandleFormEvent(ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Events.Add("item " + pVal.EventType + " " + pVal.Before_Action);
            base.CALLAZA_m_HandleFormEvent(ref pVal, out BubbleEvent);
        }

        /// <summary>
        /// Records the event and lets it bubble, without calling the base handler.
        /// </summary>
        public override void CALLAZA_m_HandleFormDataEvent(ref SAPbouiCOM.BusinessObjectInfo pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Events.Add("data " + pVal.EventType);
            BubbleEvent = true;
        }

        public override void CALLAZA_m_HandleRightClickEvent(ref SAPbouiCOM.ContextMenuInfo pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Events.Add("right " + pVal.ItemUID);
            BubbleEvent = true;
        }

        /// <summary>
        /// Answering false keeps the toolbar command from the client while this form is active.
        /// </summary>
        public override void CALLAZA_m_HandleToolBarEvent(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Events.Add("toolbar " + pVal.MenuUID);
            BubbleEvent = false;
        }

        /// <summary>
        /// Records the menu UID with the unique ID of the host form passed in, and stops the
        /// command.
        /// </summary>
        public override void CALLAZA_m_HandleSysMenuEvent(ref SAPbouiCOM.Form sboForm, ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            CALLAZA_p_Events.Add("window " + pVal.MenuUID + " " + sboForm.UniqueID);
            BubbleEvent = false;
        }
    }

    public class CALLAZA_FormEventTests
    {
        /// <summary>
        /// Presses item "1" of the form and returns the host's bubble answer; false means a handler
        /// stopped the event.
        /// </summary>
        private static bool CALLAZA_m_Press(SAPbouiCOM.Form callaza_a_sbo)
        {
            return SAPbouiCOM.Application.Running.RaiseItemEvent(callaza_a_sbo.UniqueID, new SAPbouiCOM.ItemEvent { FormUID = callaza_a_sbo.UniqueID, ItemUID = "1", EventType = SAPbouiCOM.BoEventTypes.et_ITEM_PRESSED });
        }

        /// <summary>
        /// Gives the position as {Left, Top}, the shape the placement asserts compare against.
        /// </summary>
        private static int[] CALLAZA_m_Pos(CALLAZA_Form callaza_a_frm)
        {
            return new[] { callaza_a_frm.CALLAZA_p_SboForm.Left, callaza_a_frm.CALLAZA_p_SboForm.Top };
        }

        [Fact]
        public void CALLAZA_CreateForm_PlacesLoadsRegistersAndShowsTheForm()
        {
            CALLAZA_StartTests.CALLAZA_m_InFolder(callaza_l_sProf =>
            {
                CALLAZA_TestAddOn callaza_l_ao = CALLAZA_StartTests.CALLAZA_m_StartWithForms(callaza_l_sProf);
                // With no parent, the form is placed to the right of the main menu form.
                CALLAZA_Form callaza_l_frm = callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", null);

                // Right of the client's main menu form (0, 0, 280 wide), written hidden into the user's copy first
                Assert.Contains("visible=\"0\" default_button=\"1\" pane=\"0\" color=\"0\" left=\"288\" top=\"16\"",
                    File.ReadAllText(callaza_l_ao.CALLAZA_p_FormsDirectoryPath + "CALLAZA_EXAMPLE.srf"));
                // 288 is 8 pixels beyond the main menu form's right edge at 0 + 280.
                Assert.Equal(new[] { 288, 16 }, CALLAZA_m_Pos(callaza_l_frm));
                // The unique ID is the form name with counter 1 appended.
                Assert.Equal("CALLAZA_EXAMPLE1", callaza_l_frm.CALLAZA_p_SboForm.UniqueID);
                Assert.True(callaza_l_frm.CALLAZA_p_SboForm.Visible);
                Assert.Same(callaza_l_frm, callaza_l_ao.CALLAZA_p_FormsCollection["CALLAZA_EXAMPLE1"]);
                // Only txtNote gets an item wrapper; the matrix column is bound to the user data
                // source udsName.
                Assert.Equal("txtNote", callaza_l_frm.CALLAZA_p_Items.Cast<CALLAZA_Item>().Single().CALLAZA_p_ItemUID);
                Assert.Equal("udsName", callaza_l_frm.CALLAZA_p_Matrixes["mtx"].CALLAZA_p_ColumnsMtx["colName"].CALLAZA_p_SboUserDataSource.UID);
            });
        }

        [Fact]
        public void CALLAZA_CreateForm_PlacesFreeLoadingAndChildForms()
        {
            CALLAZA_StartTests.CALLAZA_m_InFolder(callaza_l_sProf =>
            {
                CALLAZA_TestAddOn callaza_l_ao = CALLAZA_StartTests.CALLAZA_m_StartWithForms(callaza_l_sProf);
                CALLAZA_Form callaza_l_frm = callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", null);
                // The next form goes one step down and right, where no form is yet
                Assert.Equal(new[] { 320, 48 }, CALLAZA_m_Pos(callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", null)));

                // The loading form is centred on the 1024 x 768 desktop and shows its message
                CALLAZA_LOAD callaza_l_load = callaza_l_ao.CALLAZA_m_CreateLoadingForm("Reading data", null);
                // Centred on the desktop at 352, 339.
                Assert.Equal(new[] { 352, 339 }, CALLAZA_m_Pos(callaza_l_load));
                Assert.Equal("Reading data", ((SAPbouiCOM.StaticText)callaza_l_load.CALLAZA_p_SboForm.Items.Item("lblMsg").Specific).Caption);
                Assert.True(callaza_l_load.CALLAZA_p_SboForm.Visible);

                // A child is shifted from its parent and pulled back inside the desktop, 64 pixels from its edge
                callaza_l_frm.CALLAZA_p_SboForm.Left = 900;
                // With the parent at Left 900, the child's Left is 540 = 1024 − 64 − 420, so its
                // right edge, at width 420, stays 64 pixels inside the desktop; Top is 32.
                Assert.Equal(new[] { 1024 - 64 - 420, 32 }, CALLAZA_m_Pos(callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", callaza_l_frm, true)));
                // There are 4 forms: two example forms, the loading form and the child.
                Assert.Equal(4, callaza_l_ao.CALLAZA_p_FormsCollection.Count);
            });
        }

        [Fact]
        public void CALLAZA_CreateForm_UnknownNameShowsTheErrorBoxAndGivesNoForm()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_StartTests.CALLAZA_m_StartWithForms(null);
            CALLAZA_Form callaza_l_frm = null;
            // A failed creation shows an error box; RunClosing closes it and returns its text,
            // which names the form twice.
            string callaza_l_sSeen = CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_frm = callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_NOSUCH", null));

            Assert.Null(callaza_l_frm);
            Assert.Contains("Form {CALLAZA_NOSUCH} Cannot create unknown form {CALLAZA_NOSUCH}", callaza_l_sSeen);
            // The counter stays 0, so a failed creation uses up no number.
            Assert.Equal(0, callaza_l_ao.CALLAZA_p_FormCounter);
            Assert.Empty(callaza_l_ao.CALLAZA_p_FormsCollection);
        }

        [Fact]
        public void CALLAZA_Events_ReachTheRegisteredAndTheActiveAddOnForm()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_StartTests.CALLAZA_m_StartWithForms(null);
            SAPbouiCOM.Application callaza_l_app = callaza_l_ao.CALLAZA_p_SboApplication;
            CALLAZA_TestForm callaza_l_frm = (CALLAZA_TestForm)callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", null);
            string callaza_l_sUID = callaza_l_frm.CALLAZA_p_SboForm.UniqueID;

            // The press bubbles, giving true.
            Assert.True(CALLAZA_m_Press(callaza_l_frm.CALLAZA_p_SboForm));
            Assert.Equal("Item 1 was pressed.", callaza_l_app.StatusBar.LastText);
            callaza_l_app.RaiseFormDataEvent(new SAPbouiCOM.BusinessObjectInfo { FormUID = callaza_l_sUID, EventType = SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD });
            callaza_l_app.RaiseRightClickEvent(new SAPbouiCOM.ContextMenuInfo { FormUID = callaza_l_sUID, ItemUID = "mtx" });
            // Toolbar and window-menu commands go to the active add-on form; its answer stops the client
            callaza_l_app.ActivateMenuItem("1281");
            callaza_l_app.ActivateMenuItem("1299");
            // With a client form active they stay the client's
            callaza_l_app.Forms.GetForm("169", 0).Select();
            // With client form "169" selected, 1288 and 1284 are not recorded.
            callaza_l_app.ActivateMenuItem("1288");
            callaza_l_app.ActivateMenuItem("1284");
            // Closing gives et_FORM_CLOSE before and after its action and then removes the form
            // from the collection.
            callaza_l_frm.CALLAZA_p_SboForm.Close();

            Assert.Equal(new[] { "item et_ITEM_PRESSED False", "data et_FORM_DATA_ADD", "right mtx", "toolbar 1281", "window 1299 CALLAZA_EXAMPLE1",
                "item et_FORM_CLOSE True", "item et_FORM_CLOSE False" }, callaza_l_frm.CALLAZA_p_Events);
            Assert.Empty(callaza_l_ao.CALLAZA_p_FormsCollection);

            // The add-on has no handler of the client's own forms: their events bubble, with no error box
            SAPbouiCOM.Form callaza_l_sboClient = callaza_l_app.Forms.GetForm("169", 0);
            bool callaza_l_bItem = false, callaza_l_bData = false;
            // A null seen text means no box was shown.
            Assert.Null(CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_bItem = CALLAZA_m_Press(callaza_l_sboClient)));
            Assert.Null(CALLAZA_TestDialogs.CALLAZA_m_RunClosing(() => callaza_l_bData = callaza_l_app.RaiseFormDataEvent(
                new SAPbouiCOM.BusinessObjectInfo { FormUID = callaza_l_sboClient.UniqueID, EventType = SAPbouiCOM.BoEventTypes.et_FORM_DATA_ADD })));
            Assert.True(callaza_l_bItem && callaza_l_bData);
        }

        [Fact]
        public void CALLAZA_ModalChild_ConsumesItsParentsEventsUntilClosed()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_StartTests.CALLAZA_m_StartWithForms(null);
            CALLAZA_TestForm callaza_l_parent = (CALLAZA_TestForm)callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", null);
            // The third argument true opens the child bound to its parent.
            CALLAZA_Form callaza_l_child = callaza_l_ao.CALLAZA_m_CreateForm("CALLAZA_EXAMPLE", callaza_l_parent, true);
            SAPbouiCOM.Form callaza_l_sbo = callaza_l_parent.CALLAZA_p_SboForm;

            callaza_l_sbo.Select();
            // A press on the parent is consumed (false) while the child is open, and the child
            // becomes the active form.
            Assert.False(CALLAZA_m_Press(callaza_l_sbo));
            Assert.Same(callaza_l_child.CALLAZA_p_SboForm, callaza_l_ao.CALLAZA_p_SboApplication.Forms.ActiveForm);
            // The parent cannot close while its child is open
            callaza_l_sbo.Close();
            // The close was refused: the parent is still registered, and none of its handlers
            // recorded anything.
            Assert.True(callaza_l_ao.CALLAZA_p_FormsCollection.ContainsKey(callaza_l_sbo.UniqueID));
            Assert.Empty(callaza_l_parent.CALLAZA_p_Events);

            callaza_l_child.CALLAZA_p_SboForm.Close();
            // Once the child is closed, the parent's press bubbles again and is recorded.
            Assert.True(CALLAZA_m_Press(callaza_l_sbo));
            Assert.Equal(new[] { "item et_ITEM_PRESSED False" }, callaza_l_parent.CALLAZA_p_Events);
            // Only the parent is left.
            Assert.Single(callaza_l_ao.CALLAZA_p_FormsCollection);
        }

        [Fact]
        public void CALLAZA_AppEvents_SwitchLanguageAndFoldersAndReachTheVirtualMethods()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_StartTests.CALLAZA_m_StartWithForms(null);
            SAPbouiCOM.Application callaza_l_app = callaza_l_ao.CALLAZA_p_SboApplication;
            string callaza_l_sStart = callaza_l_ao.CALLAZA_p_AddOnStartUpPath;

            // Switching the client to Czech switches the messages to CZ and the forms and report
            // folders to their CZ subfolders under the start path.
            callaza_l_app.ChangeLanguage(SAPbouiCOM.BoLanguages.ln_Czech_Cz);
            Assert.Equal("CZ", CALLAZA_Lang.CALLAZA_p_MessagesLng);
            Assert.Equal(callaza_l_sStart + "Forms\\CZ\\", callaza_l_ao.CALLAZA_p_FormsDirectoryPath);
            Assert.Equal(callaza_l_sStart + "Rpt\\CZ\\", callaza_l_ao.CALLAZA_p_RptDirectoryPath);
            Assert.Equal("Nelze vytvořit neznámý formulář", CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_CreateForm_01"));

            // Each app event reaches its virtual method, which the test add-on records in order.
            callaza_l_app.RaiseAppEvent(SAPbouiCOM.BoAppEventTypes.aet_CompanyChanged);
            callaza_l_app.RaiseAppEvent(SAPbouiCOM.BoAppEventTypes.aet_ServerTerminition);
            callaza_l_app.RaiseAppEvent(SAPbouiCOM.BoAppEventTypes.aet_ShutDown);
            Assert.Equal(new[] { "CompanyChanged", "ServerTerminition", "ShutDown" }, callaza_l_ao.CALLAZA_p_Calls);
        }

        [Fact]
        public void CALLAZA_DebugDF_WritesEachMenuEventToTheLog()
        {
            CALLAZA_TestAddOn callaza_l_ao = CALLAZA_StartTests.CALLAZA_m_StartWithForms(null);
            SAPbouiCOM.Application callaza_l_app = callaza_l_ao.CALLAZA_p_SboApplication;
            // Creates the menu whose CALLAZA_EXAMPLE_OPEN item opens a form, as the single
            // registered form at the end shows.
            callaza_l_ao.CALLAZA_m_CreateMenu("CALLAZA_SAPMENU");
            MemoryStream callaza_l_msLog = new MemoryStream();
            // The log goes to memory as UTF-8 with no BOM, so the decoded text starts with the
            // first log line.
            callaza_l_ao.CALLAZA_p_LogDEBUGDF = new StreamWriter(callaza_l_msLog, new System.Text.UTF8Encoding(false));
            // Set after the writer, so the log is ready before DEBUGDF logging starts.
            callaza_l_ao.CALLAZA_p_ApplicationMode = "DEBUGDF";

            callaza_l_app.ActivateMenuItem("523");
            callaza_l_app.ActivateMenuItem("CALLAZA_EXAMPLE_OPEN");

            string[] callaza_l_sLines = System.Text.Encoding.UTF8.GetString(callaza_l_msLog.ToArray()).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(6, callaza_l_sLines.Length);
            Assert.Contains("\tStart Action    \t....................", callaza_l_sLines[0]);
            // Each event line is a 19-character timestamp of digits, dots, colons and spaces, then
            // padded tab-separated fields for the kind, event type and before-action flag, with
            // the menu UID last.
            Assert.Matches("^[0-9.: ]{19}\tMenu Event      \t<et_MENU_CLICK>     \tTrue \t.*\t523$", callaza_l_sLines[1]);
            Assert.Matches("\tFalse\t.*\tCALLAZA_EXAMPLE_OPEN$", callaza_l_sLines[5]);
            Assert.Equal("MenuUID {CALLAZA_EXAMPLE_OPEN}", callaza_l_app.StatusBar.LastText);
            // The menu event still reaches the add-on's menu
            Assert.Single(callaza_l_ao.CALLAZA_p_FormsCollection);
        }
    }
}
