using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using CALLAZA.Base.DBGenerSql;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// Generation of the add-on's tables, fields, objects and procedures from its structure files, and the company tests
    /// </summary>
    public class CALLAZA_DBGenerTests : IDisposable
    {
        /// <summary>
        /// The Guid suffix keeps the folder unique; xUnit builds a new class instance for each
        /// test, so each test gets its own folder and logs.
        /// </summary>
        private readonly string callaza_i_sTemp = Path.Combine(Path.GetTempPath(), "callaza_dbgener_" + Guid.NewGuid().ToString("N"));
        private readonly SAPbouiCOM.Application callaza_i_sboApplication;
        private readonly SAPbobsCOM.SboDatabase callaza_i_dbCompany;
        private readonly CALLAZA_ExampleAddOn callaza_i_clsAddOn;
        /// <summary>
        /// Events from every pass land here in the order they were raised, so the index-based
        /// assertions count across all passes since the last Clear.
        /// </summary>
        private readonly List<CALLAZA_InsertingEventArgs> callaza_i_lEvents = new List<CALLAZA_InsertingEventArgs>();
        /// <summary>
        /// Passed by ref to each generator's constructor; after a pass it holds the path of the log
        /// that the pass wrote, which the tests read back.
        /// </summary>
        private string callaza_i_sLogFile = "";

        /// <summary>
        /// Starts the example add-on in English with a user profile in a temporary folder, where its reports (the log) go
        /// </summary>
        public CALLAZA_DBGenerTests()
        {
            // Keeps the real profile path so it can be restored once the add-on is built.
            string callaza_l_sProfile = Environment.GetEnvironmentVariable("USERPROFILE");
            Directory.CreateDirectory(callaza_i_sTemp);
            callaza_i_sboApplication = CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_English);
            callaza_i_dbCompany = SAPbobsCOM.SboDatabase.Find("SBO_EXAMPLE");
            // Only the add-on constructor runs with the temporary profile. Later logs still land
            // under it (see the log-path assertion), so the reports folder is fixed at
            // construction. The finally restores the old value even if the constructor throws.
            Environment.SetEnvironmentVariable("USERPROFILE", callaza_i_sTemp);
            try { callaza_i_clsAddOn = new CALLAZA_ExampleAddOn("A"); }
            finally { Environment.SetEnvironmentVariable("USERPROFILE", callaza_l_sProfile); }
        }

        public void Dispose()
        {
            callaza_i_clsAddOn.CALLAZA_m_CompanyDisconnect();
            // Errors while deleting the folder are swallowed, so a leftover or open file cannot
            // fail the test.
            try { Directory.Delete(callaza_i_sTemp, true); } catch { }
        }

        #region helpers
        /// <summary>
        /// Without a schema, ReadXml infers tables from the element names, such as Table and
        /// Column. The nesting becomes a parent relation, which the last test uses through
        /// SetParentRow.
        /// </summary>
        private static DataSet Load(string callaza_a_sFile)
        {
            DataSet callaza_l_ds = new DataSet();
            callaza_l_ds.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "DBGener", callaza_a_sFile));
            return callaza_l_ds;
        }

        private static DataSet Parse(string callaza_a_sXml)
        {
            DataSet callaza_l_ds = new DataSet();
            callaza_l_ds.ReadXml(new StringReader(callaza_a_sXml));
            return callaza_l_ds;
        }

        /// <summary>One generator per pass (the log is reopened by each), its events collected</summary>
        private CALLAZA_DBGenerSQL Gener()
        {
            // Eight version strings; the fifth, "1.0.0", is the value the first test finds on the
            // log's Add-on line.
            ArrayList callaza_l_alVersions = new ArrayList { "", "", "", "", "1.0.0", "1.0", "1.0", "1.0" };
            CALLAZA_DBGenerSQL callaza_l_clsGener = new CALLAZA_DBGenerSQL(callaza_i_clsAddOn, callaza_i_clsAddOn.CALLAZA_p_SboCompany, ref callaza_i_sLogFile, callaza_l_alVersions);
            // The collector is attached before the generator is returned, so the events of every
            // pass made through these helpers are recorded.
            callaza_l_clsGener.callaza_Inserting += (s, e) => callaza_i_lEvents.Add(e);
            return callaza_l_clsGener;
        }

        private bool Company(DataSet callaza_a_ds)
        {
            int callaza_l_iCount = 0;
            // The ref counter comes back holding the number of items handled; the cancel test
            // reads it after a single table.
            return Gener().CALLAZA_m_DBGenerCompany(callaza_a_ds, 20, ref callaza_l_iCount);
        }

        private bool Objects(DataSet callaza_a_ds)
        {
            int callaza_l_iCount = 0;
            return Gener().CALLAZA_m_DBGenerObjects(callaza_a_ds, 2, ref callaza_l_iCount);
        }

        private bool Procedures(DataSet callaza_a_ds, out string callaza_a_sError)
        {
            int callaza_l_iCount = 0;
            return Gener().CALLAZA_m_DBGenerStoredProcedures(callaza_a_ds, 3, ref callaza_l_iCount, out callaza_a_sError);
        }

        private string[] Messages() { return callaza_i_lEvents.Select(e => e.CALLAZA_p_MessageText).ToArray(); }

        /// <summary>
        /// Returns null when no row matches, which the object test relies on. A filter of ""
        /// selects every row, which is how Count("CUFD", "") counts all fields.
        /// </summary>
        private DataRow Row(string callaza_a_sTable, string callaza_a_sFilter) { return callaza_i_dbCompany.Data.Tables[callaza_a_sTable].Select(callaza_a_sFilter).FirstOrDefault(); }

        private int Count(string callaza_a_sTable, string callaza_a_sFilter) { return callaza_i_dbCompany.Data.Tables[callaza_a_sTable].Select(callaza_a_sFilter).Length; }
        #endregion

        [Fact]
        public void DBGenerCompany_CreatesTablesAndFields_OneEventPerItem_AndWritesTheLog()
        {
            // Structure.xml gives 4 tables, of which OITM already exists and only gets fields,
            // plus 7 fields; the CLCreate NO entry makes nothing.
            Assert.True(Company(Load("Structure.xml")));

            // tables with type and the description of the current language; CLCreate NO skips; OITM only gets fields
            Assert.Equal("Test table", Row("OUTB", "TableName='CALLAZA_TEST'")["Descr"]);
            Assert.Equal((int)SAPbobsCOM.BoUTBTableType.bott_MasterData, Row("OUTB", "TableName='CALLAZA_TEST'")["ObjectType"]);
            Assert.Equal((int)SAPbobsCOM.BoUTBTableType.bott_MasterDataLines, Row("OUTB", "TableName='CALLAZA_TESTL'")["ObjectType"]);
            Assert.Equal(0, Count("OUTB", "TableName IN ('CALLAZA_SKIP', 'OITM')"));
            DataRow callaza_l_drNote = Row("CUFD", "TableID='@CALLAZA_TEST' AND AliasID='Note'");
            Assert.Equal("Note EN", callaza_l_drNote["Descr"]);
            Assert.Equal(20, callaza_l_drNote["EditSize"]);
            Assert.Equal("A", callaza_l_drNote["Dflt"]);
            Assert.Equal(0, Count("CUFD", "AliasID='Amount'"));
            Assert.Equal(1, Count("CUFD", "TableID='OITM' AND AliasID='CALLAZA_Color'"));

            // 4 tables and 7 fields, each with its own event and aligned status line
            Assert.Equal(Enumerable.Range(1, 11).Select(i => (long)i), callaza_i_lEvents.Select(e => e.CALLAZA_p_IncrementCount));
            Assert.Equal("{CALLAZA_TEST}\t..... created", Messages()[0]);
            Assert.Equal("{OITM}\t..... already exists", Messages()[3]);
            // Only the first field message begins with CRLF, which separates the field block from
            // the table block in the log.
            Assert.Equal("\r\n{CALLAZA_TEST} -> U_Note\t..... created", Messages()[4]);
            Assert.Equal("{CALLAZA_TEST} -> U_Ref\t..... created", Messages()[5]);
            // The event carries the bare alias CALLAZA_Color, while messages and the log show it
            // with the U_ prefix.
            Assert.Equal("CALLAZA_Color", callaza_i_lEvents[10].CALLAZA_p_CurrentItemCode);

            string callaza_l_sLog = File.ReadAllText(callaza_i_sLogFile);
            Assert.StartsWith(Path.Combine(callaza_i_sTemp, "CALLAZA", "CALLAZA_EXAMPLE", "Reports", "DBGENER_"), callaza_i_sLogFile.Replace('\\', '/'));
            Assert.Contains("Add-on Name          = CALLAZA_EXAMPLE", callaza_l_sLog);
            // Pins the exact padding of the version line, so any change to the log header layout
            // breaks this assertion.
            Assert.Contains("Add-on               = " + "".PadRight(23) + "1.0.0", callaza_l_sLog);
            Assert.Contains("Company Name         = Example Company s.r.o.", callaza_l_sLog);
            Assert.Contains("Database             = SBO_EXAMPLE", callaza_l_sLog);
            Assert.Contains("{OITM} -> U_CALLAZA_Color\t..... created", callaza_l_sLog);
        }

        [Fact]
        public void DBGenerCompany_BringsExistingTablesAndFieldsInLine_ButNeverShrinksAField()
        {
            DataSet callaza_l_ds = Load("Structure.xml");
            Assert.True(Company(callaza_l_ds));
            // Cleared so that the second pass's messages are indexed from 0 in the checks below.
            callaza_i_lEvents.Clear();
            DataTable callaza_l_dtColumns = callaza_l_ds.Tables["Column"];
            callaza_l_ds.Tables["Table"].Rows[0]["DescriptionEN"] = "Test table 2";
            callaza_l_dtColumns.Rows[0]["DescriptionEN"] = "Note 2";
            callaza_l_dtColumns.Rows[0]["DefaultValue"] = "B";
            // Note grows from 20 to 40, which the second pass applies together with its new
            // description and default.
            callaza_l_dtColumns.Rows[0]["Size"] = "40";
            // Ref, created at size 30, is asked to shrink to 10; the pass must leave both its size
            // and its old description untouched.
            callaza_l_dtColumns.Rows[1]["Description"] = "Reference 2";
            callaza_l_dtColumns.Rows[1]["Size"] = "10";

            Assert.True(Company(callaza_l_ds));

            Assert.Equal("Test table 2", Row("OUTB", "TableName='CALLAZA_TEST'")["Descr"]);
            DataRow callaza_l_drNote = Row("CUFD", "AliasID='Note'");
            Assert.Equal(new object[] { "Note 2", "B", 40 }, new[] { callaza_l_drNote["Descr"], callaza_l_drNote["Dflt"], callaza_l_drNote["EditSize"] });
            // a smaller size leaves the field as it is, its new description too
            DataRow callaza_l_drRef = Row("CUFD", "AliasID='Ref'");
            Assert.Equal(new object[] { "Reference", 30 }, new[] { callaza_l_drRef["Descr"], callaza_l_drRef["EditSize"] });
            Assert.Equal(new[] { "{CALLAZA_TEST}\t..... modified", "{CALLAZA_TESTL}\t..... already exists" }, Messages().Take(2));
            // Skip(4) passes over the four table messages to reach the first two field messages.
            Assert.Equal(new[] { "\r\n{CALLAZA_TEST} -> U_Note\t..... modified", "{CALLAZA_TEST} -> U_Ref\t..... already exists" }, Messages().Skip(4).Take(2));
        }

        [Fact]
        public void DBGenerCompany_StornoAndErrorsStopThePassAndAreReported()
        {
            // cancelled from a listener after the first table
            CALLAZA_DBGenerSQL callaza_l_clsGener = Gener();
            // Added after Gener's collector, so the first event is recorded and then Storno is
            // set. The pass stops after the first table, returns false and leaves the count at 1.
            callaza_l_clsGener.callaza_Inserting += (s, e) => callaza_l_clsGener.CALLAZA_p_Storno = true;
            int callaza_l_iCount = 0;
            Assert.False(callaza_l_clsGener.CALLAZA_m_DBGenerCompany(Load("Structure.xml"), 20, ref callaza_l_iCount));
            Assert.Equal(1, callaza_l_iCount);
            // No second table and no field of any table exist at this point.
            Assert.Equal(0, Count("OUTB", "TableName='CALLAZA_TESTL'") + Count("CUFD", ""));
            Assert.Equal("Generation was cancelled.", callaza_i_sboApplication.LastMessageBoxText);
            Assert.EndsWith("Generation was cancelled." + Environment.NewLine, File.ReadAllText(callaza_i_sLogFile));

            // a size that is no number stops the pass with the step and field named; a failed Add is logged with the DI error
            DataSet callaza_l_ds = Load("Structure.xml");
            // Row 1 is the Ref field; its non-numeric size aborts the pass before later fields
            // such as Qty are made.
            callaza_l_ds.Tables["Column"].Rows[1]["Size"] = "abc";
            Assert.False(Company(callaza_l_ds));
            Assert.StartsWith("CreateUserFields :: CreateUserField :: {U_Ref} ", callaza_i_sboApplication.LastMessageBoxText);
            Assert.EndsWith("Invalid UserField size: {abc}", callaza_i_sboApplication.LastMessageBoxText);
            Assert.Equal(0, Count("CUFD", "AliasID='Qty'"));
            callaza_l_ds.Tables["Column"].Rows[1]["Size"] = "30";
            // Row 3 is the Qty field; the DI layer rejects the default 'x' with code -5002, which
            // is logged, and the pass returns false.
            callaza_l_ds.Tables["Column"].Rows[3]["DefaultValue"] = "x";
            callaza_i_lEvents.Clear();
            Assert.False(Company(callaza_l_ds));
            Assert.Contains("\r\n{CALLAZA_TESTL} -> U_Qty\t..... error", Messages());
            Assert.Contains("CreateUserField :: ErrorCode=-5002 Description=Invalid default value 'x'", File.ReadAllText(callaza_i_sLogFile));
            Assert.Equal(1, Count("CUFD", "AliasID='CALLAZA_VSP'"));
        }

        [Fact]
        public void DBGenerObjects_WithoutUDO4_CreatesTheObjectWithoutTheEnhancedParts()
        {
            // Objects need the tables from Structure.xml, so the company pass runs first.
            Assert.True(Company(Load("Structure.xml")));
            Assert.True(Objects(Load("Objects.xml")));

            DataRow callaza_l_drUdo = Row("OUDO", "Code='CALLAZA_UDO1'");
            Assert.Equal("Test object EN", callaza_l_drUdo["Name"]);
            // Without UDO4 the menu, enhanced form and unique form type flags all come out N, and
            // no form SRF is stored.
            Assert.Equal(new object[] { "CALLAZA_TEST", "1", "Y", "Y", "N", "N", "N" }, new[] { "TableName", "TYPE", "CanDelete", "CanFind", "MenuItem", "EnhancedForm", "UseUniqueFormType" }.Select(c => callaza_l_drUdo[c]));
            Assert.Equal(DBNull.Value, callaza_l_drUdo["NewFormSrf"]);
            Assert.Equal("CALLAZA_TESTL", Row("UDO1", "Code='CALLAZA_UDO1'")["TableName"]);
            Assert.Equal(new object[] { "Code EN", "Note" }, callaza_i_dbCompany.Data.Tables["UDO2"].Select("", "LineId").Select(r => r["ColumnDesc"]));
            Assert.Equal(new object[] { DBNull.Value, DBNull.Value }, callaza_i_dbCompany.Data.Tables["UDO3"].Select("", "LineId").Select(r => r["Editable"]));
            // Skip(11) passes over the table and field events of the company pass.
            Assert.Equal(new[] { "{CALLAZA_UDO1}\t..... created", "{OTHER_UDO}\t..... already exists" }, Messages().Skip(11));
            // OTHER_UDO gets only its message; no OUDO row is written for it.
            Assert.Null(Row("OUDO", "Code='OTHER_UDO'"));
        }

        [Fact]
        public void DBGenerObjects_WithUDO4_SetsMenuEnhancedColumnsAndFormSrf_AndUpdatesAnExistingObject()
        {
            // Enabling UDO4 before generation is what lets the menu, the enhanced columns, the
            // editable flags and the form SRF be written.
            callaza_i_dbCompany.AddUDO4();
            Assert.True(Company(Load("Structure.xml")));
            DataSet callaza_l_ds = Load("Objects.xml");
            Assert.True(Objects(callaza_l_ds));

            DataRow callaza_l_drUdo = Row("OUDO", "Code='CALLAZA_UDO1'");
            Assert.Equal(new object[] { "Y", "CALLAZA_UDO1_M", "Test object", 47616, 2, "Y", "Y", "<form uid=\"CALLAZA_UDO1\"/>" },
                new[] { "MenuItem", "MenuUID", "MenuCaption", "FatherMenu", "Position", "EnhancedForm", "UseUniqueFormType", "NewFormSrf" }.Select(c => callaza_l_drUdo[c]));
            Assert.Equal(new object[] { "N", "Y" }, callaza_i_dbCompany.Data.Tables["UDO3"].Select("", "LineId").Select(r => r["Editable"]));
            DataRow callaza_l_drEnh = Row("UDO4", "Code='CALLAZA_UDO1'");
            Assert.Equal(new object[] { 1, "U_Qty", "Y", "Y", 1 }, new[] { "SonNum", "ColAlias", "Editable", "ColIsUsed", "ColumnNum" }.Select(c => callaza_l_drEnh[c]));
            Assert.Equal("{CALLAZA_UDO1}\t..... created", Messages()[11]);

            // the existing object takes the file's name, flags and find columns
            callaza_l_ds.Tables["Object"].Rows[0]["NameEN"] = "Renamed";
            callaza_l_ds.Tables["Object"].Rows[0]["CanFind"] = "N";
            // Delete marks the second find column as deleted, so the next pass sees one find
            // column instead of two.
            callaza_l_ds.Tables["FindColumns"].Rows[1].Delete();
            Assert.True(Objects(callaza_l_ds));
            callaza_l_drUdo = Row("OUDO", "Code='CALLAZA_UDO1'");
            Assert.Equal(new object[] { "Renamed", "N" }, new[] { callaza_l_drUdo["Name"], callaza_l_drUdo["CanFind"] });
            // UDO2 goes from two rows to one, so the update replaces the find columns instead of
            // adding to them; UDO3 and UDO4 keep their 2 and 1 rows.
            Assert.Equal(new[] { 1, 1, 2, 1 }, new[] { "OUDO", "UDO2", "UDO3", "UDO4" }.Select(t => Count(t, "Code='CALLAZA_UDO1'")));
        }

        [Fact]
        public void DBGenerStoredProcedures_CreatesFunctionsProceduresAndIndexes_DroppingThemFirstWhenPresent()
        {
            Assert.True(Company(Load("Structure.xml")));
            callaza_i_lEvents.Clear();
            string callaza_l_sError;
            // The second run meets objects that already exist; it must drop and recreate them and
            // still succeed with an empty error.
            for (int i = 0; i < 2; i++)
            {
                Assert.True(Procedures(Load("StoredProcedures.xml"), out callaza_l_sError));
                Assert.Equal("", callaza_l_sError);
            }

            Assert.Equal(new[] { "FN", "P" }, new[] { "CALLAZA_FN_Test", "CALLAZA_SP_Test" }.Select(n => (string)Row("sysobjects", "name='" + n + "'")["type"]));
            // The file's CALLAZA_SP_Skip entry is not created.
            Assert.Equal(0, Count("sysobjects", "name='CALLAZA_SP_Skip'"));
            Assert.Equal(1, Count("sysindexes", "name='IX_CALLAZA_TEST_Note'"));
            // 6 events means 3 per pass. Skip(3) shows that the second pass reports "created"
            // again, not "already exists".
            Assert.Equal(6, callaza_i_lEvents.Count);
            Assert.Equal(new[] { "{CALLAZA_FN_Test}\t..... created", "{CALLAZA_SP_Test}\t..... created", "{IX_CALLAZA_TEST_Note}\t..... created" }, Messages().Skip(3));
            // the script, quotes and all, reached the server as written
            Assert.Equal(Load("StoredProcedures.xml").Tables["procedure"].Rows[0]["content"], Row("sysobjects", "name='CALLAZA_SP_Test'")["body"]);
        }

        [Fact]
        public void DBGenerStoredProcedures_AFailingScriptStopsThePassAndIsReported()
        {
            string callaza_l_sError;
            // The second procedure is misspelled, so A is created, B fails, and the pass stops
            // before C.
            Assert.False(Procedures(Parse("<StoredProcedures>"
                + "<procedure uid='1'><name>CALLAZA_SP_A</name><content>CREATE PROCEDURE [dbo].[CALLAZA_SP_A] AS SELECT 1 AS c</content></procedure>"
                + "<procedure uid='2'><name>CALLAZA_SP_B</name><content>CREAT PROCEDURE [dbo].[CALLAZA_SP_B] AS SELECT 1 AS c</content></procedure>"
                + "<procedure uid='3'><name>CALLAZA_SP_C</name><content>CREATE PROCEDURE [dbo].[CALLAZA_SP_C] AS SELECT 1 AS c</content></procedure>"
                + "</StoredProcedures>"), out callaza_l_sError));

            Assert.Equal("Incorrect syntax near 'CREAT'.", callaza_l_sError);
            Assert.Equal(callaza_l_sError, callaza_i_sboApplication.LastMessageBoxText);
            Assert.Equal(new[] { "{CALLAZA_SP_A}\t..... created", "{CALLAZA_SP_B}\t..... error" }, Messages());
            // A stays committed after B fails and C never runs, giving counts 1, 0 and 0.
            Assert.Equal(new[] { 1, 0, 0 }, new[] { "A", "B", "C" }.Select(n => Count("sysobjects", "name='CALLAZA_SP_" + n + "'")));
            // The log line for the failing item is followed directly by the server's error text.
            Assert.Contains("{CALLAZA_SP_B}\t..... error" + Environment.NewLine + callaza_l_sError, File.ReadAllText(callaza_i_sLogFile));

            // A function clashing with an existing procedure keeps its text although the procedures after it succeed
            Assert.False(Procedures(Parse("<StoredProcedures>"
                + "<function uid='1'><name>CALLAZA_SP_A</name><content>CREATE FUNCTION [dbo].[CALLAZA_SP_A] (@a INT) RETURNS INT AS BEGIN RETURN @a END</content></function>"
                + "<procedure uid='1'><name>CALLAZA_SP_C</name><content>CREATE PROCEDURE [dbo].[CALLAZA_SP_C] AS SELECT 1 AS c</content></procedure>"
                + "</StoredProcedures>"), out callaza_l_sError));
            // The function collides with procedure A from the first script.
            Assert.Equal("There is already an object named 'CALLAZA_SP_A' in the database.", callaza_l_sError);
            // C exists only from this second pass, since the first pass never reached it.
            Assert.Equal(1, Count("sysobjects", "name='CALLAZA_SP_C'"));
        }

        [Fact]
        public void TestCompanyProceduresObjectsAndCodeList_TrueAfterGenerationWithMatchingVersions_FalseWhenSomethingIsMissing()
        {
            DataSet callaza_l_ds = Load("Structure.xml");
            string callaza_l_sError;
            Assert.True(Company(callaza_l_ds) && Procedures(Load("StoredProcedures.xml"), out callaza_l_sError));
            // A freshly generated company passes the structure check against the same DataSet.
            Assert.True(callaza_i_clsAddOn.CALLAZA_m_TestCompany(callaza_l_ds));
            // no version row yet
            Assert.False(callaza_i_clsAddOn.CALLAZA_m_TestStoredProcedures("1.0", "CALLAZA_EXVER", true, false));
            Assert.False(callaza_i_clsAddOn.CALLAZA_m_TestCodeList("1.2", "CALLAZA_EXVER", true, false));

            // the add-on stores its versions
            SAPbobsCOM.UserTable callaza_l_sboVersions = callaza_i_clsAddOn.CALLAZA_p_SboCompany.UserTables.Item("CALLAZA_EXVER");
            // Code and Name both get "1"; the three fields hold the procedure, object and
            // code-list versions.
            callaza_l_sboVersions.Code = callaza_l_sboVersions.Name = "1";
            callaza_l_sboVersions.UserFields.Fields.Item("U_CALLAZA_VSP").Value = "1.0";
            callaza_l_sboVersions.UserFields.Fields.Item("U_CALLAZA_VOB").Value = "1.1";
            callaza_l_sboVersions.UserFields.Fields.Item("U_CALLAZA_VRCL").Value = "1.2";
            // A DI Add returns 0 on success.
            Assert.Equal(0, callaza_l_sboVersions.Add());
            Assert.True(callaza_i_clsAddOn.CALLAZA_m_TestStoredProcedures("1.0", "CALLAZA_EXVER", true, false));
            Assert.True(callaza_i_clsAddOn.CALLAZA_m_TestUserObjects("1.1", "CALLAZA_EXVER", true, false));
            Assert.True(callaza_i_clsAddOn.CALLAZA_m_TestCodeList("1.2", "CALLAZA_EXVER", true, false));
            // The stored object version is 1.1, so asking for 1.2 fails; the check needs the
            // versions to match.
            Assert.False(callaza_i_clsAddOn.CALLAZA_m_TestUserObjects("1.2", "CALLAZA_EXVER", true, false));
            // With the third argument false, the same matching code-list version gives false.
            Assert.False(callaza_i_clsAddOn.CALLAZA_m_TestCodeList("1.2", "CALLAZA_EXVER", false, false));

            // a missing procedure, field or table
            callaza_i_clsAddOn.CALLAZA_p_Bussiness.CALLAZA_m_ExecSQLCommand("EXEC ('DROP PROCEDURE [dbo].[CALLAZA_SP_Test]')");
            Assert.False(callaza_i_clsAddOn.CALLAZA_m_TestStoredProcedures("1.0", "CALLAZA_EXVER", true, false));
            DataRow callaza_l_drField = callaza_l_ds.Tables["Column"].NewRow();
            callaza_l_drField["Name"] = "Missing";
            // The new field is tied to the first table through the relation that ReadXml inferred,
            // so TestCompany looks for it under that table.
            callaza_l_drField.SetParentRow(callaza_l_ds.Tables["Table"].Rows[0]);
            callaza_l_ds.Tables["Column"].Rows.Add(callaza_l_drField);
            Assert.False(callaza_i_clsAddOn.CALLAZA_m_TestCompany(callaza_l_ds));
            // A deleted DataRow is ignored by the check, so the result goes back to true.
            callaza_l_drField.Delete();
            Assert.True(callaza_i_clsAddOn.CALLAZA_m_TestCompany(callaza_l_ds));
            // A table row with no counterpart in the database makes the check fail.
            callaza_l_ds.Tables["Table"].Rows.Add()["Name"] = "CALLAZA_NEW";
            Assert.False(callaza_i_clsAddOn.CALLAZA_m_TestCompany(callaza_l_ds));
        }
    }
}
