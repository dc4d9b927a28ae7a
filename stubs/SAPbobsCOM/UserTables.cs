// Stand-in for the SAP Business One DI API (see README, "Host stand-ins").
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SAPbobsCOM
{
    /// <summary>The user tables of the company, by name (without '@') or index.</summary>
    public class UserTables
    {
        private readonly Company company;

        internal UserTables(Company company) { this.company = company; }

        public int Count { get { return company.Db().Data.Tables["OUTB"].Rows.Count; } }

        public UserTable Item(object index)
        {
            DataTable outb = company.Db().Data.Tables["OUTB"];
            DataRow r = index is int ? ((int)index >= 0 && (int)index < outb.Rows.Count ? outb.Rows[(int)index] : null)
                : company.Db().FindRow("OUTB", "TableName", Convert.ToString(index).TrimStart('@'));
            if (r == null)
            {
                string msg = "Invalid user table name or index '" + index + "'";
                company.Fail(-1, msg);
                throw new System.Runtime.InteropServices.COMException(msg);
            }
            return new UserTable(company, (string)r["TableName"]);
        }
    }

    /// <summary>One record buffer of a user table "@NAME": Code, Name and the U_ fields.</summary>
    public class UserTable
    {
        private readonly Company company;
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private string loaded;

        internal UserTable(Company company, string tableName)
        {
            this.company = company;
            TableName = tableName;
            foreach (DataColumn c in Columns()) values[c.ColumnName] = c.DefaultValue;
        }

        public string TableName { get; private set; }
        public string Code { get; set; } = "";
        public string Name { get; set; } = "";
        public UserFields UserFields { get { return new UserFields(this); } }

        private DataTable Data() { return company.Db().Table("@" + TableName); }
        private IEnumerable<DataColumn> Columns() { return Data().Columns.Cast<DataColumn>().Where(c => c.ColumnName.StartsWith("U_")); }

        internal Fields MakeFields()
        {
            return new Fields(Columns().Select(c => new Field(c.ColumnName, Sql.TypeOf(c.DataType),
                () => { object v; return values.TryGetValue(c.ColumnName, out v) ? v : null; },
                v => values[c.ColumnName] = Sql.Conv(v, c.DataType))).ToList());
        }

        private DataRow Find(string code)
        {
            return string.IsNullOrEmpty(code) ? null : Data().Rows.Cast<DataRow>().FirstOrDefault(r => SboDatabase.Eq(r["Code"], code));
        }

        public bool GetByKey(string code)
        {
            DataRow r = Find(code);
            loaded = r == null ? null : (string)r["Code"];
            if (r == null)
            {
                company.Fail(-2028, "No matching records found");
                return false;
            }
            Code = loaded;
            Name = r["Name"] as string ?? "";
            foreach (DataColumn c in Columns()) values[c.ColumnName] = r[c];
            return true;
        }

        public int Add()
        {
            if (string.IsNullOrEmpty(Code)) return company.Fail(-5002, "Code is missing");
            if (Find(Code) != null) return company.Fail(-2035, "This entry already exists in the following tables: @" + TableName + " '" + Code + "'");
            DataRow r = Data().NewRow();
            r["Code"] = Code;
            r["Name"] = Name;
            Write(r);
            Data().Rows.Add(r);
            loaded = Code;
            return 0;
        }

        public int Update()
        {
            DataRow r = Find(loaded);
            if (r == null) return company.Fail(-2028, "No matching records found");
            r["Name"] = Name;
            Write(r);
            return 0;
        }

        public int Remove()
        {
            DataRow r = Find(loaded);
            if (r == null) return company.Fail(-2028, "No matching records found");
            Data().Rows.Remove(r);
            loaded = null;
            return 0;
        }

        private void Write(DataRow r)
        {
            foreach (DataColumn c in Columns())
            {
                object v;
                if (values.TryGetValue(c.ColumnName, out v)) r[c] = v ?? DBNull.Value;
            }
        }
    }

    /// <summary>The U_ fields of a user table record.</summary>
    public class UserFields
    {
        private readonly UserTable table;

        internal UserFields(UserTable table) { this.table = table; }

        public Fields Fields { get { return table.MakeFields(); } }
    }
}
