// Stand-in for the SAP Business One DI API (see README, "Host stand-ins").
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SAPbobsCOM
{
    /// <summary>
    /// Runs the statement forms the add-on sends against the in-memory database:
    /// SELECT/DELETE/UPDATE on one table, SET, EXEC ('...') with CREATE/DROP of procedures,
    /// functions and indexes, and EXEC of a procedure whose body is one SELECT of expressions.
    /// </summary>
    public class Recordset
    {
        private const RegexOptions Opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
        private const string T = @"((?:(?:\[dbo\]|dbo)\.)?(?:\[[^\]]+\]|""[^""]+""|[@#\w]+))";
        private static readonly Regex ReSelect = new Regex(@"^SELECT\s+(?:TOP\s*\(?\s*(?<top>\d+)\s*\)?\s+)?(?<list>.+?)\s+FROM\s+" + T.Replace("((", "(?<t>(") + @"(?:\s+WHERE\s+(?<where>.+?))?(?:\s+ORDER\s+BY\s+(?<order>.+?))?$", Opt);
        private static readonly Regex ReDelete = new Regex(@"^DELETE\s+(?:FROM\s+)?" + T + @"(?:\s+WHERE\s+(.+))?$", Opt);
        private static readonly Regex ReUpdate = new Regex(@"^UPDATE\s+" + T + @"\s+SET\s+(.+?)(?:\s+WHERE\s+(.+))?$", Opt);
        private static readonly Regex ReExecBatch = new Regex(@"^EXEC(?:UTE)?\s*\(\s*N?\x01(\d+)\x01\s*\)$", Opt);
        private static readonly Regex ReExecProc = new Regex(@"^EXEC(?:UTE)?\s+" + T + @"(?:\s+(.*))?$", Opt);

        private readonly Company company;
        private readonly List<string> names = new List<string>();
        private readonly List<BoFieldTypes> types = new List<BoFieldTypes>();
        private readonly List<object[]> rows = new List<object[]>();
        private int pos;

        internal Recordset(Company company) { this.company = company; }

        #region result

        public int RecordCount { get { return rows.Count; } }
        public bool EoF { get { return pos >= rows.Count; } }
        public void MoveFirst() { pos = 0; }
        public void MoveNext() { if (pos < rows.Count) pos++; }

        public Fields Fields
        {
            get
            {
                var list = new List<Field>();
                for (int i = 0; i < names.Count; i++)
                {
                    int c = i;
                    list.Add(new Field(names[c], types[c], () => pos < rows.Count ? rows[pos][c] : null, null));
                }
                return new Fields(list);
            }
        }

        private void AddColumn(string name, BoFieldTypes type) { names.Add(name); types.Add(type); }

        #endregion

        #region DoQuery

        public void DoQuery(string sql)
        {
            names.Clear();
            types.Clear();
            rows.Clear();
            pos = 0;
            try
            {
                Execute(sql ?? "");
            }
            catch (Exception e)
            {
                names.Clear();
                types.Clear();
                rows.Clear();
                string msg = e.Message.StartsWith(Sql.Prefix) ? e.Message : Sql.Prefix + e.Message;
                company.Fail(-1, msg);
                // The DI API surfaces a failed DoQuery through COM as a COMException, while this
                // stub throws a plain System.Exception.
                throw new Exception(msg);
            }
        }

        private SboDatabase Db { get { return company.Db(); } }

        /// <summary>
        /// Unlike the DI API, which hands the text to the database server, this stub runs only the
        /// statement forms matched below and raises a syntax error for any other. A SET statement
        /// is accepted and ignored here, whereas SQL Server applies the option to the session.
        /// </summary>
        private void Execute(string sql)
        {
            var lits = new List<string>();
            string s = Mask(sql, lits);
            Match m;
            if ((m = ReSelect.Match(s)).Success) Select(m, lits);
            else if ((m = ReDelete.Match(s)).Success)
            {
                DataTable t = Table(m.Groups[1].Value);
                foreach (DataRow r in Where(t, m.Groups[2], lits)) t.Rows.Remove(r);
            }
            else if ((m = ReUpdate.Match(s)).Success) Update(m, lits);
            else if (Regex.IsMatch(s, @"^SET\s", Opt)) return;
            else if ((m = ReExecBatch.Match(s)).Success) Batch(lits[int.Parse(m.Groups[1].Value)]);
            else if ((m = ReExecProc.Match(s)).Success) RunProcedure(Name(m.Groups[1].Value), m.Groups[2].Value, lits);
            else throw Sql.Err("Incorrect syntax near '" + Restore(s.Split(' ')[0], lits) + "'.");
        }

        #endregion

        #region text helpers

        /// <summary>Replaces each '..' literal by \x01n\x01 (n = index in lits, value un-doubled); trims and drops a final ';'.</summary>
        private static string Mask(string sql, List<string> lits)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] != '\'') { sb.Append(sql[i]); continue; }
                var lit = new StringBuilder();
                int j = i + 1;
                for (; ; j++)
                {
                    if (j >= sql.Length) throw Sql.Err("Unclosed quotation mark after the character string '" + lit + "'.");
                    if (sql[j] == '\'')
                    {
                        if (j + 1 < sql.Length && sql[j + 1] == '\'') { lit.Append('\''); j++; } else break;
                    }
                    else lit.Append(sql[j]);
                }
                sb.Append('\x01').Append(lits.Count).Append('\x01');
                lits.Add(lit.ToString());
                i = j;
            }
            return sb.ToString().Trim().TrimEnd(';').Trim();
        }

        /// <summary>Puts the literals back as '..' (without N prefixes), as DataTable expressions read them.</summary>
        private static string Restore(string masked, List<string> lits)
        {
            masked = Regex.Replace(masked, @"(?<![\w\]@#])N(?=\x01)", "");
            return Regex.Replace(masked, @"\x01(\d+)\x01", m => "'" + lits[int.Parse(m.Groups[1].Value)].Replace("'", "''") + "'");
        }

        /// <summary>The object name of X, dbo.X, [X], [dbo].[X] or "X".</summary>
        private static string Name(string token)
        {
            Match m = Regex.Match(token.Trim(), @"(?:\[([^\]]+)\]|""([^""]+)""|([@#\w]+))$");
            return m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value;
        }

        /// <summary>Splits at commas outside parentheses.</summary>
        private static List<string> Split(string s)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '(') depth++;
                else if (s[i] == ')') depth--;
                else if (s[i] == ',' && depth == 0) { parts.Add(s.Substring(start, i - start).Trim()); start = i + 1; }
            }
            if (s.Trim() != "") parts.Add(s.Substring(start).Trim());
            return parts;
        }

        /// <summary>A literal argument or value: '..', N'..', a number or NULL.</summary>
        private static object Literal(string token, List<string> lits)
        {
            Match m = Regex.Match(token, @"^N?\x01(\d+)\x01$");
            if (m.Success) return lits[int.Parse(m.Groups[1].Value)];
            if (Regex.IsMatch(token, @"^NULL$", RegexOptions.IgnoreCase)) return DBNull.Value;
            if (Regex.IsMatch(token, @"^[-+]?\d+$")) return long.Parse(token, CultureInfo.InvariantCulture);
            if (Regex.IsMatch(token, @"^[-+]?\d*\.\d+$")) return decimal.Parse(token, CultureInfo.InvariantCulture);
            throw Sql.Err("Incorrect syntax near '" + Restore(token, lits) + "'.");
        }

        #endregion

        #region SELECT, DELETE, UPDATE

        private DataTable Table(string token)
        {
            string name = Name(token);
            DataTable t = Db.Table(name);
            if (t == null) throw Sql.Err("Invalid object name '" + name + "'.");
            return t;
        }

        private DataColumn Column(DataTable t, string token)
        {
            string name = Name(token);
            if (!t.Columns.Contains(name)) throw Sql.Err("Invalid column name '" + name + "'.");
            return t.Columns[name];
        }

        /// <summary>The rows the WHERE clause selects, evaluated by DataTable.Select.</summary>
        private DataRow[] Where(DataTable t, Group where, List<string> lits, string order = "")
        {
            string filter = "";
            // The WHERE text is evaluated with DataTable expression syntax rather than T-SQL, so
            // functions and operators outside that syntax fail or follow ADO.NET rules.
            if (where.Success)
            {
                string w = Regex.Replace(where.Value, @"OBJECT_ID\s*\(\s*N?\x01(\d+)\x01\s*\)", m =>
                {
                    DataRow o = Db.FindObject(Name(lits[int.Parse(m.Groups[1].Value)]));
                    return o == null ? "-1" : o["id"].ToString();
                }, Opt);
                w = Regex.Replace(w, @"OBJECTPROPERTY\s*\(\s*id\s*,\s*N?\x01(\d+)\x01\s*\)\s*=\s*1", m =>
                {
                    string p = lits[int.Parse(m.Groups[1].Value)].ToUpperInvariant();
                    if (p == "ISPROCEDURE") return "type = 'P'";
                    if (p == "ISSCALARFUNCTION") return "type = 'FN'";
                    if (p == "ISUSERTABLE") return "type = 'U'";
                    throw Sql.Err("Invalid object property '" + p + "'.");
                }, Opt);
                // UPPER is removed rather than evaluated, so its argument is compared as stored,
                // whereas SQL Server would upper-case the value.
                w = Regex.Replace(w, @"UPPER\s*\(([^()]*)\)", "$1", Opt).Replace("!=", "<>");
                filter = Restore(w, lits);
            }
            try
            {
                return t.Select(filter, order);
            }
            catch (Exception e)
            {
                throw Sql.Err(e.Message);
            }
        }

        private void Select(Match m, List<string> lits)
        {
            DataTable t = Table(m.Groups["t"].Value);
            string order = m.Groups["order"].Success ? m.Groups["order"].Value : "";
            foreach (string o in Split(order)) Column(t, Regex.Replace(o, @"\s+(ASC|DESC)$", "", Opt));
            IEnumerable<DataRow> found = Where(t, m.Groups["where"], lits, order);
            if (m.Groups["top"].Success) found = found.Take(int.Parse(m.Groups["top"].Value));
            DataRow[] selected = found.ToArray();

            var items = Split(m.Groups["list"].Value);
            var agg = new List<object>();
            var cols = new List<DataColumn>();
            foreach (string item in items)
            {
                // COUNT and MAX are the only aggregates recognised here, and there is no GROUP BY.
                // SUM, MIN, AVG or any other expression in the select list gives a syntax error,
                // unlike in SQL Server.
                Match a = Regex.Match(item, @"^(COUNT|MAX)\s*\(\s*(\*|[^()]+?)\s*\)(?:\s+AS\s+(\[[^\]]+\]|\w+))?$", Opt);
                Match c = Regex.Match(item, @"^(\*|\[[^\]]+\]|[@#\w]+)(?:\s+AS\s+(\[[^\]]+\]|\w+))?$", Opt);
                if (a.Success)
                {
                    string alias = a.Groups[3].Success ? Name(a.Groups[3].Value) : "";
                    if (a.Groups[1].Value.ToUpperInvariant() == "COUNT")
                    {
                        // COUNT(column) here counts every selected row, nulls included, whereas
                        // SQL counts only the rows where that column is not null.
                        if (a.Groups[2].Value != "*") Column(t, a.Groups[2].Value);
                        AddColumn(alias, BoFieldTypes.db_Numeric);
                        agg.Add(selected.Length);
                    }
                    else
                    {
                        DataColumn col = Column(t, a.Groups[2].Value);
                        object max = DBNull.Value;
                        foreach (DataRow r in selected)
                        {
                            object v = r[col];
                            if (v == DBNull.Value) continue;
                            // Strings are compared ordinally and case-insensitively here, whereas
                            // SQL Server orders them by the column's collation.
                            int cmp = v is string ? string.Compare((string)v, max as string, StringComparison.OrdinalIgnoreCase) : Comparer<object>.Default.Compare(v, max == DBNull.Value ? null : max);
                            if (max == DBNull.Value || cmp > 0) max = v;
                        }
                        AddColumn(alias, Sql.TypeOf(col.DataType));
                        agg.Add(max);
                    }
                }
                else if (c.Success && c.Groups[1].Value == "*")
                {
                    foreach (DataColumn col in t.Columns) { cols.Add(col); AddColumn(col.ColumnName, Sql.TypeOf(col.DataType)); }
                }
                else if (c.Success)
                {
                    DataColumn col = Column(t, c.Groups[1].Value);
                    cols.Add(col);
                    AddColumn(Name(c.Groups[c.Groups[2].Success ? 2 : 1].Value), Sql.TypeOf(col.DataType));
                }
                else throw Sql.Err("Incorrect syntax near '" + Restore(item, lits) + "'.");
            }
            if (agg.Count > 0 && cols.Count > 0)
                throw Sql.Err("Column '" + t.TableName + "." + cols[0].ColumnName + "' is invalid in the select list because it is not contained in either an aggregate function or the GROUP BY clause.");
            if (agg.Count > 0) rows.Add(agg.ToArray());
            else foreach (DataRow r in selected) rows.Add(cols.Select(col => r[col]).ToArray());
        }

        private void Update(Match m, List<string> lits)
        {
            DataTable t = Table(m.Groups[1].Value);
            var sets = new List<KeyValuePair<DataColumn, object>>();
            foreach (string a in Split(m.Groups[2].Value))
            {
                Match s = Regex.Match(a, @"^(\[[^\]]+\]|[@#\w]+)\s*=\s*(.+)$", Opt);
                if (!s.Success) throw Sql.Err("Incorrect syntax near '" + Restore(a, lits) + "'.");
                DataColumn col = Column(t, s.Groups[1].Value);
                // Each SET value must be a literal or NULL in this stub, while SQL Server also
                // accepts expressions such as column references or arithmetic.
                sets.Add(new KeyValuePair<DataColumn, object>(col, Sql.Conv(Literal(s.Groups[2].Value.Trim(), lits), col.DataType)));
            }
            foreach (DataRow r in Where(t, m.Groups[3], lits))
                foreach (var kv in sets) r[kv.Key] = kv.Value;
        }

        #endregion

        #region EXEC ('...')

        /// <summary>Runs the text of EXEC ('...'): CREATE/DROP PROCEDURE, FUNCTION and INDEX.</summary>
        private void Batch(string text)
        {
            var lits = new List<string>();
            string s = Mask(text, lits);
            Match m;
            if ((m = Regex.Match(s, @"^CREATE\s+(PROC|PROCEDURE|FUNCTION)\s+" + T + @"(.*)$", Opt)).Success)
            {
                string name = Name(m.Groups[2].Value);
                if (Db.FindObject(name) != null) throw Sql.Err("There is already an object named '" + name + "' in the database.");
                string type = m.Groups[1].Value.ToUpperInvariant().StartsWith("PROC") ? "P"
                    : Regex.IsMatch(m.Groups[3].Value, @"\bRETURNS\s+TABLE\b", Opt) ? "IF"
                    : Regex.IsMatch(m.Groups[3].Value, @"\bRETURNS\s+@\w+\s+TABLE\b", Opt) ? "TF" : "FN";
                // The body is stored as text without being parsed. SQL Server rejects a body with
                // syntax errors at CREATE time, while here such errors show only when RunProcedure
                // runs it.
                Db.Register(name, type, text);
            }
            else if ((m = Regex.Match(s, @"^CREATE\s+(?:UNIQUE\s+)?(?:(?:NON)?CLUSTERED\s+)?INDEX\s+(\[[^\]]+\]|[@#\w]+)\s+ON\s+" + T + @"\s*\(([^()]+)\)$", Opt)).Success)
            {
                string name = Name(m.Groups[1].Value), table = Name(m.Groups[2].Value);
                DataRow o = Db.FindObject(table);
                DataTable t = Db.Table(table);
                if (o == null || (string)o["type"] != "U" || t == null)
                    throw Sql.Err("Cannot find the object \"" + table + "\" because it does not exist or you do not have permissions.");
                foreach (string c in Split(m.Groups[3].Value))
                {
                    string col = Name(Regex.Replace(c, @"\s+(ASC|DESC)$", "", Opt));
                    if (!t.Columns.Contains(col)) throw Sql.Err("Column name '" + col + "' does not exist in the target table or view.");
                }
                if (FindIndex((int)o["id"], name) != null)
                    throw Sql.Err("The operation failed because an index or statistics with name '" + name + "' already exists on table '" + table + "'.");
                // Only the index name is recorded. A UNIQUE index here does not make later
                // duplicate values fail, as it would in SQL Server.
                Db.Data.Tables["sysindexes"].Rows.Add((int)o["id"], name);
            }
            else if ((m = Regex.Match(s, @"^DROP\s+(PROC|PROCEDURE|FUNCTION)\s+" + T + "$", Opt)).Success)
            {
                bool proc = m.Groups[1].Value.ToUpperInvariant().StartsWith("PROC");
                string name = Name(m.Groups[2].Value);
                DataRow o = Db.FindObject(name);
                string type = o == null ? "" : (string)o["type"];
                if (proc ? type != "P" : type != "FN" && type != "IF" && type != "TF")
                    throw Sql.Err("Cannot drop the " + (proc ? "procedure" : "function") + " '" + name + "', because it does not exist or you do not have permission.");
                Db.Data.Tables["sysobjects"].Rows.Remove(o);
            }
            else if ((m = Regex.Match(s, @"^DROP\s+INDEX\s+" + T + @"\.(\[[^\]]+\]|[@#\w]+)$", Opt)).Success)
            {
                string table = Name(m.Groups[1].Value), name = Name(m.Groups[2].Value);
                DataRow o = Db.FindObject(table);
                DataRow ix = o == null ? null : FindIndex((int)o["id"], name);
                if (ix == null) throw Sql.Err("Cannot drop the index '" + table + "." + name + "', because it does not exist or you do not have permission.");
                Db.Data.Tables["sysindexes"].Rows.Remove(ix);
            }
            else throw Sql.Err("Incorrect syntax near '" + Restore(s.Split(' ')[0], lits) + "'.");
        }

        private DataRow FindIndex(int id, string name)
        {
            return Db.Data.Tables["sysindexes"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => (int)r["id"] == id && string.Equals((string)r["name"], name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region EXEC procedure

        /// <summary>Runs a procedure created before whose body is one SELECT of expressions over its parameters.</summary>
        private void RunProcedure(string name, string args, List<string> lits)
        {
            DataRow o = Db.FindObject(name);
            if (o == null || (string)o["type"] != "P") throw Sql.Err("Could not find stored procedure '" + name + "'.");
            var bodyLits = new List<string>();
            Match m = Regex.Match(Mask((string)o["body"], bodyLits), @"^CREATE\s+PROC(?:EDURE)?\s+" + T + @"\s*(.*?)\s*\bAS\b\s*(.*)$", Opt);
            string ps = m.Groups[2].Value.Trim();
            if (ps.StartsWith("(") && ps.EndsWith(")")) ps = ps.Substring(1, ps.Length - 2);
            string body = Regex.Replace(m.Groups[3].Value.Trim(), @"^BEGIN\b(.*)\bEND$", "$1", Opt);
            body = Regex.Replace(body, @"\bSET\s+NOCOUNT\s+(ON|OFF)\s*;?", "", Opt).Trim().TrimEnd(';').Trim();
            Match sel = Regex.Match(body, @"^SELECT\s+(.+)$", Opt);
            if (!m.Success || !sel.Success || Regex.IsMatch(body, @"\b(FROM|SELECT\b.*\bSELECT|INSERT|UPDATE|DELETE|EXEC|IF|RETURN)\b", Opt))
                throw Sql.Err("Procedure '" + name + "': the stand-in runs only a body that is one SELECT of expressions.");

            // parameters: one column each in a one-row table
            var table = new DataTable();
            var values = new List<object>();
            List<string> argList = Split(args);
            List<string> parList = Split(ps);
            if (argList.Count > parList.Count) throw Sql.Err("Procedure or function " + name + " has too many arguments specified.");
            for (int i = 0; i < parList.Count; i++)
            {
                Match p = Regex.Match(parList[i], @"^@(\w+)\s+(\w+)(?:\s*\([^()]*\))?(?:\s*=\s*(.+?))?(?:\s+OUT(?:PUT)?)?$", Opt);
                if (!p.Success) throw Sql.Err("Incorrect syntax near '" + Restore(parList[i], bodyLits) + "'.");
                Type type = ParamType(p.Groups[2].Value);
                object v;
                // Arguments are matched by position only. A named argument such as @p = 1, which
                // SQL Server accepts, fails in Literal here.
                if (i < argList.Count) v = Literal(argList[i], lits);
                else if (p.Groups[3].Success) v = Literal(p.Groups[3].Value.Trim(), bodyLits);
                else throw Sql.Err("Procedure or function '" + name + "' expects parameter '@" + p.Groups[1].Value + "', which was not supplied.");
                table.Columns.Add("p_" + p.Groups[1].Value, type);
                values.Add(Sql.Conv(v, type));
            }
            table.Rows.Add(values.ToArray());

            // SELECT list: each expression as a DataColumn expression
            foreach (string item in Split(sel.Groups[1].Value))
            {
                Match a = Regex.Match(item, @"^(.+?)\s+AS\s+(\[[^\]]+\]|\w+)$", Opt);
                string expr = a.Success ? a.Groups[1].Value : item;
                expr = Regex.Replace(expr, @"@(\w+)", v =>
                {
                    if (!table.Columns.Contains("p_" + v.Groups[1].Value)) throw Sql.Err("Must declare the scalar variable \"" + v.Value + "\".");
                    return "[p_" + v.Groups[1].Value + "]";
                });
                object value;
                try
                {
                    var col = new DataColumn("e" + table.Columns.Count, typeof(object), Restore(expr, bodyLits));
                    table.Columns.Add(col);
                    value = table.Rows[0][col];
                }
                catch (Exception e)
                {
                    throw Sql.Err(e.Message);
                }
                AddColumn(a.Success ? Name(a.Groups[2].Value) : "", value == DBNull.Value ? BoFieldTypes.db_Alpha : Sql.TypeOf(value.GetType()));
            }
            int first = table.Columns.Count - names.Count;
            rows.Add(Enumerable.Range(first, names.Count).Select(i => table.Rows[0][i]).ToArray());
        }

        private static Type ParamType(string sqlType)
        {
            switch (sqlType.ToUpperInvariant())
            {
                case "CHAR": case "VARCHAR": case "NCHAR": case "NVARCHAR": case "TEXT": case "NTEXT": case "SYSNAME": return typeof(string);
                case "INT": case "SMALLINT": case "TINYINT": case "BIT": return typeof(int);
                case "BIGINT": return typeof(long);
                case "DECIMAL": case "NUMERIC": case "MONEY": case "SMALLMONEY": return typeof(decimal);
                case "FLOAT": case "REAL": return typeof(double);
                case "DATE": case "DATETIME": case "DATETIME2": case "SMALLDATETIME": return typeof(DateTime);
            }
            throw Sql.Err("Cannot find data type " + sqlType + ".");
        }

        #endregion
    }
}
