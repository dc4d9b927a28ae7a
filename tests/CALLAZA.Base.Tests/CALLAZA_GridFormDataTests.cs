/*
 * Exercises the grid wrapper CALLAZA_Matrix, the grid collection CALLAZA_Matrixes and the record
 * processor CALLAZA_FormDataProcess on one form, checking results both through the wrappers and
 * directly through the client and DI objects. xUnit builds a new instance for each test, so the
 * constructor runs every time: it sets up the English host, hooks a form loader, creates the user
 * table CALLAZA_TNOTE with its fields and opens CALLAZA_GRIDTEST. Dispose disconnects the company
 * and puts the thread culture back. The cached form, grid "mtx" and item collection are shared by
 * the helpers, which fill the grid from a DataTable, read cells as shown, type into edit items and
 * fetch stored records by their padded code.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using CALLAZA.Base.Form;
using CALLAZA.Base.Record;
using CALLAZA.Example;
using Xunit;
using DI = SAPbobsCOM;
using UI = SAPbouiCOM;

namespace CALLAZA.Base.Tests
{
    /// <summary>
    /// Grids (CALLAZA_Matrix, CALLAZA_Matrixes) and form records (CALLAZA_FormDataProcess) on the form
    /// CALLAZA_GRIDTEST (Data/Forms/EN), opened through the example add-on on the stand-in client
    /// </summary>
    public class CALLAZA_GridFormDataTests : IDisposable
    {
        /// <summary>
        /// Add-on used only by these tests: it passes "A" to the base constructor and hooks the
        /// form loader so that CALLAZA_GRIDTEST opens as a plain CALLAZA_Form.
        /// </summary>
        private class CALLAZA_GridAddOn : CALLAZA_ExampleAddOn
        {
            public CALLAZA_GridAddOn() : base("A") { }

            protected override CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
            {
                // The == comparison is ordinal and case-sensitive, so only this exact name builds
                // the plain form; every other name goes on to the base loader with the same
                // arguments.
                if (callaza_a_sFormName == "CALLAZA_GRIDTEST") return new CALLAZA_Form(this, callaza_a_sFormName, callaza_a_ParentObject);
                return base.CALLAZA_m_LoaderCallazaForms(callaza_a_sFormName, callaza_a_ParentObject);
            }
        }

        private const string TABLE = "CALLAZA_TNOTE";
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the culture from
        /// before CALLAZA_m_SetUpHost and the add-on start; Dispose writes it back so that a
        /// culture changed during a test does not stay on the thread.
        /// </summary>
        private readonly System.Globalization.CultureInfo callaza_i_ci = System.Threading.Thread.CurrentThread.CurrentCulture;
        private readonly CALLAZA_GridAddOn callaza_i_a;
        private readonly CALLAZA_Form callaza_i_f;
        private readonly UI.Form callaza_i_sbo;
        private readonly CALLAZA_Matrix callaza_i_m;
        private readonly CALLAZA_Items callaza_i_it;

        /// <summary>
        /// The order matters: host first, then the add-on, then the table and its fields, and only
        /// then the form whose items and columns read from that table.
        /// </summary>
        public CALLAZA_GridFormDataTests()
        {
            CALLAZA_ExampleProgram.CALLAZA_m_SetUpHost(UI.BoLanguages.ln_English);
            callaza_i_a = new CALLAZA_GridAddOn();
            callaza_i_a.CALLAZA_p_AddOnVersion = "1.0.0";
            callaza_i_a.CALLAZA_m_HandleUserForms(true);

            // The user table the form's items and columns are mapped to; U_CALLAZA_NOTE keeps the raw key
            DI.Company callaza_l_co = callaza_i_a.CALLAZA_p_SboCompany;
            // GetBusinessObject returns an untyped object, cast here to the metadata object for a
            // new user table; Add returns 0 on success, and the assert stops the test here if the
            // set-up fails.
            var callaza_l_t = (DI.UserTablesMD)callaza_l_co.GetBusinessObject(DI.BoObjectTypes.oUserTables);
            callaza_l_t.TableName = TABLE;
            callaza_l_t.TableDescription = "Notes";
            Assert.Equal(0, callaza_l_t.Add());
            // Each entry is "FieldName:type"; the part after the colon is parsed and cast to
            // DI.BoFieldTypes, which is why U_Qty and U_Day come back later as a double and a
            // DateTime while the other fields hold text.
            foreach (string callaza_l_x in new[] { "CALLAZA_NOTE:0", "Note:0", "Qty:4", "Day:3", "Kind:0", "Name:0" })
            {
                var callaza_l_fd = (DI.UserFieldsMD)callaza_l_co.GetBusinessObject(DI.BoObjectTypes.oUserFields);
                callaza_l_fd.TableName = TABLE;
                // Split(':')[0] takes the name, e.g. "Qty" from "Qty:4"; later reads address it as
                // U_Qty.
                callaza_l_fd.Name = callaza_l_x.Split(':')[0];
                callaza_l_fd.Description = callaza_l_fd.Name;
                callaza_l_fd.Type = (DI.BoFieldTypes)int.Parse(callaza_l_x.Split(':')[1]);
                // Float fields get the sum subtype and alpha fields a 50-character size; other
                // types keep their defaults.
                if (callaza_l_fd.Type == DI.BoFieldTypes.db_Float) callaza_l_fd.SubType = DI.BoFldSubTypes.st_Sum;
                if (callaza_l_fd.Type == DI.BoFieldTypes.db_Alpha) callaza_l_fd.EditSize = 50;
                Assert.Equal(0, callaza_l_fd.Add());
            }

            // Null parent object; the loader override above turns this name into a CALLAZA_Form.
            callaza_i_f = callaza_i_a.CALLAZA_m_CreateForm("CALLAZA_GRIDTEST", null);
            callaza_i_sbo = callaza_i_f.CALLAZA_p_SboForm;
            // The collection is indexed by grid UID; "mtx" is the grid most tests use, while
            // "mtx2" is touched only by the grid-switching test.
            callaza_i_m = callaza_i_f.CALLAZA_p_Matrixes["mtx"];
            callaza_i_it = callaza_i_f.CALLAZA_p_Items;
        }

        /// <summary>
        /// xUnit calls this after each test, whether it passed or failed.
        /// </summary>
        public void Dispose()
        {
            callaza_i_a.CALLAZA_m_CompanyDisconnect();
            System.Threading.Thread.CurrentThread.CurrentCulture = callaza_i_ci;
        }

        #region helpers
        /// <summary>Appends numbered rows "name;amount;day" to the grid</summary>
        private void Fill(params string[] callaza_a_sRows)
        {
            // The columns are added without a type, so each is a string column; their names equal
            // the grid column UIDs, which is how the grid matches them.
            DataTable callaza_l_dt = new DataTable();
            foreach (string callaza_l_x in new[] { "colName", "colAmt", "colDay" }) callaza_l_dt.Columns.Add(callaza_l_x);
            // Split keeps trailing empty parts, so "Anna;1;" gives "Anna", "1" and "" for the
            // three columns, and the day cell stays empty in the grid.
            foreach (string callaza_l_x in callaza_a_sRows) callaza_l_dt.Rows.Add(callaza_l_x.Split(';'));
            // true asks for numbering, so "#" is written as 1, 2, … in the order the rows are
            // added.
            callaza_i_m.CALLAZA_m_SetMatrixFromDataTable(callaza_l_dt, true);
        }

        /// <summary>A column of the grid as the client shows it, row by row</summary>
        private string[] Cells(string callaza_a_sColumnUID)
        {
            // Reads the client matrix directly, bypassing the wrapper, so that the wrapper's own
            // reads are checked against what the client shows.
            UI.Column callaza_l_c = callaza_i_m.CALLAZA_p_SboMatrix.Columns.Item(callaza_a_sColumnUID);
            // Client rows are 1-based, so the range runs from 1 to RowCount; an empty grid gives
            // an empty array.
            return Enumerable.Range(1, callaza_i_m.CALLAZA_p_SboMatrix.RowCount)
                .Select(r => ((UI.EditText)callaza_l_c.Cells.Item(r).Specific).String).ToArray();
        }

        /// <summary>
        /// Lets expected values be written inline; boxed ints and strings compare with Equals, so
        /// A(1) equals a row list holding 1.
        /// </summary>
        private static object[] A(params object[] callaza_a_o) { return callaza_a_o; }

        /// <summary>
        /// Copies the wrapper's selected row numbers into an array, because Assert.Equal compares
        /// arrays element by element and in order.
        /// </summary>
        private object[] Sel() { return callaza_i_m.CALLAZA_m_GetSelectedRows().ToArray(); }

        /// <summary>The user types into an edit item</summary>
        private void TypeIn(string callaza_a_sItemUID, string callaza_a_sValue)
        {
            ((UI.EditText)callaza_i_sbo.Items.Item(callaza_a_sItemUID).Specific).String = callaza_a_sValue;
        }

        /// <summary>
        /// Codes are stored padded to eight digits, e.g. "00000001" for the raw key "1", so callers
        /// pass the padded form.
        /// </summary>
        private DI.UserTable Record(string callaza_a_sCode)
        {
            DI.UserTable callaza_l_t = callaza_i_a.CALLAZA_p_SboCompany.UserTables.Item(TABLE);
            // GetByKey moves the table object onto the record and reports whether the record
            // exists; returning null lets a test assert that a deleted record is gone.
            return callaza_l_t.GetByKey(callaza_a_sCode) ? callaza_l_t : null;
        }

        private static object Field(DI.UserTable callaza_a_sboTable, string callaza_a_sField)
        {
            // Value is typed by the field: a string for alpha fields, a double for U_Qty and a
            // DateTime for U_Day, as the asserts compare.
            return callaza_a_sboTable.UserFields.Fields.Item(callaza_a_sField).Value;
        }
        #endregion

        #region CALLAZA_Matrix, CALLAZA_Matrixes
        /// <summary>
        /// Rows 1 to 4 hold Anna, Bob, anna and Annabel, so that case-sensitive, case-insensitive
        /// and prefix matches can be told apart.
        /// </summary>
        [Fact]
        public void CALLAZA_Matrix_FindsAndSelectsRowsEqualToOrContainingAValue()
        {
            Fill("Anna;1;", "Bob;2;", "anna;3;", "Annabel;4;");

            // Equal: exact and case-sensitive, by column UID or position
            Assert.Equal(A(1), callaza_i_m.CALLAZA_m_GetRowsEqualValue("colName", "Anna").ToArray());
            // By position: 2 is colAmt, counted after "#" and colName, and only row 2 holds
            // exactly "2".
            Assert.Equal(A(2), callaza_i_m.CALLAZA_m_GetRowsEqualValue(2, "2").ToArray());
            // Equality allows no partial match: "Ann" is a prefix of three names but equal to none
            // of them.
            Assert.Empty(callaza_i_m.CALLAZA_m_GetRowsEqualValue("colName", "Ann"));
            // Containing: case-insensitive anywhere in the cell, first row found, 0 when none; an empty value finds none
            Assert.Equal(1, callaza_i_m.CALLAZA_m_GetRowContainValue("colName", "aNN"));
            // Trace: "annab" matches only Annabel (row 4) once case is ignored; "nna" hits Anna
            // first; "BEL" is again only in row 4; "annabella" is longer than every cell, so the
            // result is 0.
            Assert.Equal(4, callaza_i_m.CALLAZA_m_GetRowContainValue("colName", "annab"));
            Assert.Equal(1, callaza_i_m.CALLAZA_m_GetRowContainValue("colName", "nna"));
            Assert.Equal(4, callaza_i_m.CALLAZA_m_GetRowContainValue("colName", "BEL"));
            Assert.Equal(0, callaza_i_m.CALLAZA_m_GetRowContainValue("colName", "annabella"));
            Assert.Equal(0, callaza_i_m.CALLAZA_m_GetRowContainValue("colName", ""));

            // Equality is case-sensitive, so "anna" selects only row 3, and that selection is
            // still in place for the next step.
            callaza_i_m.CALLAZA_m_SelectRowsEqualValue("colName", "anna");
            Assert.Equal(A(3), Sel());
            // Selecting the row that contains a value first clears the selection
            callaza_i_m.CALLAZA_m_SelectRowContainValue("colName", "b");
            // Bob and Annabel both contain "b", but only row 2, the first match, ends up selected,
            // and row 3 from before is gone.
            Assert.Equal(A(2), Sel());
            // The empty value finds no row, yet the earlier selection of row 2 is still cleared.
            callaza_i_m.CALLAZA_m_SelectRowContainValue("colName", "");
            Assert.Empty(callaza_i_m.CALLAZA_m_GetSelectedRows());

            // An unknown column UID raises a plain Exception rather than a narrower type; its
            // message starts with the class name and the grid UID in braces.
            Exception callaza_l_e = Assert.Throws<Exception>(() => callaza_i_m.CALLAZA_m_GetRowsEqualValue("colNone", "x"));
            Assert.StartsWith("CALLAZA_Matrix :: {mtx} ", callaza_l_e.Message);
        }

        [Fact]
        public void CALLAZA_Matrix_SelectsRowsReadsTheSelectionAndSetsSelectionModes()
        {
            // Reading the selection of an empty grid gives an empty list, not null.
            Assert.Empty(callaza_i_m.CALLAZA_m_GetSelectedRows());
            Fill("A;1;", "B;2;", "C;3;", "D;4;");
            UI.Matrix callaza_l_sm = callaza_i_m.CALLAZA_p_SboMatrix;

            // All four filled rows get selected; the selection is then cleared through the client
            // directly, so the next step starts empty.
            callaza_i_m.CALLAZA_m_SelectAllRows();
            Assert.Equal(A(1, 2, 3, 4), Sel());
            callaza_l_sm.ClearSelections();
            // Read back in row order
            callaza_i_m.CALLAZA_m_SelectRows(new ArrayList { 4, 2 });
            // Rows 4 and 2 were asked for in that order, yet they come back as 2, 4.
            Assert.Equal(A(2, 4), Sel());

            // The wrapper sets the client's SelectionMode, which the asserts read back from the
            // client matrix.
            callaza_i_m.CALLAZA_m_SelectionModeSingle();
            Assert.Equal(UI.BoMatrixSelect.ms_Single, callaza_l_sm.SelectionMode);
            // In single mode, selecting 1 and then 3 leaves only the last one, row 3.
            callaza_i_m.CALLAZA_m_SelectRows(new ArrayList { 1, 3 });
            Assert.Equal(A(3), Sel());
            callaza_i_m.CALLAZA_m_SelectionModeNone();
            Assert.Equal(UI.BoMatrixSelect.ms_None, callaza_l_sm.SelectionMode);
            callaza_i_m.CALLAZA_m_SelectionModeAuto();
            Assert.Equal(UI.BoMatrixSelect.ms_Auto, callaza_l_sm.SelectionMode);
        }

        [Fact]
        public void CALLAZA_Matrix_ReturnsRecordsAndRecordAndCellValuesRawAndConverted()
        {
            // With no rows, the records call gives null rather than an empty table.
            Assert.Null(callaza_i_m.CALLAZA_m_GetRecords());
            Fill("Anna;2.5;20240315", "Bob;4;");

            DataTable callaza_l_all = callaza_i_m.CALLAZA_m_GetRecords();
            // The table has one column per grid column, "#" included, each named by its UID.
            Assert.Equal(new[] { "#", "colName", "colAmt", "colDay" }, callaza_l_all.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
            // The caption carries the data source the column is bound to.
            Assert.Equal("udsName", callaza_l_all.Columns["colName"].Caption);
            // Values come back as the shown text: "2.5" stays a string and is not converted.
            Assert.Equal(A("1", "Anna", "2.5", "20240315"), callaza_l_all.Rows[0].ItemArray);
            Assert.Equal(A("2", "Bob", "4", ""), callaza_l_all.Rows[1].ItemArray);
            // The ArrayList lists the row numbers to copy; the single-row call below gives the
            // same table shape for one row.
            Assert.Equal(A("2", "Bob", "4", ""), callaza_i_m.CALLAZA_m_GetRecords(new ArrayList { 2 }).Rows.Cast<DataRow>().Single().ItemArray);
            Assert.Equal(A("1", "Anna", "2.5", "20240315"), callaza_i_m.CALLAZA_m_GetRecord(1).Rows.Cast<DataRow>().Single().ItemArray);

            Assert.Equal(A("2", "Bob", "4", ""), callaza_i_m.CALLAZA_m_GetRecordValues(2).ToArray());
            // Columns can be named by UID or by position in one list; position 2 is colAmt, so row
            // 1 gives Anna and 2.5.
            Assert.Equal(A("Anna", "2.5"), callaza_i_m.CALLAZA_m_GetCellsValues(new ArrayList { "colName", 2 }, 1).ToArray());
            // Setting a cell keeps the other cells of its row
            callaza_i_m.CALLAZA_m_SetCellValue("colAmt", 2, " 1e3");
            // " 1e3" is stored verbatim, leading space included, while Bob and the empty day stay
            // as they were.
            Assert.Equal(A("2", "Bob", " 1e3", ""), callaza_i_m.CALLAZA_m_GetRecordValues(2).ToArray());
            Assert.Equal(" 1e3", callaza_i_m.CALLAZA_m_GetCellValue("colAmt", 2));
            // The converted read parses the raw text as a number, exponent included, and returns
            // 1000; here column position 2 is again colAmt.
            Assert.Equal("1000", callaza_i_m.CALLAZA_m_GetCellValueConverted(2, 2));
        }

        [Fact]
        public void CALLAZA_Matrix_FillsFromSqlDataTableAndDataRowsWithAndWithoutNumbering()
        {
            // Records are written directly through the DI user table, code 00000002 first, so the
            // ORDER BY in the query is what puts Anna first.
            DI.UserTable callaza_l_t = callaza_i_a.CALLAZA_p_SboCompany.UserTables.Item(TABLE);
            foreach (string callaza_l_x in new[] { "00000002;Bob;4;20240316", "00000001;Anna;2.5;20240315" })
            {
                string[] callaza_l_s = callaza_l_x.Split(';');
                // Code and Name get the same key.
                callaza_l_t.Code = callaza_l_t.Name = callaza_l_s[0];
                // Index 0 of the name array is a placeholder, so that i = 1..3 lines up with the
                // split parts name, quantity and day.
                for (int i = 1; i < 4; i++) callaza_l_t.UserFields.Fields.Item(new[] { "", "U_Name", "U_Qty", "U_Day" }[i]).Value = callaza_l_s[i];
                Assert.Equal(0, callaza_l_t.Add());
            }

            // SQL: columns match by grid column UID or by data source; dates and numbers are converted; always numbered
            callaza_i_m.CALLAZA_m_SetMatrixFromDataSupply("SELECT U_Name AS colName, U_Qty AS udsAmt, U_Day AS colDay FROM [@CALLAZA_TNOTE] ORDER BY Code");
            Assert.Equal(new[] { "1", "2" }, Cells("#"));
            Assert.Equal(new[] { "Anna", "Bob" }, Cells("colName"));
            Assert.Equal(new[] { "2.5", "4" }, Cells("colAmt"));
            Assert.Equal(new[] { "20240315", "20240316" }, Cells("colDay"));

            DataTable callaza_l_dt = new DataTable();
            // Only udsAmt is typed, as decimal, to check number conversion; "#" carries its own
            // values, and "Other" matches no grid column and is ignored.
            foreach (string callaza_l_x in new[] { "#", "colName", "udsAmt", "Other" }) callaza_l_dt.Columns.Add(callaza_l_x, callaza_l_x == "udsAmt" ? typeof(decimal) : typeof(string));
            callaza_l_dt.Rows.Add("10", "Cyril", 1234.5m, "x");
            callaza_l_dt.Rows.Add("20", "Dana", 7m, "y");
            callaza_i_m.CALLAZA_m_Clear();
            // Without numbering the row-number column keeps what the source gives
            callaza_i_m.CALLAZA_m_SetMatrixFromDataTable(callaza_l_dt, false);
            Assert.Equal(new[] { "10", "20" }, Cells("#"));
            // The decimal 1234.5m is shown as "1234.5" and 7m as "7", with no trailing zeros.
            Assert.Equal(new[] { "1234.5", "7" }, Cells("colAmt"));
            callaza_i_m.CALLAZA_m_Clear();
            // With numbering on, the source values 10 and 20 are replaced by 1 and 2.
            callaza_i_m.CALLAZA_m_SetMatrixFromDataTable(callaza_l_dt, true);
            Assert.Equal(new[] { "1", "2" }, Cells("#"));
            Assert.Equal(new[] { "Cyril", "Dana" }, Cells("colName"));

            callaza_i_m.CALLAZA_m_Clear();
            // Each call appends: Dana comes in numbered as 1, then Cyril, added without numbering,
            // keeps the 10 from its source row.
            callaza_i_m.CALLAZA_m_SetMatrixFromDataRows(callaza_l_dt.Select("colName = 'Dana'"), true);
            callaza_i_m.CALLAZA_m_SetMatrixFromDataRows(callaza_l_dt.Select("colName = 'Cyril'"), false);
            Assert.Equal(new[] { "1", "10" }, Cells("#"));
            Assert.Equal(new[] { "Dana", "Cyril" }, Cells("colName"));

            // A source with no column of the grid adds nothing
            callaza_i_m.CALLAZA_m_SetMatrixFromDataTable(callaza_l_dt.DefaultView.ToTable(false, "Other"), true);
            Assert.Equal(2, callaza_i_m.CALLAZA_m_RowsCount());
        }

        [Fact]
        public void CALLAZA_Matrix_AddsDeletesAndClearsRowsKeepingTheRowNumbers()
        {
            Fill("A;1;", "B;2;", "C;3;", "D;4;");
            // The added row does not take the values of the row loaded last
            callaza_i_m.CALLAZA_m_GetLineData(4);
            // The new blank row is numbered 5.
            callaza_i_m.CALLAZA_m_AddRow();
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, Cells("#"));
            Assert.Equal(new[] { "A", "B", "C", "D", "" }, Cells("colName"));

            // Deleting row 2 renumbers the rest: C, D and the blank row move up to 2, 3 and 4.
            callaza_i_m.CALLAZA_m_DeleteRow(2);
            Assert.Equal(new[] { "1", "2", "3", "4" }, Cells("#"));
            Assert.Equal(new[] { "A", "C", "D", "" }, Cells("colName"));
            // Both numbers refer to the rows as they stood before this call: 1 is A and 3 is D,
            // which leaves C and the blank row, renumbered 1 and 2.
            callaza_i_m.CALLAZA_m_DeleteRows(new ArrayList { 1, 3 });
            Assert.Equal(new[] { "1", "2" }, Cells("#"));
            Assert.Equal(new[] { "C", "" }, Cells("colName"));

            // Deleting every row leaves one blank row
            callaza_i_m.CALLAZA_m_DeleteRows(new ArrayList { 1, 2 });
            Assert.Equal(new[] { "1" }, Cells("#"));
            // A single filled row is then deleted: its cells are emptied and its number 1 stays.
            callaza_i_m.CALLAZA_m_SetCellValue("colName", 1, "E");
            callaza_i_m.CALLAZA_m_DeleteRow(1);
            Assert.Equal(new[] { "" }, Cells("colName"));
            Assert.Equal(new[] { "1" }, Cells("#"));

            // Unlike deleting, Clear leaves no row at all.
            callaza_i_m.CALLAZA_m_Clear();
            Assert.Equal(0, callaza_i_m.CALLAZA_m_RowsCount());
        }

        [Fact]
        public void CALLAZA_Matrixes_ShowsOneGridAndRefusesAnUnknownNameOrIndex()
        {
            CALLAZA_Matrixes callaza_l_ms = callaza_i_f.CALLAZA_p_Matrixes;
            UI.Item callaza_l_i1 = callaza_i_sbo.Items.Item("mtx");
            UI.Item callaza_l_i2 = callaza_i_sbo.Items.Item("mtx2");

            // Switching shows the named grid and hides the other one; the call accepts either a
            // UID string or a CALLAZA_Matrix object.
            callaza_l_ms.CALLAZA_m_SwitchMatrixEnable("mtx2");
            Assert.False(callaza_l_i1.Visible);
            Assert.True(callaza_l_i2.Visible);
            callaza_l_ms.CALLAZA_m_SwitchMatrixEnable(callaza_l_ms[0]);
            Assert.True(callaza_l_i1.Visible);
            Assert.False(callaza_l_i2.Visible);
            // Index 0 and the UID "mtx" give the same wrapper object.
            Assert.Same(callaza_i_m, callaza_l_ms[0]);

            // UID lookup is case-sensitive, so "MTX" is not found; both kinds of failure throw
            // IndexOutOfRangeException with the key in the message.
            Assert.Equal("No matrix with this ID in the collection {MTX} !", Assert.Throws<IndexOutOfRangeException>(() => callaza_l_ms["MTX"]).Message);
            // With two grids the valid indexes are 0 and 1, so both 2 and -1 are refused.
            Assert.Equal("Matrix index out of range [2] !", Assert.Throws<IndexOutOfRangeException>(() => callaza_l_ms[2]).Message);
            Assert.Throws<IndexOutOfRangeException>(() => callaza_l_ms[-1]);
        }
        #endregion

        #region CALLAZA_FormDataProcess
        [Fact]
        public void CALLAZA_FormDataProcess_InsertsAndEstablishesRecordsWithTheNewPrimaryKey()
        {
            CALLAZA_FormDataProcess callaza_l_p = new CALLAZA_FormDataProcess(callaza_i_f);
            CALLAZA_AdditiveValues callaza_l_add = new CALLAZA_AdditiveValues();
            // Entries are keyed by table name: one entry for CALLAZA_TNOTE and one for another
            // table.
            callaza_l_add.CALLAZA_m_Add(TABLE, "U_Kind", "X");
            callaza_l_add.CALLAZA_m_Add("CALLAZA_OTHER", "U_Note", "not this table");
            TypeIn("txtNote", "First");
            TypeIn("txtQty", "12.5");
            // The date is typed as yyyymmdd text and is stored as a DateTime.
            TypeIn("txtDate", "20240315");
            ((UI.ComboBox)callaza_i_sbo.Items.Item("cmbKind").Specific).Select("B");
            string callaza_l_k;

            // The new key comes back raw through the out parameter as "1"; the record is stored
            // under the eight-digit code 00000001, Name gets that code too, and U_CALLAZA_NOTE
            // keeps "1".
            CALLAZA_RecordResult callaza_l_r = callaza_l_p.CALLAZA_m_RecordInsert(TABLE, out callaza_l_k, callaza_i_it, callaza_l_add);
            Assert.False(callaza_l_r.CALLAZA_p_IsError);
            Assert.Equal("1", callaza_l_k);
            // A plain insert leaves the only-established flag false.
            Assert.False(callaza_l_p.CALLAZA_p_RecordOnlyEstablished);
            DI.UserTable callaza_l_rec = Record("00000001");
            Assert.Equal("00000001", callaza_l_rec.Name);
            Assert.Equal("1", Field(callaza_l_rec, "U_CALLAZA_NOTE"));
            Assert.Equal("First", Field(callaza_l_rec, "U_Note"));
            // The typed text "12.5" lands as the double 12.5.
            Assert.Equal(12.5, Field(callaza_l_rec, "U_Qty"));
            Assert.Equal(new DateTime(2024, 3, 15), Field(callaza_l_rec, "U_Day"));
            // Additive values come after the items
            Assert.Equal("X", Field(callaza_l_rec, "U_Kind"));

            TypeIn("txtNote", "Second");
            // Establish with no additive values: the next key is "2", the combo's "B" reaches
            // U_Kind unchanged, and the flag turns true.
            callaza_l_r = callaza_l_p.CALLAZA_m_RecordEstablish(TABLE, out callaza_l_k, callaza_i_it, null);
            Assert.False(callaza_l_r.CALLAZA_p_IsError);
            Assert.Equal("2", callaza_l_k);
            Assert.True(callaza_l_p.CALLAZA_p_RecordOnlyEstablished);
            callaza_l_rec = Record("00000002");
            Assert.Equal("Second", Field(callaza_l_rec, "U_Note"));
            Assert.Equal("B", Field(callaza_l_rec, "U_Kind"));
            // A later plain insert is no longer only established
            callaza_l_p.CALLAZA_m_RecordInsert(TABLE, out callaza_l_k, callaza_i_it, null);
            // The flag follows the last call made, not the record.
            Assert.False(callaza_l_p.CALLAZA_p_RecordOnlyEstablished);
        }

        [Fact]
        public void CALLAZA_FormDataProcess_UpdatesFromItemsAndGridRowAndDeletesRecords()
        {
            CALLAZA_FormDataProcess callaza_l_p = new CALLAZA_FormDataProcess(callaza_i_f);
            TypeIn("txtNote", "First");
            TypeIn("txtQty", "1");
            string callaza_l_k;
            // Creates record 00000001 with the raw key "1".
            callaza_l_p.CALLAZA_m_RecordEstablish(TABLE, out callaza_l_k, callaza_i_it, null);

            TypeIn("txtNote", "Changed");
            // Update takes the raw key, and it also resets the only-established flag.
            CALLAZA_RecordResult callaza_l_r = callaza_l_p.CALLAZA_m_RecordUpdate(TABLE, callaza_l_k, callaza_i_it, null);
            Assert.False(callaza_l_r.CALLAZA_p_IsError);
            Assert.False(callaza_l_p.CALLAZA_p_RecordOnlyEstablished);
            Assert.Equal("Changed", Field(Record("00000001"), "U_Note"));

            // A grid row writes its mapped columns; fields mapped to no column keep their values
            Fill("Row one;7.5;20240401", "Row two;8;20240402");
            CALLAZA_AdditiveValues callaza_l_add = new CALLAZA_AdditiveValues();
            callaza_l_add.CALLAZA_m_Add(TABLE, "U_Kind", "X");
            // Takes row 2 of the grid, the raw key "1" and the grid's column map; the additive
            // value is applied as it is for inserts.
            callaza_l_r = callaza_l_p.CALLAZA_m_RecordUpdateFromMatrixRow(2, TABLE, "1", callaza_i_m.CALLAZA_p_ColumnsMtx, callaza_l_add);
            Assert.False(callaza_l_r.CALLAZA_p_IsError);
            DI.UserTable callaza_l_rec = Record("00000001");
            Assert.Equal("Row two", Field(callaza_l_rec, "U_Name"));
            // The grid text "8" is stored as the double 8.0, and "20240402" as a DateTime.
            Assert.Equal(8.0, Field(callaza_l_rec, "U_Qty"));
            Assert.Equal(new DateTime(2024, 4, 2), Field(callaza_l_rec, "U_Day"));
            Assert.Equal("X", Field(callaza_l_rec, "U_Kind"));
            // U_Note has no grid column, so the value set by the earlier update stays.
            Assert.Equal("Changed", Field(callaza_l_rec, "U_Note"));

            // Delete takes the raw key, and the record is gone afterwards.
            Assert.False(callaza_l_p.CALLAZA_m_RecordDelete(TABLE, "1").CALLAZA_p_IsError);
            Assert.Null(Record("00000001"));
            // An unknown key gives an error result
            callaza_l_r = callaza_l_p.CALLAZA_m_RecordDelete(TABLE, "1");
            Assert.True(callaza_l_r.CALLAZA_p_IsError);
            // The message names the padded code, 00000001, not the raw key.
            Assert.Contains("Code {00000001} invalid", callaza_l_r.CALLAZA_p_ErrorMsg);
            // Updating a key with no record also gives an error result rather than an exception.
            Assert.True(callaza_l_p.CALLAZA_m_RecordUpdate(TABLE, "7", callaza_i_it, null).CALLAZA_p_IsError);
        }

        [Fact]
        public void CALLAZA_FormDataProcess_TestsMandatoryItemsInAddAndUpdateMode()
        {
            CALLAZA_FormDataProcess callaza_l_p = new CALLAZA_FormDataProcess(callaza_i_f);
            string callaza_l_s;
            // Other modes check nothing
            Assert.True(callaza_l_p.CALLAZA_m_TestMandatoryItems(out callaza_l_s));
            Assert.True(callaza_l_p.CALLAZA_m_TestMandatoryItemsU(out callaza_l_s));
            Assert.Equal("", callaza_l_s);

            callaza_i_sbo.Mode = UI.BoFormMode.fm_ADD_MODE;
            Assert.False(callaza_l_p.CALLAZA_m_TestMandatoryItems(out callaza_l_s));
            // In add mode with nothing filled, all four mandatory items are named by caption, each
            // followed by ". ", after the title.
            Assert.Equal("Fill in the mandatory fields:Note. Quantity. Kind. Reference. ", callaza_l_s);
            Assert.False(callaza_l_p.CALLAZA_m_TestMandatoryItemsU(out callaza_l_s));
            // The U variant gives the same text while nothing is filled.
            Assert.Equal("Fill in the mandatory fields:Note. Quantity. Kind. Reference. ", callaza_l_s);

            // A number shown as zero is missing only for the variant reading the shown text by type
            callaza_i_sbo.Mode = UI.BoFormMode.fm_UPDATE_MODE;
            TypeIn("txtNote", "N");
            // With Note, Kind and Reference filled, only Quantity can differ between the two
            // variants.
            TypeIn("txtQty", "0,00");
            ((UI.ComboBox)callaza_i_sbo.Items.Item("cmbKind").Specific).Select("A");
            TypeIn("txtRef", "R1");
            Assert.True(callaza_l_p.CALLAZA_m_TestMandatoryItems(out callaza_l_s));
            Assert.Equal("", callaza_l_s);
            Assert.False(callaza_l_p.CALLAZA_m_TestMandatoryItemsU(out callaza_l_s));
            Assert.Equal("Fill in the mandatory fields:Quantity. ", callaza_l_s);
            // A non-zero amount written with a space and a decimal comma satisfies the U variant.
            TypeIn("txtQty", "1 250,50");
            Assert.True(callaza_l_p.CALLAZA_m_TestMandatoryItemsU(out callaza_l_s));

            // An item bound to a company table (no user data source) is missing when its client item is empty
            TypeIn("txtRef", "");
            Assert.False(callaza_l_p.CALLAZA_m_TestMandatoryItems(out callaza_l_s));
            // Only Reference is named now, because the other three items stay filled.
            Assert.Equal("Fill in the mandatory fields:Reference. ", callaza_l_s);
        }

        [Fact]
        public void CALLAZA_FormDataProcess_TestsMandatoryColumnsInAddAndUpdateMode()
        {
            CALLAZA_FormDataProcess callaza_l_p = new CALLAZA_FormDataProcess(callaza_i_f);
            // Messages start with this title, followed by each missing column caption and ". ".
            const string TITLE = "Fill in the mandatory matrix columns:";
            string callaza_l_s;
            // The last row is the blank row kept for new input
            Fill("A;2.5;", ";0;", ";;");
            // No form mode is set yet, so both variants pass on this grid.
            Assert.True(callaza_l_p.CALLAZA_m_TestMandatoryColumns(out callaza_l_s, "mtx", true));
            Assert.True(callaza_l_p.CALLAZA_m_TestMandatoryColumnsU(out callaza_l_s, "mtx", true));

            // Two modes times two variants gives four runs over the same grid, which is restored
            // at the end of each run.
            foreach (UI.BoFormMode callaza_l_eMode in new[] { UI.BoFormMode.fm_ADD_MODE, UI.BoFormMode.fm_UPDATE_MODE })
            {
                callaza_i_sbo.Mode = callaza_l_eMode;
                foreach (bool callaza_l_bVariantU in new[] { false, true })
                {
                    // b is the blank-row flag passed on; the lambda picks the variant for this
                    // run.
                    Func<bool, bool> callaza_l_test = b => callaza_l_bVariantU
                        ? callaza_l_p.CALLAZA_m_TestMandatoryColumnsU(out callaza_l_s, "mtx", b)
                        : callaza_l_p.CALLAZA_m_TestMandatoryColumns(out callaza_l_s, "mtx", b);
                    // Each missing column is told once, whatever the number of rows
                    Assert.False(callaza_l_test(true));
                    // Length and Contains checks leave the order of the two names open while still
                    // proving that nothing else is in the message.
                    Assert.Equal(TITLE.Length + "Name. Amount. ".Length, callaza_l_s.Length);
                    Assert.StartsWith(TITLE, callaza_l_s);
                    Assert.Contains("Name. ", callaza_l_s);
                    Assert.Contains("Amount. ", callaza_l_s);

                    // Giving row 2 a name leaves only Amount missing.
                    callaza_i_m.CALLAZA_m_SetCellValue("colName", 2, "B");
                    Assert.False(callaza_l_test(true));
                    Assert.Equal(TITLE + "Amount. ", callaza_l_s);
                    // A non-zero amount completes row 2, and the blank row 3 is skipped.
                    callaza_i_m.CALLAZA_m_SetCellValue("colAmt", 2, "0.5");
                    Assert.True(callaza_l_test(true));
                    Assert.Equal("", callaza_l_s);
                    // Without the blank-row rule the last row is checked too
                    Assert.False(callaza_l_test(false));
                    // Row 2 is set back to no name and amount 0, so the next mode or variant
                    // starts from the same grid.
                    callaza_i_m.CALLAZA_m_SetCellValue("colName", 2, "");
                    callaza_i_m.CALLAZA_m_SetCellValue("colAmt", 2, "0");
                }
            }
        }
        #endregion
    }
}
