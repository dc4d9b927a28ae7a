// Stand-in for the SAP Business One DI API (see README, "Host stand-ins").
using System;
using System.Collections.Generic;
using System.Data;

namespace SAPbobsCOM
{
    /// <summary>An in-memory company database: the system tables the add-on reads and its user tables.</summary>
    public class SboDatabase
    {
        private static readonly Dictionary<string, SboDatabase> registry = new Dictionary<string, SboDatabase>(StringComparer.OrdinalIgnoreCase);

        public string CompanyDB { get; private set; }
        public string CompanyName { get; private set; }
        public DataSet Data { get; internal set; }

        /// <summary>Creates and registers a company database (replacing one of the same name).</summary>
        public static SboDatabase Create(string companyDB, string companyName)
        {
            var db = new SboDatabase { CompanyDB = companyDB, CompanyName = companyName, Data = new DataSet(companyDB) };
            db.AddTable("OADM", "CompnyName", "DateFormat:int", "DateSep", "TimeFormat:int", "ThousSep", "DecSep", "FreeZoneNo");
            db.Data.Tables["OADM"].Rows.Add(companyName, 0, ".", 0, " ", ",", "");
            db.AddTable("OUTB", "TableName", "Descr", "ObjectType:int");
            db.AddTable("CUFD", "TableID", "FieldID:int", "AliasID", "Descr", "TypeID", "EditType", "EditSize:int", "Dflt");
            db.AddTable("OUDO", "Code", "Name", "TableName", "LogTable", "TYPE", "MngSeries", "CanDelete", "CanClose", "CanCancel", "ExtName",
                "CanFind", "CanYrTrnsf", "CanDefForm", "CanLog", "OvrWrtDll", "CanArchive", "MenuItem", "MenuCaption", "FatherMenu:int",
                "Position:int", "MenuUID", "EnhancedForm", "RebuildEnhForm", "UseUniqueFormType", "NewFormSrf");
            db.AddTable("UDO1", "Code", "LineId:int", "TableName", "LogName");
            db.AddTable("UDO2", "Code", "LineId:int", "ColAlias", "ColumnDesc");
            db.AddTable("UDO3", "Code", "LineId:int", "SonNum:int", "ColAlias", "ColumnDesc", "Editable");
            db.Data.Tables.Add(new DataTable("sysobjects"));
            db.AddColumns(db.Data.Tables["sysobjects"], "id:int", "name", "type", "body");
            db.AddTable("sysindexes", "id:int", "name");
            foreach (DataTable t in db.Data.Tables) db.Register(t.TableName, "U", null);
            lock (registry) registry[companyDB] = db;
            return db;
        }

        /// <summary>The registered database of that name, or null.</summary>
        public static SboDatabase Find(string companyDB)
        {
            SboDatabase db;
            lock (registry) return companyDB != null && registry.TryGetValue(companyDB, out db) ? db : null;
        }

        /// <summary>Adds the UDO4 table (enhanced form columns) to the catalog.</summary>
        public void AddUDO4()
        {
            if (Data.Tables.Contains("UDO4")) return;
            AddTable("UDO4", "Code", "LineId:int", "SonNum:int", "ColAlias", "ColumnDesc", "Editable", "ColIsUsed", "ColumnNum:int");
            Register("UDO4", "U", null);
        }

        #region internal helpers

        internal DataTable AddTable(string name, params string[] columns)
        {
            var t = new DataTable(name);
            AddColumns(t, columns);
            Data.Tables.Add(t);
            return t;
        }

        internal void AddColumns(DataTable t, params string[] columns)
        {
            foreach (string c in columns)
            {
                string[] p = c.Split(':');
                t.Columns.Add(p[0], p.Length > 1 ? typeof(int) : typeof(string));
            }
        }

        /// <summary>Adds a sysobjects row and returns its id.</summary>
        internal int Register(string name, string type, string body)
        {
            DataTable so = Data.Tables["sysobjects"];
            int id = 1000;
            foreach (DataRow r in so.Rows) id = Math.Max(id, (int)r["id"] + 1);
            so.Rows.Add(id, name, type, body);
            return id;
        }

        /// <summary>The sysobjects row of that name (case-insensitive), or null.</summary>
        internal DataRow FindObject(string name)
        {
            return FindRow("sysobjects", "name", name);
        }

        /// <summary>The DataTable of that name (case-insensitive), or null.</summary>
        internal DataTable Table(string name)
        {
            foreach (DataTable t in Data.Tables)
                if (string.Equals(t.TableName, name, StringComparison.OrdinalIgnoreCase)) return t;
            return null;
        }

        /// <summary>The first row of a table whose column equals the value (case-insensitive), or null.</summary>
        internal DataRow FindRow(string table, string column, string value)
        {
            foreach (DataRow r in Data.Tables[table].Rows) if (Eq(r[column], value)) return r;
            return null;
        }

        internal static bool Eq(object a, string b)
        {
            return string.Equals(Convert.ToString(a), b, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
