// Stand-in for the SAP Business One DI API (see README, "Host stand-ins").
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SAPbobsCOM
{
    #region UserTablesMD

    /// <summary>User table definitions (OUTB); Add creates the table "@NAME" with Code and Name.</summary>
    public class UserTablesMD
    {
        private readonly Company company;
        private string loaded;

        /// <summary>
        /// Any number of metadata objects can be alive at once here, while the DI API fails
        /// metadata changes as long as another metadata object is still referenced, so callers
        /// there release each one.
        /// </summary>
        internal UserTablesMD(Company company) { this.company = company; }

        public string TableName { get; set; } = "";
        public string TableDescription { get; set; } = "";
        public BoUTBTableType TableType { get; set; }

        public bool GetByKey(string tableName)
        {
            DataRow r = company.Db().FindRow("OUTB", "TableName", (tableName ?? "").TrimStart('@'));
            loaded = r == null ? null : (string)r["TableName"];
            TableName = r == null ? "" : loaded;
            TableDescription = r == null ? "" : r["Descr"] as string ?? "";
            TableType = r == null ? BoUTBTableType.bott_NoObject : (BoUTBTableType)(int)r["ObjectType"];
            if (r == null) company.Fail(-2028, "No matching records found");
            return r != null;
        }

        public int Add()
        {
            SboDatabase db = company.Db();
            string name = (TableName ?? "").TrimStart('@');
            if (name == "") return company.Fail(-5002, "Table name is missing");
            if (db.FindRow("OUTB", "TableName", name) != null || db.FindObject("@" + name) != null)
                return company.Fail(-2035, "This entry already exists in the following tables: User Tables (OUTB) '" + name + "'");
            db.Data.Tables["OUTB"].Rows.Add(name, TableDescription, (int)TableType);
            // Only the Code and Name columns are created here whatever TableType is, while the DI
            // API also adds system columns such as DocEntry for document and master-data tables.
            db.AddTable("@" + name, "Code", "Name");
            db.Register("@" + name, "U", null);
            loaded = name;
            return 0;
        }

        public int Update()
        {
            DataRow r = loaded == null ? null : company.Db().FindRow("OUTB", "TableName", loaded);
            if (r == null) return company.Fail(-2028, "No matching records found");
            r["Descr"] = TableDescription;
            return 0;
        }
    }

    #endregion

    #region UserFieldsMD

    /// <summary>User field definitions (CUFD); Add adds the column "U_Name" to the table.</summary>
    public class UserFieldsMD
    {
        private readonly Company company;
        private string loadedTable;
        private int loadedId = -1;

        internal UserFieldsMD(Company company) { this.company = company; }

        public string TableName { get; set; } = "";
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public string DefaultValue { get; set; } = "";
        public BoFieldTypes Type { get; set; }
        public BoFldSubTypes SubType { get; set; }
        public int EditSize { get; set; }

        /// <summary>CUFD's TableID: "@NAME" for user tables (given with or without '@'), other names as they are.</summary>
        private string TableId(SboDatabase db, string name)
        {
            name = name ?? "";
            return !name.StartsWith("@") && db.FindRow("OUTB", "TableName", name) != null ? "@" + name : name;
        }

        private DataRow Find(SboDatabase db, string tableId, Func<DataRow, bool> match)
        {
            return db.Data.Tables["CUFD"].Rows.Cast<DataRow>().FirstOrDefault(r => SboDatabase.Eq(r["TableID"], tableId) && match(r));
        }

        public bool GetByKey(string tableName, int fieldId)
        {
            SboDatabase db = company.Db();
            string id = TableId(db, tableName);
            DataRow r = Find(db, id, x => (int)x["FieldID"] == fieldId);
            if (r == null)
            {
                loadedTable = null;
                company.Fail(-2028, "No matching records found");
                return false;
            }
            loadedTable = (string)r["TableID"];
            loadedId = fieldId;
            TableName = loadedTable;
            Name = (string)r["AliasID"];
            Description = r["Descr"] as string ?? "";
            DefaultValue = r["Dflt"] as string ?? "";
            Type = "AMNDB".IndexOf((string)r["TypeID"]) is int t && t >= 0 ? (BoFieldTypes)t : BoFieldTypes.db_Alpha;
            string sub = r["EditType"] as string ?? "";
            SubType = sub == "" ? BoFldSubTypes.st_None : (BoFldSubTypes)sub[0];
            EditSize = r["EditSize"] == DBNull.Value ? 0 : (int)r["EditSize"];
            return true;
        }

        public int Add()
        {
            SboDatabase db = company.Db();
            string id = TableId(db, TableName);
            if (id == "" || id == "@" || string.IsNullOrEmpty(Name)) return company.Fail(-5002, "Table name or field name is missing");
            if (id.StartsWith("@") && db.FindRow("OUTB", "TableName", id.Substring(1)) == null) return company.Fail(-1, "Invalid table name '" + id + "'");
            DataTable t = db.Table(id);
            if (Find(db, id, x => SboDatabase.Eq(x["AliasID"], Name)) != null || (t != null && t.Columns.Contains("U_" + Name)))
                return company.Fail(-2035, "This entry already exists in the following tables: User Fields (CUFD) '" + id + ".U_" + Name + "'");
            Type clr = Sql.ClrType(Type);
            object dflt;
            try { dflt = Sql.Conv(DefaultValue, clr); }
            catch (Exception) { return company.Fail(-5002, "Invalid default value '" + DefaultValue + "'"); }
            if (t == null)
            {
                // A system table missing from the in-memory database is created here holding only
                // user fields, while in the DI API such tables already exist.
                t = db.AddTable(id);
                if (db.FindObject(id) == null) db.Register(id, "U", null);
            }
            t.Columns.Add("U_" + Name, clr).DefaultValue = dflt;
            int fieldId = db.Data.Tables["CUFD"].Rows.Cast<DataRow>().Where(x => SboDatabase.Eq(x["TableID"], id)).Select(x => (int)x["FieldID"] + 1).DefaultIfEmpty(0).Max();
            db.Data.Tables["CUFD"].Rows.Add(id, fieldId, Name, Description, "AMNDB"[(int)Type].ToString(), EditType(), EditSize, DefaultValue);
            loadedTable = id;
            loadedId = fieldId;
            return 0;
        }

        public int Update()
        {
            SboDatabase db = company.Db();
            DataRow r = loadedTable == null ? null : Find(db, loadedTable, x => (int)x["FieldID"] == loadedId);
            if (r == null) return company.Fail(-2028, "No matching records found");
            DataColumn col = db.Table(loadedTable).Columns["U_" + (string)r["AliasID"]];
            try { col.DefaultValue = Sql.Conv(DefaultValue, col.DataType); }
            catch (Exception) { return company.Fail(-5002, "Invalid default value '" + DefaultValue + "'"); }
            r["Descr"] = Description;
            r["Dflt"] = DefaultValue;
            r["EditType"] = EditType();
            r["EditSize"] = EditSize;
            return 0;
        }

        private string EditType() { return SubType == BoFldSubTypes.st_None ? "" : ((char)(int)SubType).ToString(); }
    }

    #endregion

    #region UserObjectsMD

    /// <summary>User-defined object registrations (OUDO with UDO1..UDO4 lines).</summary>
    public class UserObjectsMD
    {
        private readonly Company company;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private string loaded;

        internal UserObjectsMD(Company company)
        {
            this.company = company;
            ChildTables = new UserObjectMD_ChildTables();
            FindColumns = new UserObjectMD_FindColumns();
            FormColumns = new UserObjectMD_FormColumns();
            EnhancedFormColumns = new UserObjectMD_EnhancedFormColumns();
        }

        private string S(string c) { object v; return values.TryGetValue(c, out v) && v != DBNull.Value ? Convert.ToString(v) : ""; }
        private int I(string c) { object v; return values.TryGetValue(c, out v) && v != DBNull.Value ? Convert.ToInt32(v) : 0; }
        private BoYesNoEnum YN(string c) { return S(c) == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO; }
        private void YN(string c, BoYesNoEnum v) { values[c] = v == BoYesNoEnum.tYES ? "Y" : "N"; }

        public string Code { get { return S("Code"); } set { values["Code"] = value; } }
        public string Name { get { return S("Name"); } set { values["Name"] = value; } }
        public string TableName { get { return S("TableName"); } set { values["TableName"] = value; } }
        public string LogTableName { get { return S("LogTable"); } set { values["LogTable"] = value; } }
        public BoUDOObjType ObjectType { get { return S("TYPE") == "3" ? BoUDOObjType.boud_Document : BoUDOObjType.boud_MasterData; } set { values["TYPE"] = ((int)value).ToString(); } }
        public string ExtensionName { get { return S("ExtName"); } set { values["ExtName"] = value; } }
        public string MenuUID { get { return S("MenuUID"); } set { values["MenuUID"] = value; } }
        public string MenuCaption { get { return S("MenuCaption"); } set { values["MenuCaption"] = value; } }
        public int FatherMenuID { get { return I("FatherMenu"); } set { values["FatherMenu"] = value; } }
        public int Position { get { return I("Position"); } set { values["Position"] = value; } }
        public BoYesNoEnum ManageSeries { get { return YN("MngSeries"); } set { YN("MngSeries", value); } }
        public BoYesNoEnum CanDelete { get { return YN("CanDelete"); } set { YN("CanDelete", value); } }
        public BoYesNoEnum CanClose { get { return YN("CanClose"); } set { YN("CanClose", value); } }
        public BoYesNoEnum CanCancel { get { return YN("CanCancel"); } set { YN("CanCancel", value); } }
        public BoYesNoEnum CanFind { get { return YN("CanFind"); } set { YN("CanFind", value); } }
        public BoYesNoEnum CanYearTransfer { get { return YN("CanYrTrnsf"); } set { YN("CanYrTrnsf", value); } }
        public BoYesNoEnum CanCreateDefaultForm { get { return YN("CanDefForm"); } set { YN("CanDefForm", value); } }
        public BoYesNoEnum CanLog { get { return YN("CanLog"); } set { YN("CanLog", value); } }
        public BoYesNoEnum OverwriteDllfile { get { return YN("OvrWrtDll"); } set { YN("OvrWrtDll", value); } }
        public BoYesNoEnum CanArchive { get { return YN("CanArchive"); } set { YN("CanArchive", value); } }
        public BoYesNoEnum MenuItem { get { return YN("MenuItem"); } set { YN("MenuItem", value); } }
        public BoYesNoEnum EnableEnhancedForm { get { return YN("EnhancedForm"); } set { YN("EnhancedForm", value); } }
        public BoYesNoEnum RebuildEnhancedForm { get { return YN("RebuildEnhForm"); } set { YN("RebuildEnhForm", value); } }
        public BoYesNoEnum UseUniqueFormType { get { return YN("UseUniqueFormType"); } set { YN("UseUniqueFormType", value); } }

        public UserObjectMD_ChildTables ChildTables { get; private set; }
        public UserObjectMD_FindColumns FindColumns { get; private set; }
        public UserObjectMD_FormColumns FormColumns { get; private set; }
        public UserObjectMD_EnhancedFormColumns EnhancedFormColumns { get; private set; }

        private IEnumerable<UdoLines> Lines() { return new UdoLines[] { ChildTables, FindColumns, FormColumns, EnhancedFormColumns }; }

        public bool GetByKey(string code)
        {
            SboDatabase db = company.Db();
            DataRow r = db.FindRow("OUDO", "Code", code);
            values.Clear();
            loaded = null;
            if (r == null)
            {
                foreach (UdoLines l in Lines()) l.Load(null, null);
                company.Fail(-2028, "No matching records found");
                return false;
            }
            foreach (DataColumn c in r.Table.Columns) values[c.ColumnName] = r[c];
            foreach (UdoLines l in Lines()) l.Load(db.Table(l.Table), Code);
            loaded = Code;
            return true;
        }

        public int Add()
        {
            SboDatabase db = company.Db();
            if (Code == "" || TableName == "") return company.Fail(-5002, "Code and table name are required");
            if (db.FindRow("OUDO", "Code", Code) != null) return company.Fail(-2035, "This entry already exists in the following tables: UDO (OUDO) '" + Code + "'");
            foreach (string table in new[] { TableName }.Concat(ChildTables.Names()))
                if (db.FindRow("OUTB", "TableName", table.TrimStart('@')) == null) return company.Fail(-1, "Table '" + table + "' is not a user table");
            if (!values.ContainsKey("TYPE")) ObjectType = BoUDOObjType.boud_MasterData;
            foreach (string flag in new[] { "MngSeries", "CanDelete", "CanClose", "CanCancel", "CanFind", "CanYrTrnsf", "CanDefForm", "CanLog",
                "OvrWrtDll", "CanArchive", "MenuItem", "EnhancedForm", "RebuildEnhForm", "UseUniqueFormType" })
                if (!values.ContainsKey(flag)) values[flag] = "N";
            DataTable oudo = db.Data.Tables["OUDO"];
            DataRow r = oudo.NewRow();
            Write(r);
            oudo.Rows.Add(r);
            foreach (UdoLines l in Lines()) l.Save(db.Table(l.Table), Code);
            loaded = Code;
            return 0;
        }

        public int Update()
        {
            SboDatabase db = company.Db();
            DataRow r = loaded == null ? null : db.FindRow("OUDO", "Code", loaded);
            if (r == null) return company.Fail(-2028, "No matching records found");
            Write(r);
            foreach (UdoLines l in Lines()) l.Save(db.Table(l.Table), loaded);
            return 0;
        }

        private void Write(DataRow r)
        {
            foreach (var kv in values)
                if (r.Table.Columns.Contains(kv.Key)) r[kv.Key] = kv.Value ?? DBNull.Value;
        }
    }

    /// <summary>A UDO line collection: starts with one empty line; Add() appends one, SetCurrentLine selects one.</summary>
    public abstract class UdoLines
    {
        private readonly List<Dictionary<string, object>> lines = new List<Dictionary<string, object>>();
        private readonly string key;
        private int current;

        internal UdoLines(string table, string key)
        {
            Table = table;
            this.key = key;
            Load(null, null);
        }

        internal string Table { get; private set; }

        public int Count { get { return lines.Count; } }

        public void Add()
        {
            lines.Add(new Dictionary<string, object>());
            current = lines.Count - 1;
        }

        public void SetCurrentLine(int lineNum)
        {
            if (lineNum < 0 || lineNum >= lines.Count) throw new System.Runtime.InteropServices.COMException("Invalid row " + lineNum);
            current = lineNum;
        }

        protected string S(string c) { object v; return lines[current].TryGetValue(c, out v) && v != DBNull.Value ? Convert.ToString(v) : ""; }
        protected int I(string c) { object v; return lines[current].TryGetValue(c, out v) && v != DBNull.Value ? Convert.ToInt32(v) : 0; }
        protected BoYesNoEnum YN(string c) { return S(c) == "Y" ? BoYesNoEnum.tYES : BoYesNoEnum.tNO; }
        protected void Set(string c, object v) { lines[current][c] = v; }
        protected void YN(string c, BoYesNoEnum v) { lines[current][c] = v == BoYesNoEnum.tYES ? "Y" : "N"; }

        internal IEnumerable<string> Names() { return lines.Select(l => l.ContainsKey(key) ? Convert.ToString(l[key]) : "").Where(n => n != ""); }

        /// <summary>Loads the lines of one UDO (none: one empty line).</summary>
        internal void Load(DataTable t, string code)
        {
            lines.Clear();
            current = 0;
            if (t != null)
                foreach (DataRow r in t.Rows.Cast<DataRow>().Where(x => SboDatabase.Eq(x["Code"], code)).OrderBy(x => (int)x["LineId"]))
                    lines.Add(t.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => r[c]));
            if (lines.Count == 0) lines.Add(new Dictionary<string, object>());
        }

        /// <summary>Replaces the stored lines of one UDO by the non-empty lines here.</summary>
        internal void Save(DataTable t, string code)
        {
            if (t == null) return;
            foreach (DataRow r in t.Rows.Cast<DataRow>().Where(x => SboDatabase.Eq(x["Code"], code)).ToList()) t.Rows.Remove(r);
            int n = 0;
            foreach (var l in lines)
            {
                if (!l.ContainsKey(key) || Convert.ToString(l[key]) == "") continue;
                DataRow r = t.NewRow();
                foreach (var kv in l) if (t.Columns.Contains(kv.Key)) r[kv.Key] = kv.Value ?? DBNull.Value;
                r["Code"] = code;
                r["LineId"] = ++n;
                t.Rows.Add(r);
            }
        }
    }

    public class UserObjectMD_ChildTables : UdoLines
    {
        internal UserObjectMD_ChildTables() : base("UDO1", "TableName") { }
        public string TableName { get { return S("TableName"); } set { Set("TableName", value); } }
        public string LogTableName { get { return S("LogName"); } set { Set("LogName", value); } }
    }

    public class UserObjectMD_FindColumns : UdoLines
    {
        internal UserObjectMD_FindColumns() : base("UDO2", "ColAlias") { }
        public string ColumnAlias { get { return S("ColAlias"); } set { Set("ColAlias", value); } }
        public string ColumnDescription { get { return S("ColumnDesc"); } set { Set("ColumnDesc", value); } }
    }

    public class UserObjectMD_FormColumns : UdoLines
    {
        internal UserObjectMD_FormColumns() : base("UDO3", "ColAlias") { }
        public int SonNumber { get { return I("SonNum"); } set { Set("SonNum", value); } }
        public string FormColumnAlias { get { return S("ColAlias"); } set { Set("ColAlias", value); } }
        public string FormColumnDescription { get { return S("ColumnDesc"); } set { Set("ColumnDesc", value); } }
        public BoYesNoEnum Editable { get { return YN("Editable"); } set { YN("Editable", value); } }
    }

    public class UserObjectMD_EnhancedFormColumns : UdoLines
    {
        internal UserObjectMD_EnhancedFormColumns() : base("UDO4", "ColAlias") { }
        public int ChildNumber { get { return I("SonNum"); } set { Set("SonNum", value); } }
        public string ColumnAlias { get { return S("ColAlias"); } set { Set("ColAlias", value); } }
        public string ColumnDescription { get { return S("ColumnDesc"); } set { Set("ColumnDesc", value); } }
        public BoYesNoEnum Editable { get { return YN("Editable"); } set { YN("Editable", value); } }
        public BoYesNoEnum ColumnIsUsed { get { return YN("ColIsUsed"); } set { YN("ColIsUsed", value); } }
        public int ColumnNumber { get { return I("ColumnNum"); } set { Set("ColumnNum", value); } }
    }

    #endregion
}
