/*
 * Tests for the add-on's message texts, status bar, client message box, message log, machine name
 * and value parsing, each run against a freshly set-up host client. Most tests start the example
 * add-on through CALLAZA_m_Start, which also points its log at a new empty temporary file, and end
 * with CALLAZA_m_CompanyDisconnect. Results are read back from the client's LastMessageBoxText and
 * StatusBar.LastText and from the log file's lines. CALLAZA_Lang is used through static calls, so
 * its lookups depend on whichever add-on and client language were set up last.
 */
using System;
using System.IO;
using CALLAZA.Base;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// Messages of the add-on and the library, the status bar, the client's message box, the message log and value parsing
    /// </summary>
    public class CALLAZA_MessagesTests
    {
        #region Helpers
        /// <summary>
        /// The example add-on with add-on code BX, reading its messages from Data\Messages (an invalid file)
        /// </summary>
        private class CALLAZA_BadMessagesAddOn : CALLAZA.Base.AddOn.CALLAZA_AddOn
        {
            /// <summary>
            /// Passes the test output folder, with trailing separators trimmed, as the start-up
            /// path so folder names can be appended to it; "Data\\Messages" is the messages folder
            /// whose file test 101 expects, and "BX" is the add-on code used by the keyed lookup at
            /// 104.
            /// </summary>
            public CALLAZA_BadMessagesAddOn()
                : base("CALLAZA_EXAMPLE", "EX", "A", AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/'),
                      "Forms", "Menu", "CodeList", "Help", "Data\\Messages", "Reports", "Rpt", "Schema", "Sql", "Images", "Templates", "", "BX", 1)
            {
            }
        }

        /// <summary>
        /// Starts the example add-on on a client in the given language, logging into a new temporary file
        /// </summary>
        private static CALLAZA_ExampleAddOn CALLAZA_m_Start(SAPbouiCOM.BoLanguages callaza_a_sboLanguage, out SAPbouiCOM.Application callaza_a_sboApplication)
        {
            // The host must exist before the add-on is constructed, because the constructor starts
            // up against this client.
            callaza_a_sboApplication = CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(callaza_a_sboLanguage);
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = new CALLAZA_ExampleAddOn("A");
            // Path.GetTempFileName creates an empty file, so a test's log assertions see only
            // lines written after this point; the test at 155 relies on the file starting empty.
            callaza_l_clsAddOn.CALLAZA_p_LogMsgFile = Path.GetTempFileName();
            return callaza_l_clsAddOn;
        }

        /// <summary>
        /// The form, menu and business messages (keyed and plain) and one base message in the current language
        /// </summary>
        private static string CALLAZA_m_Messages()
        {
            // Joins seven lookups with "|" so one assertion checks them all: form, menu and
            // business texts, each once with add-on code "EX" and once without, then one base
            // message. The expected strings show that placeholders such as %par1% come back
            // unreplaced.
            return CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("EX", "CALLAZA_EXAMPLE", "MSG01") + "|" + CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("CALLAZA_EXAMPLE", "MSG01") + "|"
                + CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu("EX", "CALLAZA_EXAMPLE_MNU", "MNU01") + "|" + CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu("CALLAZA_EXAMPLE_MNU", "MNU01") + "|"
                + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness("EX", "CALLAZA_EXAMPLE", "BUS01") + "|" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness("CALLAZA_EXAMPLE", "BUS01") + "|"
                + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_CreateForm_01");
        }

        private static string[] CALLAZA_m_LogLines(CALLAZA_ExampleAddOn callaza_a_clsAddOn)
        {
            // Reads the file named by CALLAZA_p_LogMsgFile as it stands after the writes so far.
            return File.ReadAllLines(callaza_a_clsAddOn.CALLAZA_p_LogMsgFile);
        }
        #endregion

        #region CALLAZA_Lang
        /// <summary>
        /// Texts follow the client's current language, switched with ChangeLanguage, without
        /// starting the add-on again.
        /// </summary>
        [Fact]
        public void CALLAZA_Lang_ReadsAddOnAndBaseMessagesInTheClientsLanguage()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_Slovak_Sk, out callaza_l_sboApplication);
            string callaza_l_sBox = callaza_l_sboApplication.LastMessageBoxText;
            Assert.Equal("Položka %par1% bola stlačená.|Položka %par1% bola stlačená.|Príklad|Príklad|Hodnota %par1% nie je platná.|Hodnota %par1% nie je platná.|Nedá sa vytvoriť neznámy formulár", CALLAZA_m_Messages());
            callaza_l_sboApplication.ChangeLanguage(SAPbouiCOM.BoLanguages.ln_Czech_Cz);
            // After ChangeLanguage to Czech the same seven lookups give Czech texts.
            Assert.Equal("Položka %par1% byla stisknuta.|Položka %par1% byla stisknuta.|Příklad|Příklad|Hodnota %par1% není platná.|Hodnota %par1% není platná.|Nelze vytvořit neznámý formulář", CALLAZA_m_Messages());
            callaza_l_sboApplication.ChangeLanguage(SAPbouiCOM.BoLanguages.ln_English_Gb);
            // ln_English_Gb gives the English texts.
            Assert.Equal("Item %par1% was pressed.|Item %par1% was pressed.|Example|Example|Value %par1% is not valid.|Value %par1% is not valid.|Cannot create unknown form", CALLAZA_m_Messages());
            // Assert.Same compares references, so the box text is still the very string seen after
            // start-up: finding messages never replaced it.
            Assert.Same(callaza_l_sBox, callaza_l_sboApplication.LastMessageBoxText);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        /// <summary>
        /// Covers three failure paths: a missing text, an add-on code with no loaded file, and a
        /// quote in the identifier.
        /// </summary>
        [Fact]
        public void CALLAZA_Lang_MissingMessageUnknownAddOnCodeAndBrokenLookup()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English, out callaza_l_sboApplication);
            // A missing text gives an empty string and the client's box names what was looked up
            Assert.Equal("", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("EX", "CALLAZA_EXAMPLE", "MSG99"));
            // The box names the kind of lookup, the form, the message id and the language code;
            // the English client gives "EN".
            Assert.Equal("Message: form/msg/lng: CALLAZA_EXAMPLE/MSG99/EN not found !", callaza_l_sboApplication.LastMessageBoxText);
            Assert.Equal("", CALLAZA_Lang.CALLAZA_m_GetErrMsgMenu("CALLAZA_NOMENU", "MNU01"));
            Assert.Equal("Message: menu/msg/lng: CALLAZA_NOMENU/MNU01/EN not found !", callaza_l_sboApplication.LastMessageBoxText);
            Assert.Equal("", CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_None_01"));
            Assert.Equal("Message: business/msg/lng: CALLAZA_AddOn/CALLAZA_m_None_01/EN not found !", callaza_l_sboApplication.LastMessageBoxText);
            // An add-on code without a loaded file gives the identifier back, without a box
            Assert.Equal("BUS01", CALLAZA_Lang.CALLAZA_m_GetErrMsgBusiness("ZZ", "CALLAZA_EXAMPLE", "BUS01"));
            Assert.Contains("CALLAZA_m_None_01", callaza_l_sboApplication.LastMessageBoxText);
            // A quote breaks the lookup's filter: an empty string and the format box
            Assert.Equal("", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("CALLAZA_EXAMPLE", "MSG'01"));
            // The quote in "MSG'01" makes the lookup fail as a whole, reported as a format problem
            // rather than as a missing message.
            Assert.Equal("Messages file format invalid", callaza_l_sboApplication.LastMessageBoxText);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_Lang_InvalidMessagesFileIsReportedAndLeavesIdentifiers()
        {
            // Uses the host directly rather than CALLAZA_m_Start, so no log file is set for this
            // add-on.
            SAPbouiCOM.Application callaza_l_sboApplication = CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_English);
            CALLAZA_BadMessagesAddOn callaza_l_clsAddOn = new CALLAZA_BadMessagesAddOn();
            // The start-up shows more boxes after this one: read the file again, now in the add-on's language
            CALLAZA_Lang.CALLAZA_m_Initialize(callaza_l_clsAddOn);
            Assert.Equal("Invalid file " + callaza_l_clsAddOn.CALLAZA_p_MessagesFileXML + " !", callaza_l_sboApplication.LastMessageBoxText);
            // The file path is the start-up path, the "Data\\Messages" folder from the constructor
            // and the file name CALLAZA_Messages.xml.
            Assert.EndsWith("Data\\Messages\\CALLAZA_Messages.xml", callaza_l_clsAddOn.CALLAZA_p_MessagesFileXML);
            // Nothing loaded: the plain, keyed and base lookups all give the identifier back
            Assert.Equal("MSG01", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("CALLAZA_EXAMPLE", "MSG01"));
            // With code "BX" the keyed lookup also finds nothing loaded and gives the identifier
            // back.
            Assert.Equal("MSG01", CALLAZA_Lang.CALLAZA_m_GetErrMsgForm("BX", "CALLAZA_EXAMPLE", "MSG01"));
            Assert.Equal("CALLAZA_m_CreateForm_01", CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_CreateForm_01"));
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }
        #endregion

        #region Status bar, message box, log
        /// <summary>
        /// Message parts collect in CALLAZA_p_Message until a status bar call shows them and clears
        /// the property.
        /// </summary>
        [Fact]
        public void CALLAZA_m_SetStatusBarMessage_ShowsTheCollectedTextAndLogsIt()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English, out callaza_l_sboApplication);
            callaza_l_clsAddOn.CALLAZA_p_Message = "Saved ";
            callaza_l_clsAddOn.CALLAZA_p_Message = "3 rows.";
            callaza_l_clsAddOn.CALLAZA_m_SetStatusBarMessage(SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Success);
            Assert.Equal("Saved 3 rows.", callaza_l_sboApplication.StatusBar.LastText);
            Assert.Null(callaza_l_clsAddOn.CALLAZA_p_Message);
            callaza_l_clsAddOn.CALLAZA_p_LogMsg = true;
            callaza_l_clsAddOn.CALLAZA_p_Message = "Done.";
            // The overload with a source name writes, while logging is on, a line with the source,
            // the text and the message time and type in brackets.
            callaza_l_clsAddOn.CALLAZA_m_SetStatusBarMessage("CALLAZA_EXAMPLE", SAPbouiCOM.BoMessageTime.bmt_Long, SAPbouiCOM.BoStatusBarMessageType.smt_Warning);
            Assert.Equal("Done.", callaza_l_sboApplication.StatusBar.LastText);
            Assert.Null(callaza_l_clsAddOn.CALLAZA_p_Message);
            // Assert.Single also proves the first call, made with logging off, wrote nothing.
            Assert.EndsWith(" . CALLAZA_EXAMPLE:Done.(bmt_Long smt_Warning)", Assert.Single(CALLAZA_m_LogLines(callaza_l_clsAddOn)));
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        /// <summary>
        /// The client returns the button set in MessageBoxAnswer, and the method hands that number
        /// back.
        /// </summary>
        [Fact]
        public void CALLAZA_m_MessageBox_LogsTheChosenButtonOnlyWhenThereAreSeveral()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English, out callaza_l_sboApplication);
            callaza_l_clsAddOn.CALLAZA_p_LogMsg = true;
            callaza_l_sboApplication.MessageBoxAnswer = 3;
            // Three buttons with answer 3: the returned number is 3 and the log records the
            // caption "Cancel".
            Assert.Equal(3, callaza_l_clsAddOn.CALLAZA_m_MessageBox("CALLAZA_EXAMPLE", "Save changes?", 1, "Yes", "No", "Cancel"));
            Assert.Equal("Save changes?", callaza_l_sboApplication.LastMessageBoxText);
            callaza_l_sboApplication.MessageBoxAnswer = 1;
            Assert.Equal(1, callaza_l_clsAddOn.CALLAZA_m_MessageBox("CALLAZA_EXAMPLE", "Saved.", 1, "OK", "", ""));
            string[] callaza_l_sLines = CALLAZA_m_LogLines(callaza_l_clsAddOn);
            // One line per box; lines are written only because CALLAZA_p_LogMsg was set at 135.
            Assert.Equal(2, callaza_l_sLines.Length);
            Assert.EndsWith(" ? CALLAZA_EXAMPLE:Save changes? (Cancel)", callaza_l_sLines[0]);
            Assert.EndsWith("    CALLAZA_EXAMPLE:Saved.", callaza_l_sLines[1]);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_m_LogMsgWrite_WritesFormattedLinesAndWaitsForALockedFile()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English, out callaza_l_sboApplication);
            string callaza_l_sBox = callaza_l_sboApplication.LastMessageBoxText;
            callaza_l_clsAddOn.CALLAZA_m_LogMsgWrite("E", "SRC", "not written while logging is off");
            Assert.Empty(CALLAZA_m_LogLines(callaza_l_clsAddOn));
            callaza_l_clsAddOn.CALLAZA_p_LogMsg = true;
            foreach (string callaza_l_sType in new string[] { "S", "A", "E", "B", "X" })
                callaza_l_clsAddOn.CALLAZA_m_LogMsgWrite(callaza_l_sType, "SRC", "text " + callaza_l_sType);
            string[] callaza_l_sLines = CALLAZA_m_LogLines(callaza_l_clsAddOn);
            // Time, machine (20), user (8), database (20), type mark, source:message
            string callaza_l_sHead = " " + callaza_l_clsAddOn.CALLAZA_m_GetMachine().PadRight(20) + " manager  " + "SBO_EXAMPLE".PadRight(20) + " ";
            Assert.Matches("^[0-2][0-9]:[0-5][0-9]:[0-5][0-9]" + System.Text.RegularExpressions.Regex.Escape(callaza_l_sHead) + "= SRC:text S$", callaza_l_sLines[0]);
            Assert.Equal(new string[] { "? SRC:text A", "! SRC:text E", ". SRC:text B", "  SRC:text X" },
                Array.ConvertAll(new string[] { callaza_l_sLines[1], callaza_l_sLines[2], callaza_l_sLines[3], callaza_l_sLines[4] }, l => l.Substring(8 + callaza_l_sHead.Length)));
            // Another writer holds the file for 0.8 s: the line is written once it lets go
            System.DateTime callaza_l_dtStart = System.DateTime.Now;
            // FileShare.None keeps the log writer from opening the file until this stream is
            // closed.
            FileStream callaza_l_fsLock = new FileStream(callaza_l_clsAddOn.CALLAZA_p_LogMsgFile, FileMode.Append, FileAccess.Write, FileShare.None);
            // A second thread releases the lock after 800 ms while the write below is still
            // waiting.
            new System.Threading.Thread(() => { System.Threading.Thread.Sleep(800); callaza_l_fsLock.Close(); }).Start();
            callaza_l_clsAddOn.CALLAZA_m_LogMsgWrite("S", "SRC", "after the lock");
            // The write returned no earlier than the lock was released, so it waited instead of
            // failing.
            Assert.True((System.DateTime.Now - callaza_l_dtStart).TotalMilliseconds >= 800);
            Assert.EndsWith("= SRC:after the lock", CALLAZA_m_LogLines(callaza_l_clsAddOn)[5]);
            // Waiting for the lock showed no box.
            Assert.Same(callaza_l_sBox, callaza_l_sboApplication.LastMessageBoxText);
            // A log file that cannot be opened: one box tells of it and the call returns
            callaza_l_clsAddOn.CALLAZA_p_LogMsgFile = "";
            callaza_l_clsAddOn.CALLAZA_m_LogMsgWrite("S", "SRC", "lost");
            // The box starts with the base message for CALLAZA_m_LogMsgWrite_01 and a line break,
            // and further text follows.
            Assert.StartsWith(CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness("CALLAZA_AddOn", "CALLAZA_m_LogMsgWrite_01") + "\r\n", callaza_l_sboApplication.LastMessageBoxText);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_m_CompanyGetLastErrorMessage_DescribesTheLastDIFailure()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English, out callaza_l_sboApplication);
            // Asking for a user table that does not exist makes the DI call throw, which records
            // the company's last error.
            Assert.ThrowsAny<Exception>(() => callaza_l_clsAddOn.CALLAZA_p_SboCompany.UserTables.Item("CALLAZA_NONE"));
            // Formats the recorded error code and description into one line.
            Assert.Equal("ErrorCode: -1; Description: Invalid user table name or index 'CALLAZA_NONE'", callaza_l_clsAddOn.CALLAZA_m_CompanyGetLastErrorMessage());
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_m_GetMachine_AddsTheTerminalClientName()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_English, out callaza_l_sboApplication);
            // The expected machine name is in upper case.
            string callaza_l_sServer = Environment.MachineName.ToUpper();
            // Kept so the finally block can put the variable back for other tests.
            string callaza_l_sClientName = Environment.GetEnvironmentVariable("CLIENTNAME");
            try
            {
                // Setting the variable to null removes it: without a client name only the machine
                // name is returned.
                Environment.SetEnvironmentVariable("CLIENTNAME", null);
                Assert.Equal(callaza_l_sServer, callaza_l_clsAddOn.CALLAZA_m_GetMachine());
                // A client name equal to the machine name apart from case adds nothing.
                Environment.SetEnvironmentVariable("CLIENTNAME", Environment.MachineName.ToLower());
                Assert.Equal(callaza_l_sServer, callaza_l_clsAddOn.CALLAZA_m_GetMachine());
                Environment.SetEnvironmentVariable("CLIENTNAME", "pc01");
                // A different client name is upper-cased and appended after "/": "pc01" gives
                // "<MACHINE>/PC01".
                Assert.Equal(callaza_l_sServer + "/PC01", callaza_l_clsAddOn.CALLAZA_m_GetMachine());
            }
            finally
            {
                // Runs even when an assertion fails, so the process environment is left as it was
                // found.
                Environment.SetEnvironmentVariable("CLIENTNAME", callaza_l_sClientName);
            }
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }
        #endregion

        #region Parsing
        [Fact]
        public void CALLAZA_m_ParseValue_ParsesUnderEnUsAndGivesDefaultsForEmptyText()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_Slovak_Sk, out callaza_l_sboApplication);
            // The client's thread may run in any culture; the parse switches it to en-US
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("sk-SK");
            Assert.Equal(1234.5m, callaza_l_clsAddOn.CALLAZA_m_ParseDecimal("1,234.5"));
            // The thread is left in en-US after the call; the parse does not restore sk-SK.
            Assert.Equal("en-US", System.Threading.Thread.CurrentThread.CurrentCulture.Name);
            Assert.Equal(0.25, callaza_l_clsAddOn.CALLAZA_m_ParseDouble("0.25"));
            Assert.Equal(2.5f, callaza_l_clsAddOn.CALLAZA_m_ParseFloat("2.5"));
            Assert.Equal(-42, callaza_l_clsAddOn.CALLAZA_m_ParseInt("-42"));
            // en-US order: month first, then a 12-hour time with AM or PM; "1:05 PM" is 13:05.
            Assert.Equal(new System.DateTime(2024, 1, 31, 13, 5, 0), callaza_l_clsAddOn.CALLAZA_m_ParseDateTime("1/31/2024 1:05 PM"));
            Assert.Equal(0.00m, callaza_l_clsAddOn.CALLAZA_m_ParseDecimal(""));
            Assert.Equal(0.0, callaza_l_clsAddOn.CALLAZA_m_ParseDouble(""));
            Assert.Equal(0.0f, callaza_l_clsAddOn.CALLAZA_m_ParseFloat(""));
            Assert.Equal(0, callaza_l_clsAddOn.CALLAZA_m_ParseInt(""));
            // For DateTime empty text gives null instead of a zero value; this goes through the
            // general CALLAZA_m_ParseValue with the Parse enum.
            Assert.Null(callaza_l_clsAddOn.CALLAZA_m_ParseValue("", CALLAZA.Base.AddOn.CALLAZA_AddOn.callaza_enum_Parse.DateTime));
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_m_ParseValue_ReportsUnparsableTextInTheClientsLanguage()
        {
            SAPbouiCOM.Application callaza_l_sboApplication;
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start(SAPbouiCOM.BoLanguages.ln_Slovak_Sk, out callaza_l_sboApplication);
            // "12a" is not a whole number, so the parse throws.
            Exception callaza_l_excInt = Assert.ThrowsAny<Exception>(() => callaza_l_clsAddOn.CALLAZA_m_ParseInt("12a"));
            // The message uses the Slovak template with the text in quotes and the target type
            // name "Int", following the client's language.
            Assert.StartsWith("Hodnotu '12a' nemožno previesť na typ Int: ", callaza_l_excInt.Message);
            // The parser's own message follows the template
            Assert.True(callaza_l_excInt.Message.Length > "Hodnotu '12a' nemožno previesť na typ Int: ".Length);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }
        #endregion
    }
}
