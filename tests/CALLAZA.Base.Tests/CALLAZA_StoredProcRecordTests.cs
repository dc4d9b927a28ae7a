/*
 * Tests for stored-procedure calls, user-table record writes and row reading, run against a DI
 * company opened by the example add-on. The constructor points USERPROFILE at a fresh temporary
 * folder, sets up the host in English and opens the add-on's company, and Dispose undoes all
 * three. Each test first builds what it needs through the helpers: the procedure from the
 * structure XML, or the user table through DI metadata objects. It then checks the result objects,
 * and reads the table back through the row reader to show what the server actually holds. Several
 * checks also assert the company's transaction state, so it is clear whether a call opened,
 * committed or rolled back work.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using CALLAZA.Base.DataSupply;
using CALLAZA.Base.DBGenerSql;
using CALLAZA.Base.Record;
using CALLAZA.Base.StoredProcs;
using CALLAZA.Example;
using Xunit;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// Stored procedures, user-table records and data supply on the example add-on, started on the
    /// stand-in client in English with its reports (and so the generation log) in a temporary profile
    /// </summary>
    public class CALLAZA_StoredProcRecordTests : IDisposable
    {
        private const string callaza_i_sSP = "CALLAZA_SP_Test";
        private const string callaza_i_sTable = "CALLAZA_TITEM";
        /// <summary>
        /// The caller's USERPROFILE is read once, when the field is initialised, so Dispose can put
        /// it back after the constructor has redirected it.
        /// </summary>
        private readonly string callaza_i_sUserProfile = Environment.GetEnvironmentVariable("USERPROFILE");
        /// <summary>
        /// A GUID formatted with "N" makes the folder name unique for each test instance, so tests
        /// running in parallel or after a crash do not share a profile.
        /// </summary>
        private readonly string callaza_i_sTempDir = Path.Combine(Path.GetTempPath(), "CALLAZA_SP_" + Guid.NewGuid().ToString("N"));
        private readonly CALLAZA_ExampleAddOn callaza_i_clsAddOn;
        private readonly SAPbobsCOM.Company callaza_i_sboCompany;

        public CALLAZA_StoredProcRecordTests()
        {
            Directory.CreateDirectory(callaza_i_sTempDir);
            // The variable must be switched before the host is set up and the add-on is created,
            // or their reports would go to the real profile.
            Environment.SetEnvironmentVariable("USERPROFILE", callaza_i_sTempDir);
            CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(SAPbouiCOM.BoLanguages.ln_English);
            callaza_i_clsAddOn = new CALLAZA_ExampleAddOn("A");
            callaza_i_sboCompany = callaza_i_clsAddOn.CALLAZA_p_SboCompany;
        }

        public void Dispose()
        {
            // The connection is closed first; the profile is restored and its folder removed only
            // afterwards.
            callaza_i_clsAddOn.CALLAZA_m_CompanyDisconnect();
            Environment.SetEnvironmentVariable("USERPROFILE", callaza_i_sUserProfile);
            // Failures to delete are swallowed so cleanup never hides the test's own outcome, for
            // example when a file in the folder is still held open.
            try { Directory.Delete(callaza_i_sTempDir, true); } catch { }
        }

        #region helpers
        /// <summary>
        /// Creates the company's procedure as the add-on's structure generation does, from Data/StoredProc
        /// </summary>
        private void CALLAZA_m_GenerateProcedures()
        {
            DataSet callaza_l_dsStructure = new DataSet();
            // The XML is read from the Data/StoredProc folder beside the test binaries, so it must
            // be copied to the output directory.
            callaza_l_dsStructure.ReadXml(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data", "StoredProc", "CALLAZA_StoredProcedures.xml"));
            string callaza_l_sLog = "";
            // The log is passed by reference and collects the generator's text; the eight-entry
            // list is passed unchanged to the generator.
            CALLAZA_DBGenerSQL callaza_l_clsGener = new CALLAZA_DBGenerSQL(callaza_i_clsAddOn, callaza_i_sboCompany, ref callaza_l_sLog,
                new ArrayList { "", "", "", "", "1.0", "1.0", "1.0", "1.0" });
            int callaza_l_iCount = 0;
            string callaza_l_sError;
            // The generator's error text is used as the assertion message, so a failed generation
            // shows its reason rather than a bare false.
            Assert.True(callaza_l_clsGener.CALLAZA_m_DBGenerStoredProcedures(callaza_l_dsStructure, 1, ref callaza_l_iCount, out callaza_l_sError), callaza_l_sError);
        }

        /// <summary>
        /// Creates the user table @CALLAZA_TITEM with its key field U_CALLAZA_ITEM, U_Qty and U_Note through the DI metadata objects
        /// </summary>
        private void CALLAZA_m_CreateUserTable()
        {
            // The table must be added before its fields, because each field names the table it
            // belongs to.
            SAPbobsCOM.UserTablesMD callaza_l_sboTable = (SAPbobsCOM.UserTablesMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserTables);
            callaza_l_sboTable.TableName = callaza_i_sTable;
            callaza_l_sboTable.TableDescription = "Items";
            // DI Add returns 0 on success and a nonzero code otherwise, so any refusal fails the
            // helper at once.
            Assert.Equal(0, callaza_l_sboTable.Add());
            foreach (string callaza_l_sField in new[] { "CALLAZA_ITEM", "Qty", "Note" })
            {
                SAPbobsCOM.UserFieldsMD callaza_l_sboField = (SAPbobsCOM.UserFieldsMD)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oUserFields);
                callaza_l_sboField.TableName = callaza_i_sTable;
                callaza_l_sboField.Name = callaza_l_sField;
                callaza_l_sboField.Description = callaza_l_sField;
                // Only Qty is numeric; the key field and Note are alpha, and all three get an edit
                // size of 20.
                callaza_l_sboField.Type = callaza_l_sField == "Qty" ? SAPbobsCOM.BoFieldTypes.db_Numeric : SAPbobsCOM.BoFieldTypes.db_Alpha;
                callaza_l_sboField.EditSize = 20;
                Assert.Equal(0, callaza_l_sboField.Add());
            }
        }

        /// <summary>
        /// The rows of the user table as "Code|Name|key|Qty|Note"
        /// </summary>
        private string CALLAZA_m_TableRows()
        {
            string callaza_l_sRows = "";
            // Rows are ordered by Code so the joined string is the same on every run.
            using (CALLAZA_DataSupply callaza_l_clsData = new CALLAZA_DataSupply(callaza_i_sboCompany, "SELECT Code, Name, U_CALLAZA_ITEM, U_Qty, U_Note FROM [@" + callaza_i_sTable + "] ORDER BY Code"))
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsData.CALLAZA_p_Rows)
                {
                    string callaza_l_sRow = "";
                    // Columns are joined with "|" and each row ends with ";". A row with only Code
                    // 1 and Qty 0 gives "1|||0|;", and an empty table gives "".
                    foreach (CALLAZA_Column callaza_l_clsColumn in callaza_l_clsRow.CALLAZA_p_Columns) callaza_l_sRow += (callaza_l_sRow == "" ? "" : "|") + callaza_l_clsColumn.CALLAZA_p_Value;
                    callaza_l_sRows += callaza_l_sRow + ";";
                }
            return callaza_l_sRows;
        }
        #endregion

        [Fact]
        public void CALLAZA_StoredProc_RunsTheGeneratedProcedureThroughEachOverloadAndTheBatch()
        {
            CALLAZA_m_GenerateProcedures();
            CALLAZA_StoredProc callaza_l_clsSP = new CALLAZA_StoredProc(callaza_i_clsAddOn, callaza_i_sboCompany);

            // The apostrophe in the text comes back unchanged in the Txt column. With no price
            // argument the Total column comes back as "0".
            CALLAZA_ResultSP callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "O'Brien", 5 });
            Assert.False(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.Equal("0", callaza_l_clsResult.CALLAZA_p_ErrorCode);
            Assert.False(callaza_l_clsResult.CALLAZA_p_IsResultTableNullRows);
            Assert.Equal(new object[] { "0", "", "O'Brien!", "0" }, callaza_l_clsResult.CALLAZA_p_ResultTable.Rows[0].ItemArray);
            Assert.Equal("Txt", callaza_l_clsResult.CALLAZA_p_ResultTable.Columns[2].ColumnName);
            // A call made while the caller has no transaction leaves none open afterwards.
            Assert.False(callaza_i_sboCompany.InTransaction);

            // Typed: N'..' keeps characters outside the code page; I and D are written as invariant numbers
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "Žltá", "7", 1.25m }, new ArrayList { "nv", "I", "D" });
            Assert.False(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.Equal(new object[] { "0", "", "Žltá!", "8.75" }, callaza_l_clsResult.CALLAZA_p_ResultTable.Rows[0].ItemArray);

            // The overload taking a bool is run here with false; in the next test the same
            // overload with true yields a different missing-procedure message.
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "a", 3 }, false);
            Assert.False(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.Equal("a!", callaza_l_clsResult.CALLAZA_p_ResultTable.Rows[0]["Txt"]);

            // The batch entry point returns the same result shape as the direct calls, so Txt is
            // read from the first row in the same way.
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunBatchSP(callaza_i_sSP, new ArrayList { "b", 4 }, 1, 2);
            Assert.False(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.Equal("b!", callaza_l_clsResult.CALLAZA_p_ResultTable.Rows[0]["Txt"]);

            // Untyped long, decimal, date and bool values are written in SQL form
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { new DateTime(2026, 12, 13, 9, 5, 0), true, 2.5m });
            // The date comes back as text in compact form followed by "!". true goes into Qty and
            // is taken as 1, so Total is 1 × 2.5 = 2.5.
            Assert.Equal(new object[] { "0", "", "20261213 09:05:00!", "2.5" }, callaza_l_clsResult.CALLAZA_p_ResultTable.Rows[0].ItemArray);
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunBatchSP(callaza_i_sSP, new ArrayList { "c", 2L, 1.25m }, 1, 1);
            // The long 2 times 1.25 gives "2.50"; here the server keeps two decimals, unlike the
            // "2.5" above.
            Assert.Equal("2.50", callaza_l_clsResult.CALLAZA_p_ResultTable.Rows[0]["Total"]);
            Assert.False(callaza_i_sboCompany.InTransaction);
        }

        [Fact]
        public void CALLAZA_StoredProc_MissingFailingAndMistypedCallsGiveTheErrorResult()
        {
            CALLAZA_m_GenerateProcedures();
            CALLAZA_StoredProc callaza_l_clsSP = new CALLAZA_StoredProc(callaza_i_clsAddOn, callaza_i_sboCompany);
            CALLAZA_ResultSP callaza_l_clsResult;

            // The procedure's own status and message
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "x", -1 });
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.Equal("ERROR {1}: Negative quantity of x", callaza_l_clsResult.CALLAZA_p_ErrorDescription);
            Assert.Equal(1, callaza_l_clsResult.CALLAZA_p_ResultTable.Rows.Count);

            // Missing procedure: each overload, nothing run
            Assert.Equal("Stored procedure CALLAZA_SP_None does not exist.", callaza_l_clsSP.CALLAZA_m_RunSP("CALLAZA_SP_None", new ArrayList()).CALLAZA_p_ErrorMsg);
            Assert.Equal("Stored procedure CALLAZA_SP_None does not exist.", callaza_l_clsSP.CALLAZA_m_RunSP("CALLAZA_SP_None", new ArrayList(), new ArrayList()).CALLAZA_p_ErrorMsg);
            Assert.Equal("Stored procedure {CALLAZA_SP_None} not exist !", callaza_l_clsSP.CALLAZA_m_RunSP("CALLAZA_SP_None", new ArrayList(), true).CALLAZA_p_ErrorMsg);
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunBatchSP("CALLAZA_SP_None", new ArrayList(), 1, 1);
            // For a missing procedure the batch call marks both the error and the null-rows flags.
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError && callaza_l_clsResult.CALLAZA_p_IsResultTableNullRows);
            Assert.Equal("ERROR {CALLAZA_ERROR !!! }: Stored procedure CALLAZA_SP_None does not exist.", callaza_l_clsResult.CALLAZA_p_ErrorDescription);

            // The server refuses the call: a parameter missing, a text for an INT (untyped and typed V)
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "x" });
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
            // Server-side failures keep the server's own text after a fixed prefix and a line
            // break, so the checks match only the start and the end.
            Assert.StartsWith("Error running stored procedure {CALLAZA_SP_Test} : \r\n", callaza_l_clsResult.CALLAZA_p_ErrorMsg);
            Assert.EndsWith("expects parameter '@Qty', which was not supplied.", callaza_l_clsResult.CALLAZA_p_ErrorMsg);
            Assert.EndsWith("Error converting data type nvarchar to int.", callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "x", "five" }).CALLAZA_p_ErrorMsg);
            Assert.EndsWith("Error converting data type nvarchar to int.", callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "x", "five" }, new ArrayList { "V", "V" }).CALLAZA_p_ErrorMsg);
            // With false the prefix drops "Error running", but the server text still follows the
            // line break.
            Assert.StartsWith("Stored procedure {CALLAZA_SP_Test} : \r\n", callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "x" }, false).CALLAZA_p_ErrorMsg);

            // Typed: a value its type code cannot take, and lists of different lengths
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "x", "five" }, new ArrayList { "NV", "I" });
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.StartsWith("Error running stored procedure {CALLAZA_SP_Test}", callaza_l_clsResult.CALLAZA_p_ErrorMsg);
            // Lists of values and types with different lengths give a dedicated message naming the
            // procedure.
            Assert.Equal("Stored procedure CALLAZA_SP_Test: the number of parameters does not match the number of parameter types.",
                callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "x", 1 }, new ArrayList { "NV" }).CALLAZA_p_ErrorMsg);
            // None of the failing calls above leaves a transaction open.
            Assert.False(callaza_i_sboCompany.InTransaction);

            // The batch run reports a failing call by the error result carrying the server's text
            callaza_l_clsResult = callaza_l_clsSP.CALLAZA_m_RunBatchSP(callaza_i_sSP, new ArrayList { "x" }, 1, 1);
            // The batch call returns the error result with the server's text rather than throwing.
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.EndsWith("which was not supplied.", callaza_l_clsResult.CALLAZA_p_ErrorMsg);
            Assert.False(callaza_i_sboCompany.InTransaction);
        }

        [Fact]
        public void CALLAZA_StoredProc_InTheCallersTransactionLeavesItOpenForTheCaller()
        {
            CALLAZA_m_GenerateProcedures();
            CALLAZA_m_CreateUserTable();
            CALLAZA_StoredProc callaza_l_clsSP = new CALLAZA_StoredProc(callaza_i_clsAddOn, callaza_i_sboCompany);
            CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(callaza_i_sboCompany, callaza_i_sTable);

            // The transaction is started by the test, so only the test may end it; the calls below
            // must neither commit nor roll it back.
            callaza_i_sboCompany.StartTransaction();
            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            Assert.False(callaza_l_clsRecord.CALLAZA_m_Add().CALLAZA_p_IsError);
            Assert.False(callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "a", 1 }).CALLAZA_p_IsError);
            Assert.False(callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "a", 1 }, new ArrayList { "V", "I" }).CALLAZA_p_IsError);
            Assert.False(callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "a", 1 }, true).CALLAZA_p_IsError);
            Assert.False(callaza_l_clsSP.CALLAZA_m_RunBatchSP(callaza_i_sSP, new ArrayList { "a", 1 }, 1, 1).CALLAZA_p_IsError);
            // Failures neither commit nor roll back the caller's work
            Assert.True(callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "a" }).CALLAZA_p_IsError);
            Assert.True(callaza_l_clsSP.CALLAZA_m_RunSP(callaza_i_sSP, new ArrayList { "a" }, true).CALLAZA_p_IsError);
            Assert.True(callaza_l_clsSP.CALLAZA_m_RunBatchSP(callaza_i_sSP, new ArrayList { "a" }, 1, 1).CALLAZA_p_IsError);
            // The transaction is still open after every success and every failure, and the row
            // added before them is still visible inside it.
            Assert.True(callaza_i_sboCompany.InTransaction);
            // Only Code was set, so the row reads Code 1, an empty Name and key, Qty 0 and an
            // empty Note.
            Assert.Equal("1|||0|;", CALLAZA_m_TableRows());

            callaza_i_sboCompany.EndTransaction(SAPbobsCOM.BoWfTransOpt.wf_RollBack);
            // Rolling back removes the row, which shows that none of the procedure calls committed
            // it.
            Assert.Equal("", CALLAZA_m_TableRows());
        }

        [Fact]
        public void CALLAZA_Record_AddsUpdatesAndRemovesAUserTableRowWithItsPrimaryKey()
        {
            CALLAZA_m_CreateUserTable();
            CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(callaza_i_clsAddOn.CALLAZA_p_SboCompany, callaza_i_sTable);

            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            callaza_l_clsRecord.CALLAZA_p_Name = "First";
            // The key is set through its own method, which takes the table name, while U_Qty and
            // U_Note are queued as plain user fields.
            callaza_l_clsRecord.CALLAZA_m_SetUserTablePrimaryKey(callaza_i_sTable, "A100");
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_Qty", "5");
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_Note", "n");
            CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Add();
            Assert.False(callaza_l_clsResult.CALLAZA_p_IsError);
            Assert.Equal("0", callaza_l_clsResult.CALLAZA_p_ErrorCode);
            Assert.Equal("1|First|A100|5|n;", CALLAZA_m_TableRows());
            // The queued fields are cleared once Add succeeds, so a later call does not write them
            // again.
            Assert.Empty(callaza_l_clsRecord.CALLAZA_p_UserFields);

            // Fields not queued and an empty Name keep their stored values
            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_Qty", "7");
            Assert.False(callaza_l_clsRecord.CALLAZA_m_Update().CALLAZA_p_IsError);
            // Only Qty changes, from 5 to 7; Name, key and Note keep the values stored by the add.
            Assert.Equal("1|First|A100|7|n;", CALLAZA_m_TableRows());

            // The DI refusal of a second row with the same Code comes back as its error
            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Add();
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
            // The DI error code comes back as text in the result, not as an exception.
            Assert.Equal("-2035", callaza_l_clsResult.CALLAZA_p_ErrorCode);

            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            Assert.False(callaza_l_clsRecord.CALLAZA_m_Remove().CALLAZA_p_IsError);
            // Remove deletes the row by Code, leaving the table empty.
            Assert.Equal("", CALLAZA_m_TableRows());
        }

        [Fact]
        public void CALLAZA_Record_UnknownTableCodeOrFieldGivesTheErrorResultAndWritesNothing()
        {
            CALLAZA_m_CreateUserTable();
            CALLAZA_Record callaza_l_clsRecord = new CALLAZA_Record(callaza_i_sboCompany, "CALLAZA_TNONE");
            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            CALLAZA_RecordResult callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Add();
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
            // A table name that does not exist is rejected with a message naming the company and
            // the table.
            Assert.Equal("ERROR {CALLAZA}: Company {Example Company s.r.o.}:  UserTable {CALLAZA_TNONE}: Invalid UserTable name !", callaza_l_clsResult.CALLAZA_p_ErrorDescription);

            callaza_l_clsRecord = new CALLAZA_Record(callaza_i_sboCompany, callaza_i_sTable);
            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_Qty", "1");
            Assert.False(callaza_l_clsRecord.CALLAZA_m_Add().CALLAZA_p_IsError);
            // Update and Remove are run through the same loop, so both must reject the unknown
            // Code 9 with the same message.
            foreach (Func<CALLAZA_RecordResult> callaza_l_Operation in new Func<CALLAZA_RecordResult>[] { callaza_l_clsRecord.CALLAZA_m_Update, callaza_l_clsRecord.CALLAZA_m_Remove })
            {
                callaza_l_clsRecord.CALLAZA_p_Code = "9";
                callaza_l_clsResult = callaza_l_Operation();
                Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
                Assert.Equal("Company {Example Company s.r.o.}:  UserTable {CALLAZA_TITEM}:  Code {9} invalid !", callaza_l_clsResult.CALLAZA_p_ErrorMsg);
            }

            // An unknown field and a value its field does not take
            callaza_l_clsRecord.CALLAZA_p_Code = "2";
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_Nope", "x");
            callaza_l_clsResult = callaza_l_clsRecord.CALLAZA_m_Add();
            Assert.True(callaza_l_clsResult.CALLAZA_p_IsError);
            // An unknown field is reported under the code "CALLAZA" rather than a numeric DI code.
            Assert.Equal("CALLAZA", callaza_l_clsResult.CALLAZA_p_ErrorCode);
            Assert.Contains("UserField {U_Nope}", callaza_l_clsResult.CALLAZA_p_ErrorMsg);
            callaza_l_clsRecord.CALLAZA_p_Code = "1";
            // Qty is numeric, so the text "many" is rejected for that field.
            callaza_l_clsRecord.CALLAZA_m_SetUserFieldAndValue("U_Qty", "many");
            Assert.Contains("UserField {U_Qty}", callaza_l_clsRecord.CALLAZA_m_Update().CALLAZA_p_ErrorMsg);
            // The failed add and update wrote nothing; the row still holds the Qty 1 from the
            // first add.
            Assert.Equal("1|||1|;", CALLAZA_m_TableRows());
            // After the failed update both the queued values and Code are reset.
            Assert.Empty(callaza_l_clsRecord.CALLAZA_p_UserValues);
            Assert.Equal("", callaza_l_clsRecord.CALLAZA_p_Code);
        }

        [Fact]
        public void CALLAZA_DataSupply_ReadsRowsOfSqlTextAndOfARecordsetAndRunsStatementsWithoutRows()
        {
            CALLAZA_m_CreateUserTable();
            using (CALLAZA_DataSupply callaza_l_clsData = new CALLAZA_DataSupply(callaza_i_sboCompany, "SELECT TableID, FieldID, AliasID FROM CUFD ORDER BY FieldID"))
            {
                // The three rows are the three user fields just created on the empty table.
                Assert.Equal(3, callaza_l_clsData.CALLAZA_p_Rows.Count);
                // By name, and (as the matrix fills its rows) by a column of another row
                string callaza_l_sRead = "";
                CALLAZA_Column callaza_l_clsFieldID = null;
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsData.CALLAZA_p_Rows)
                {
                    // A column taken from the first row is used as the index into every later row,
                    // the same way the matrix fills its rows.
                    if (callaza_l_clsFieldID == null) callaza_l_clsFieldID = callaza_l_clsRow.CALLAZA_p_Columns["FieldID"];
                    callaza_l_sRead += callaza_l_clsRow.CALLAZA_p_Columns[callaza_l_clsFieldID].CALLAZA_p_Value + " U_" + callaza_l_clsRow.CALLAZA_p_Columns["AliasID"].CALLAZA_p_Value + ",";
                }
                // Field IDs run 0, 1, 2 in creation order, and the alias is stored without its U_
                // prefix.
                Assert.Equal("0 U_CALLAZA_ITEM,1 U_Qty,2 U_Note,", callaza_l_sRead);
            }

            // A statement that returns no rows still runs, and leaves an empty row list.
            using (CALLAZA_DataSupply callaza_l_clsData = new CALLAZA_DataSupply(callaza_i_sboCompany, "DELETE FROM CUFD"))
                Assert.Equal(0, callaza_l_clsData.CALLAZA_p_Rows.Count);

            SAPbobsCOM.Recordset callaza_l_sboRecordset = (SAPbobsCOM.Recordset)callaza_i_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            // The count sees the DELETE above, so the single column reads 0.
            callaza_l_sboRecordset.DoQuery("SELECT COUNT(*) AS cnt FROM CUFD");
            // This constructor reads an already executed recordset instead of running SQL text.
            using (CALLAZA_DataSupply callaza_l_clsData = new CALLAZA_DataSupply(callaza_l_sboRecordset))
            {
                foreach (CALLAZA_Row callaza_l_clsRow in callaza_l_clsData.CALLAZA_p_Rows)
                    foreach (CALLAZA_Column callaza_l_clsColumn in callaza_l_clsRow.CALLAZA_p_Columns)
                        Assert.Equal("cnt=0", callaza_l_clsColumn.CALLAZA_p_Name + "=" + callaza_l_clsColumn.CALLAZA_p_Value);
                Assert.Equal(1, callaza_l_clsData.CALLAZA_p_Rows.Count);
            }

            // Invalid SQL throws straight from the constructor, carrying the server's message,
            // instead of returning an empty reader.
            Exception callaza_l_exError = Assert.ThrowsAny<Exception>(() => new CALLAZA_DataSupply(callaza_i_sboCompany, "SELECT Nope FROM CUFD"));
            Assert.EndsWith("[SQL Server]Invalid column name 'Nope'.", callaza_l_exError.Message);
        }
    }
}
