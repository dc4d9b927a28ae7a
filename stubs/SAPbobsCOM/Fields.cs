// Stand-in for the SAP Business One DI API (see README, "Host stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace SAPbobsCOM
{
    /// <summary>One field of a recordset row or of a user table record.</summary>
    public class Field
    {
        private readonly Func<object> getter;
        private readonly Action<object> setter;

        internal Field(string name, BoFieldTypes type, Func<object> getter, Action<object> setter)
        {
            Name = name;
            Type = type;
            this.getter = getter;
            this.setter = setter;
        }

        /// <summary>
        /// Only Name, Type and Value exist here, while the DI API's Field also has members such as
        /// Size, Description and ValidValues.
        /// </summary>
        public string Name { get; private set; }
        public BoFieldTypes Type { get; private set; }

        public object Value
        {
            get { return Sql.Display(getter(), Type); }
            set
            {
                if (setter == null) throw new Exception("Field '" + Name + "' is read-only");
                setter(value);
            }
        }
    }

    /// <summary>The fields of a recordset or user table, by index or by name.</summary>
    public class Fields : IEnumerable
    {
        private readonly List<Field> list;

        internal Fields(List<Field> list) { this.list = list; }

        public int Count { get { return list.Count; } }

        public Field Item(object index)
        {
            if (index is int)
            {
                int i = (int)index;
                if (i >= 0 && i < list.Count) return list[i];
            }
            else
            {
                string name = Convert.ToString(index, CultureInfo.InvariantCulture);
                foreach (Field f in list) if (string.Equals(f.Name, name, StringComparison.OrdinalIgnoreCase)) return f;
            }
            throw new System.Runtime.InteropServices.COMException("Invalid field name or index '" + index + "'");
        }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>Value conversions shared by the recordset and the user tables.</summary>
    internal static class Sql
    {
        /// <summary>
        /// Every error message here carries this fixed SQL Server Native Client prefix whatever
        /// DbServerType says, while the DI API's text comes from the actual database driver.
        /// </summary>
        internal const string Prefix = "[Microsoft][SQL Server Native Client 10.0][SQL Server]";

        internal static Exception Err(string text) { return new Exception(Prefix + text); }

        internal static BoFieldTypes TypeOf(Type t)
        {
            if (t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte)) return BoFieldTypes.db_Numeric;
            if (t == typeof(double) || t == typeof(decimal) || t == typeof(float)) return BoFieldTypes.db_Float;
            if (t == typeof(DateTime)) return BoFieldTypes.db_Date;
            return BoFieldTypes.db_Alpha;
        }

        internal static Type ClrType(BoFieldTypes t)
        {
            switch (t)
            {
                case BoFieldTypes.db_Numeric: return typeof(int);
                case BoFieldTypes.db_Float: return typeof(double);
                case BoFieldTypes.db_Date: return typeof(DateTime);
                default: return typeof(string);
            }
        }

        /// <summary>What the DI API shows for a value: an empty value reads as "", 0 or 1899-12-30.</summary>
        internal static object Display(object v, BoFieldTypes type)
        {
            if (v != null && v != DBNull.Value) return v;
            switch (type)
            {
                case BoFieldTypes.db_Numeric: return 0;
                case BoFieldTypes.db_Float: return 0.0;
                case BoFieldTypes.db_Date: return new DateTime(1899, 12, 30);
                default: return "";
            }
        }

        /// <summary>Converts a value to a column type; an empty value becomes DBNull for non-text columns.</summary>
        internal static object Conv(object v, Type t)
        {
            if (v == null || v == DBNull.Value) return DBNull.Value;
            if (t == typeof(string) || t == typeof(object)) return Convert.ToString(v, CultureInfo.InvariantCulture);
            if (v is string && ((string)v).Trim() == "") return DBNull.Value;
            try
            {
                if (t == typeof(DateTime) && v is string)
                {
                    DateTime d;
                    string s = ((string)v).Trim();
                    if (DateTime.TryParseExact(s, new[] { "yyyyMMdd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyyMMdd HH:mm:ss" },
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
                    return DateTime.Parse(s, CultureInfo.InvariantCulture);
                }
                return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                throw Err("Error converting data type " + (v is string ? "nvarchar" : v.GetType().Name.ToLowerInvariant()) + " to " + SqlName(t) + ".");
            }
        }

        private static string SqlName(Type t)
        {
            if (t == typeof(int)) return "int";
            if (t == typeof(long)) return "bigint";
            if (t == typeof(DateTime)) return "datetime";
            return "numeric";
        }
    }
}
