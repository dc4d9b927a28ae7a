/*
 * Drives the licence jobs of the example add-on: finding the licence key in files or in the
 * settings table, loading the stored licence record or the client's About numbers, verifying
 * stored hashes and records, checking one licence against date, code and company, and parsing an
 * XML licence file. Each test starts its own add-on through CALLAZA_m_Start, which can add memo
 * fields to the settings table named by CALLAZA_p_TableNAS, and disconnects at the end. Records
 * are built as length-prefixed field strings and encrypted with the add-on's global crypting under
 * "A". The tests then read the add-on's licence properties, the settings rows and the client's
 * last message box text.
 */
using System;
using System.Data;
using System.IO;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// The licence jobs of the add-on. Every licence, record and hash here is refused: none passes the check.
    /// </summary>
    public class CALLAZA_LicenceTests
    {
        #region Set-up
        /// <summary>
        /// Set by CALLAZA_m_Start; the tests read LastMessageBoxText, the open forms and the
        /// installation number through it.
        /// </summary>
        private SAPbouiCOM.Application callaza_i_sboApplication;

        /// <summary>Starts the add-on on the stand-in client (English) and creates the settings table with the given fields</summary>
        private CALLAZA_ExampleAddOn CALLAZA_m_Start(params string[] callaza_a_asFields)
        {
            // The host is set up before the add-on is built, and its application object is kept
            // for the message box checks.
            callaza_i_sboApplication = CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_English);
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = new CALLAZA_ExampleAddOn("A");
            // Opens CALLAZA_SAPFORM with no parent before any licence call.
            callaza_l_clsAddOn.CALLAZA_m_CreateForm("CALLAZA_SAPFORM", null);
            // Without fields no settings table is created here; the key-file test relies on this
            // so that the files are read first.
            if (callaza_a_asFields.Length > 0) CALLAZA_m_AddFields(callaza_l_clsAddOn, callaza_a_asFields);
            return callaza_l_clsAddOn;
        }

        /// <summary>Adds fields to the settings table through the DI API, creating the table first if needed</summary>
        private static void CALLAZA_m_AddFields(CALLAZA_ExampleAddOn callaza_a_clsAddOn, params string[] callaza_a_asFields)
        {
            SAPbobsCOM.Company callaza_l_sboCompany = callaza_a_clsAddOn.CALLAZA_p_SboCompany;
            SAPbobsCOM.UserTablesMD callaza_l_sboTable = (SAPbobsCOM.UserTablesMD)callaza_l_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
            // GetByKey on the table name makes the call repeatable: the table is created only the
            // first time, and later calls just add fields.
            if (!callaza_l_sboTable.GetByKey(callaza_a_clsAddOn.CALLAZA_p_TableNAS))
            {
                callaza_l_sboTable.TableName = callaza_a_clsAddOn.CALLAZA_p_TableNAS;
                callaza_l_sboTable.TableDescription = "Settings";
                Assert.Equal(0, callaza_l_sboTable.Add());
            }
            foreach (string callaza_l_sField in callaza_a_asFields)
            {
                SAPbobsCOM.UserFieldsMD callaza_l_sboField = (SAPbobsCOM.UserFieldsMD)callaza_l_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                callaza_l_sboField.TableName = callaza_a_clsAddOn.CALLAZA_p_TableNAS;
                callaza_l_sboField.Name = callaza_l_sField;
                // Every field is a memo field, whatever its name.
                callaza_l_sboField.Type = SAPbobsCOM.BoFieldTypes.db_Memo;
                Assert.Equal(0, callaza_l_sboField.Add());
            }
        }

        /// <summary>The length-prefixed record of the given fields (From, To, installation, system, hardware, add-on code, company ID)</summary>
        private static string CALLAZA_m_Record(params string[] callaza_a_asValues)
        {
            string callaza_l_sRecord = "";
            // Each value gets its length as three digits in front of it, e.g. ("20240101", "EX")
            // gives "00820240101002EX".
            foreach (string callaza_l_sValue in callaza_a_asValues) callaza_l_sRecord += callaza_l_sValue.Length.ToString().PadLeft(3, '0') + callaza_l_sValue;
            return callaza_l_sRecord;
        }

        private static string CALLAZA_m_Encrypt(CALLAZA_ExampleAddOn callaza_a_clsAddOn, string callaza_a_sRecord)
        {
            // Encrypts under "A", the same first argument the tests use to decrypt.
            return callaza_a_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", callaza_a_sRecord);
        }

        private static DataTable CALLAZA_m_SettingsRows()
        {
            // Reads the settings rows directly from the database named SBO_EXAMPLE, so tests can
            // inspect the stored value or clear the rows.
            return SAPbobsCOM.SboDatabase.Find("SBO_EXAMPLE").Data.Tables["@CALLAZA_EXNAS"];
        }
        #endregion

        [Fact]
        public void CALLAZA_LicenceKeyFile_CompanyFileWinsWritingReplacesAndSettingsFieldTakesPriority()
        {
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start();
            // All three candidate key files live in the base directory of the test run.
            string callaza_l_sDir = AppDomain.CurrentDomain.BaseDirectory;
            string callaza_l_sOld = Path.Combine(callaza_l_sDir, "CALLAZA_EXAMPLE.lic");
            string callaza_l_sLsb = Path.Combine(callaza_l_sDir, "CALLAZA_EXAMPLE.lsb");
            string callaza_l_sCompany = Path.Combine(callaza_l_sDir, "CALLAZA_EXAMPLE_12345678.lic");
            bool callaza_l_bLsb, callaza_l_bOld;
            try
            {
                // No settings table yet: the files are read
                File.WriteAllText(callaza_l_sOld, "OLD-KEY\r\nsecond line");
                // Only the existence of this empty file matters here; the key comes from the first
                // line of the .lic file, "OLD-KEY".
                File.WriteAllText(callaza_l_sLsb, "");
                // Both out flags are true while the older files exist.
                Assert.Equal("OLD-KEY", callaza_l_clsAddOn.CALLAZA_m_GetLicenceKeyFile(out callaza_l_bLsb, out callaza_l_bOld));
                Assert.True(callaza_l_bLsb && callaza_l_bOld);
                // With the company file present, its first line wins over the older file, but both
                // flags stay true because the older files still exist.
                File.WriteAllText(callaza_l_sCompany, "COMPANY-KEY\r\n");
                Assert.Equal("COMPANY-KEY", callaza_l_clsAddOn.CALLAZA_m_GetLicenceKeyFile(out callaza_l_bLsb, out callaza_l_bOld));
                Assert.True(callaza_l_bLsb && callaza_l_bOld);

                // Registering writes the key verbatim, with no line break, to the company file and
                // removes the two older files.
                callaza_l_clsAddOn.CALLAZA_m_RegistryLicenceKeyFile("NEW-KEY");
                Assert.Equal("NEW-KEY", File.ReadAllText(callaza_l_sCompany));
                Assert.False(File.Exists(callaza_l_sOld) || File.Exists(callaza_l_sLsb));
                Assert.Equal("NEW-KEY", callaza_l_clsAddOn.CALLAZA_m_GetLicenceKeyFile(out callaza_l_bLsb, out callaza_l_bOld));
                Assert.False(callaza_l_bLsb || callaza_l_bOld);

                // U_CALLAZA_LICF of the settings table wins over every file, and no file is looked at
                File.WriteAllText(callaza_l_sLsb, "");
                CALLAZA_m_AddFields(callaza_l_clsAddOn, "CALLAZA_LICF");
                // The new field is empty, so an empty key comes back even though files hold keys.
                Assert.Equal("", callaza_l_clsAddOn.CALLAZA_m_GetLicenceKeyFile(out callaza_l_bLsb, out callaza_l_bOld));
                // The key is written into the field through the business object.
                callaza_l_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic("NOT-A-VALID-HASH", "U_CALLAZA_LICF");
                Assert.Equal("NOT-A-VALID-HASH", callaza_l_clsAddOn.CALLAZA_m_GetLicenceKeyFile(out callaza_l_bLsb, out callaza_l_bOld));
                Assert.False(callaza_l_bLsb || callaza_l_bOld);
                // None of these steps shows a message box.
                Assert.Equal("", callaza_i_sboApplication.LastMessageBoxText);
            }
            finally
            {
                // File.Delete does not throw for a missing file, so the cleanup runs whichever
                // step failed.
                foreach (string callaza_l_sFile in new string[] { callaza_l_sOld, callaza_l_sLsb, callaza_l_sCompany }) File.Delete(callaza_l_sFile);
                callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
            }
        }

        [Fact]
        public void CALLAZA_GetSboLicence_ReadsTheStoredRecordOrTheAboutForm()
        {
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start("CALLAZA_LIC");
            // Counted so the test can check that opening the About form leaves no form behind.
            int callaza_l_iForms = callaza_i_sboApplication.Forms.Count;
            // Seven fields in the order given in the helper's summary; the encrypted record goes
            // into U_CALLAZA_LIC.
            string callaza_l_sRecord = CALLAZA_m_Record("20240101", "20241231", "INST-1", "SYS-1", "HW-1", "EX", "12345678");
            callaza_l_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(CALLAZA_m_Encrypt(callaza_l_clsAddOn, callaza_l_sRecord), "U_CALLAZA_LIC");

            // true with a stored record: every field comes from the record
            callaza_l_clsAddOn.CALLAZA_m_GetSboLicence(true);
            Assert.Equal(new[] { "20240101", "20241231", "INST-1", "SYS-1", "HW-1", "EX", "12345678" },
                new[] { callaza_l_clsAddOn.CALLAZA_p_DFLicenceFrom, callaza_l_clsAddOn.CALLAZA_p_DFLicenceTo, callaza_l_clsAddOn.CALLAZA_p_SBOInstallationNumber,
                    callaza_l_clsAddOn.CALLAZA_p_SBOSystemNumber, callaza_l_clsAddOn.CALLAZA_p_SBOHardwareKeyNumber, callaza_l_clsAddOn.CALLAZA_p_DFLicenceACOD, callaza_l_clsAddOn.CALLAZA_p_DFLicenceICO });
            // Registering stores the same record again, encrypted anew
            string callaza_l_sStored = (string)CALLAZA_m_SettingsRows().Rows[0]["U_CALLAZA_LIC"];
            // Registering encrypts the loaded record anew: the new value differs from the old one
            // yet decrypts to the same record, and no row is added.
            callaza_l_clsAddOn.CALLAZA_m_RegistryLicenceKeyDB();
            string callaza_l_sStoredNew = (string)CALLAZA_m_SettingsRows().Rows[0]["U_CALLAZA_LIC"];
            Assert.NotEqual(callaza_l_sStored, callaza_l_sStoredNew);
            Assert.Equal(callaza_l_sRecord, callaza_l_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", callaza_l_sStoredNew));
            Assert.Equal(1, CALLAZA_m_SettingsRows().Rows.Count);

            // false: the numbers come from the client's About form, which is closed again; the dates stay
            callaza_l_clsAddOn.CALLAZA_m_GetSboLicence(false);
            // These three numbers come from the client's About form and replace the record's
            // INST-1, SYS-1 and HW-1.
            Assert.Equal("0020000001|000000000312451|K0000000001", callaza_l_clsAddOn.CALLAZA_p_SBOInstallationNumber + "|" + callaza_l_clsAddOn.CALLAZA_p_SBOSystemNumber + "|" + callaza_l_clsAddOn.CALLAZA_p_SBOHardwareKeyNumber);
            Assert.Equal("20241231", callaza_l_clsAddOn.CALLAZA_p_DFLicenceTo);
            Assert.Equal(callaza_l_iForms, callaza_i_sboApplication.Forms.Count);

            // A record cut short clears the dates, add-on code and company ID
            callaza_l_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(CALLAZA_m_Encrypt(callaza_l_clsAddOn, "008202401"), "U_CALLAZA_LIC");
            callaza_l_clsAddOn.CALLAZA_m_GetSboLicence(true);
            // From, add-on code and company ID all end up empty.
            Assert.Equal("||", callaza_l_clsAddOn.CALLAZA_p_DFLicenceFrom + "|" + callaza_l_clsAddOn.CALLAZA_p_DFLicenceACOD + "|" + callaza_l_clsAddOn.CALLAZA_p_DFLicenceICO);
            // A value that does not decrypt counts as no record: the About form is read
            callaza_i_sboApplication.InstallationNumber = "0020000002";
            callaza_l_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic("not a record", "U_CALLAZA_LIC");
            callaza_l_clsAddOn.CALLAZA_m_GetSboLicence(true);
            Assert.Equal("0020000002", callaza_l_clsAddOn.CALLAZA_p_SBOInstallationNumber);
            // The About form is closed again and no message box appears.
            Assert.Equal(callaza_l_iForms, callaza_i_sboApplication.Forms.Count);
            Assert.Equal("", callaza_i_sboApplication.LastMessageBoxText);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_VerifyLicences_RefusesNoRowsWrongHashWrongCodeAndWrongCompany()
        {
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start("CALLAZA_LIC", "CALLAZA_LICF", "CALLAZA_WLIC");
            callaza_l_clsAddOn.CALLAZA_p_AddOnAllOK = true;
            CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_l_clsBussiness = callaza_l_clsAddOn.CALLAZA_p_Bussiness;
            // A hashing object built with a fixed key and ASCII; the hard errors below show that
            // the add-on treats its hashes as matching.
            CALLAZA.Base.Hash.CALLAZA_Hashing callaza_l_clsHashing = new CALLAZA.Base.Hash.CALLAZA_Hashing(System.Text.Encoding.ASCII.GetBytes("ECALLAZA_EXAMPLEX"), System.Text.Encoding.ASCII);
            // "XX" differs from the add-on code "EX", and "87654321" from the company ID
            // "12345678", both of which the one-licence checks accept.
            string[] callaza_l_asWrongCode = { "20000101", "29991231", "0020000001", "000000000312451", "K0000000001", "XX", "12345678" };
            string[] callaza_l_asWrongCompany = { "20000101", "29991231", "0020000001", "000000000312451", "K0000000001", "EX", "87654321" };

            // No licence rows: the loaded fields are cleared
            callaza_l_clsBussiness.CALLAZA_m_UpdateLic(CALLAZA_m_Encrypt(callaza_l_clsAddOn, CALLAZA_m_Record(callaza_l_asWrongCode)), "U_CALLAZA_LIC");
            callaza_l_clsAddOn.CALLAZA_m_GetSboLicence(true);
            Assert.Equal("XX", callaza_l_clsAddOn.CALLAZA_p_DFLicenceACOD);
            // Clearing the DataTable rows removes every settings row.
            CALLAZA_m_SettingsRows().Rows.Clear();
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_VerifyLicences());
            Assert.Equal("|||", callaza_l_clsAddOn.CALLAZA_p_DFLicenceFrom + "|" + callaza_l_clsAddOn.CALLAZA_p_DFLicenceTo + "|" + callaza_l_clsAddOn.CALLAZA_p_DFLicenceACOD + "|" + callaza_l_clsAddOn.CALLAZA_p_DFLicenceICO);

            // A stored hash that does not match: refused silently, the loaded fields are cleared
            callaza_l_clsBussiness.CALLAZA_m_UpdateLic(CALLAZA_m_Encrypt(callaza_l_clsAddOn, CALLAZA_m_Record(callaza_l_asWrongCode)), "U_CALLAZA_LIC");
            callaza_l_clsAddOn.CALLAZA_m_RegistryLicenceKeyDB2("0123456789ABCDEF");
            callaza_l_clsAddOn.CALLAZA_m_GetSboLicence(true);
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_VerifyLicences());
            Assert.Equal("", callaza_l_clsAddOn.CALLAZA_p_DFLicenceACOD + callaza_l_clsAddOn.CALLAZA_p_DFLicenceTo);
            Assert.Equal("", callaza_i_sboApplication.LastMessageBoxText);

            // The hash matches a record for another add-on code: a hard error, reported at once, the fields stay
            callaza_l_clsAddOn.CALLAZA_m_RegistryLicenceKeyDB2(callaza_l_clsHashing.CALLAZA_m_ComputeHash(string.Concat(callaza_l_asWrongCode)));
            callaza_l_clsAddOn.CALLAZA_m_GetSboLicence(true);
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_VerifyLicences());
            Assert.Equal("CALLAZA_EXAMPLE: The licence is issued for another add-on code.", callaza_i_sboApplication.LastMessageBoxText);
            // After this hard error the loaded fields are not cleared.
            Assert.Equal("XX", callaza_l_clsAddOn.CALLAZA_p_DFLicenceACOD);

            // The current row fails its hash; a history row whose hash matches is issued for another company
            callaza_l_clsBussiness.CALLAZA_m_UpdateLic("FEDCBA9876543210", "U_CALLAZA_LICF");
            SAPbobsCOM.UserTable callaza_l_sboTable = callaza_l_clsAddOn.CALLAZA_p_SboCompany.UserTables.Item(callaza_l_clsAddOn.CALLAZA_p_TableNAS);
            // A second row, with code and name "2", holds a record for another company together
            // with its matching hash.
            callaza_l_sboTable.Code = "2";
            callaza_l_sboTable.Name = "2";
            callaza_l_sboTable.UserFields.Fields.Item("U_CALLAZA_LIC").Value = CALLAZA_m_Encrypt(callaza_l_clsAddOn, CALLAZA_m_Record(callaza_l_asWrongCompany));
            callaza_l_sboTable.UserFields.Fields.Item("U_CALLAZA_LICF").Value = callaza_l_clsHashing.CALLAZA_m_ComputeHash(string.Concat(callaza_l_asWrongCompany));
            Assert.Equal(0, callaza_l_sboTable.Add());
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_VerifyLicences());
            Assert.Equal("CALLAZA_EXAMPLE: The licence is issued for another company (company ID).", callaza_i_sboApplication.LastMessageBoxText);
            // This time the add-on code is cleared after the refusal, unlike after the add-on code
            // refusal before.
            Assert.Equal("", callaza_l_clsAddOn.CALLAZA_p_DFLicenceACOD);

            // The hash key takes two characters of the add-on code: a shorter code ends in the error box
            callaza_l_clsAddOn.CALLAZA_p_AddOnCode = "E";
            // The verification fails internally and ends in the add-on's error box rather than
            // with a licence message.
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_VerifyLicences());
            Assert.StartsWith("CALLAZA_AddOn :: VerifyLicences :: ", callaza_i_sboApplication.LastMessageBoxText);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_Verify1Licence_RefusesEachRuleWithOneOrSeveralMessages()
        {
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start();
            bool callaza_l_bHard, callaza_l_bPlus;
            string callaza_l_sMsg;
            // Date, add-on code, company ID, from, to, grace limit
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_Verify1Licence("20240110", "XX", "12345678", "20240101", "20241231", "20250115", out callaza_l_bHard, out callaza_l_bPlus, out callaza_l_sMsg));
            Assert.True(callaza_l_bHard);
            Assert.Equal("CALLAZA_EXAMPLE: The licence is issued for another add-on code.", callaza_l_sMsg);
            // Company ID 87654321 instead of 12345678 is also a hard refusal.
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_Verify1Licence("20240110", "EX", "87654321", "20240101", "20241231", "20250115", out callaza_l_bHard, out callaza_l_bPlus, out callaza_l_sMsg));
            Assert.True(callaza_l_bHard);
            Assert.Equal("CALLAZA_EXAMPLE: The licence is issued for another company (company ID).", callaza_l_sMsg);
            // A date before From is refused, but not as a hard refusal.
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_Verify1Licence("20231231", "EX", "12345678", "20240101", "20241231", "20250115", out callaza_l_bHard, out callaza_l_bPlus, out callaza_l_sMsg));
            Assert.False(callaza_l_bHard);
            Assert.Equal("CALLAZA_EXAMPLE: The licence is not valid yet.", callaza_l_sMsg);
            // One day past the grace limit
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_Verify1Licence("20250116", "EX", "12345678", "20240101", "20241231", "20250115", out callaza_l_bHard, out callaza_l_bPlus, out callaza_l_sMsg));
            Assert.False(callaza_l_bHard || callaza_l_bPlus);
            Assert.Equal("CALLAZA_EXAMPLE: The licence has expired.", callaza_l_sMsg);
            // Several errors: each on its own line
            Assert.False(callaza_l_clsAddOn.CALLAZA_m_Verify1Licence("20250116", "XX", "87654321", "20260101", "20241231", "20250115", out callaza_l_bHard, out callaza_l_bPlus, out callaza_l_sMsg));
            Assert.True(callaza_l_bHard);
            Assert.Equal("CALLAZA_EXAMPLE: \r\nThe licence is issued for another add-on code.\r\nThe licence is issued for another company (company ID).\r\nThe licence is not valid yet.\r\nThe licence has expired.", callaza_l_sMsg);
            callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
        }

        [Fact]
        public void CALLAZA_ParseLicenceDFL_RefusesMissingFieldsMismatchesAndExpiry()
        {
            CALLAZA_ExampleAddOn callaza_l_clsAddOn = CALLAZA_m_Start();
            // The caller's form; a refused file never writes its key into the form's item CALLAZA_ELIC
            SAPbouiCOM.Form callaza_l_sboForm = callaza_i_sboApplication.Forms.GetForm("169", 0);
            string callaza_l_sFile = Path.Combine(Path.GetTempPath(), "CALLAZA_LicenceTests.xml");
            string callaza_l_sVer = null;
            DataRow[] callaza_l_drcModul = null;
            // Writes a one-row licence file with the given attributes plus a fixed version, start,
            // key and one module, then parses it; the outputs land in the captured variables.
            Func<string, bool> callaza_l_Parse = (callaza_a_sRow) =>
            {
                File.WriteAllText(callaza_l_sFile, "<lic><row FileVersion=\"9.00\" " + callaza_a_sRow + " LStart=\"19990101\" LKey=\"KEY\"/><modul name=\"M1\"/></lic>");
                return callaza_l_clsAddOn.CALLAZA_m_ParseLicenceDFL(callaza_l_sFile, callaza_l_sboForm, out callaza_l_sVer, out callaza_l_drcModul);
            };
            try
            {
                // Every attribute is present but InstNr is empty, so the file is refused as
                // incomplete.
                Assert.False(callaza_l_Parse("AddOnName=\"CALLAZA_EXAMPLE\" ClientID=\"12345678\" InstNr=\"\" SystemNr=\"000000000312451\" HWKey=\"K0000000001\" LStop=\"19991231\""));
                Assert.Equal("The licence file is incomplete, a required value is missing.", callaza_i_sboApplication.LastMessageBoxText);
                // A field left out altogether ends in the error box
                Assert.False(callaza_l_Parse("AddOnName=\"CALLAZA_EXAMPLE\" ClientID=\"12345678\" SystemNr=\"000000000312451\" HWKey=\"K0000000001\" LStop=\"19991231\""));
                // That path ends in the error box, prefixed with the class and method names.
                Assert.StartsWith("CALLAZA_AddOn :: ParseLicenceDFL :: ", callaza_i_sboApplication.LastMessageBoxText);

                // All numbers match, but LStop 19991231 is past, so only the expiry message
                // appears.
                Assert.False(callaza_l_Parse("AddOnName=\"CALLAZA_EXAMPLE\" ClientID=\"12345678\" InstNr=\"0020000001\" SystemNr=\"000000000312451\" HWKey=\"K0000000001\" LStop=\"19991231\""));
                Assert.Equal("The licence in the file has expired.", callaza_i_sboApplication.LastMessageBoxText);
                // The file version is read out even though the licence is refused.
                Assert.Equal("9.00", callaza_l_sVer);

                // Every value mismatches and the licence is past: all six messages appear, each on
                // its own line, in this order.
                Assert.False(callaza_l_Parse("AddOnName=\"OTHER\" ClientID=\"87654321\" InstNr=\"1\" SystemNr=\"2\" HWKey=\"3\" LStop=\"19991231\""));
                Assert.Equal("The licence file belongs to another add-on.\r\nThe licence file belongs to another company (company ID).\r\n" +
                    "The installation number in the licence file does not match.\r\nThe system number in the licence file does not match.\r\n" +
                    "The hardware key in the licence file does not match.\r\nThe licence in the file has expired.", callaza_i_sboApplication.LastMessageBoxText);
                // No module rows are returned, and the licence end date stays empty after a
                // refusal.
                Assert.Null(callaza_l_drcModul);
                Assert.Equal("", callaza_l_clsAddOn.CALLAZA_p_DFLicenceTo);
            }
            finally
            {
                // Runs even when an assert fails, so the temporary file and the connection do not
                // outlive the test.
                File.Delete(callaza_l_sFile);
                callaza_l_clsAddOn.CALLAZA_m_CompanyDisconnect();
            }
        }
    }
}
