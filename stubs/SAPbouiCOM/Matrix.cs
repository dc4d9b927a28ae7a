// Stand-in for the SAP Business One UI API (see README, "Host stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;

namespace SAPbouiCOM
{
    /// <summary>
    /// A grid: rows of cells kept as text by column UniqueID. Columns bound to user data sources
    /// exchange values with them through GetLineData, SetLineData and AddRow.
    /// </summary>
    public class Matrix
    {
        private readonly List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
        private readonly List<int> selection = new List<int>();

        internal Matrix(Form form)
        {
            Columns = new Columns(this, form);
            SelectionMode = BoMatrixSelect.ms_Auto;
        }

        public Columns Columns { get; private set; }
        public int RowCount { get { return rows.Count; } }
        public BoMatrixSelect SelectionMode { get; set; }

        /// <summary>Copies the row's cells into the user data sources bound to the columns.</summary>
        public void GetLineData(int Row)
        {
            CheckRow(Row);
            foreach (Column c in Columns.List)
            {
                UserDataSource u = c.DataBind.Source;
                if (u != null) u.ValueEx = GetCell(Row, c.UniqueID);
            }
        }

        /// <summary>Writes the bound user data sources into the row's cells.</summary>
        public void SetLineData(int Row)
        {
            CheckRow(Row);
            foreach (Column c in Columns.List)
            {
                UserDataSource u = c.DataBind.Source;
                if (u != null) rows[Row - 1][c.UniqueID] = u.ValueEx;
            }
        }

        /// <summary>Adds rows after row Position (-1: at the end), each taking the bound sources' values.</summary>
        public void AddRow(int RowCount = 1, int Position = -1)
        {
            int at = Position < 0 || Position > rows.Count ? rows.Count : Position;
            for (int i = 0; i < RowCount; i++)
            {
                var r = new Dictionary<string, string>();
                foreach (Column c in Columns.List)
                {
                    UserDataSource u = c.DataBind.Source;
                    r[c.UniqueID] = u != null ? u.ValueEx : "";
                }
                rows.Insert(at + i, r);
            }
            for (int i = 0; i < selection.Count; i++) if (selection[i] > at) selection[i] += RowCount;
        }

        /// <summary>Removes the row; later rows move up by one.</summary>
        public void DeleteRow(int Row)
        {
            CheckRow(Row);
            rows.RemoveAt(Row - 1);
            selection.Remove(Row);
            for (int i = 0; i < selection.Count; i++) if (selection[i] > Row) selection[i]--;
        }

        public void Clear()
        {
            rows.Clear();
            selection.Clear();
        }

        public void SelectRow(int Row, bool Select, bool MultiSelect)
        {
            CheckRow(Row);
            if (!Select) { selection.Remove(Row); return; }
            if (!MultiSelect || SelectionMode == BoMatrixSelect.ms_Single) selection.Clear();
            if (!selection.Contains(Row)) selection.Add(Row);
        }

        public void ClearSelections() { selection.Clear(); }


        /// <summary>
        /// Row order: the first selected row strictly after FirstRow, else -1. Selection order: the
        /// row selected after FirstRow (the first selected one when FirstRow is 0), else -1.
        /// </summary>
        public int GetNextSelectedRow(int FirstRow = 0, BoOrderType Order = BoOrderType.ot_SelectionOrder)
        {
            if (Order == BoOrderType.ot_RowOrder)
            {
                int next = -1;
                foreach (int r in selection) if (r > FirstRow && (next == -1 || r < next)) next = r;
                return next;
            }
            if (FirstRow <= 0) return selection.Count > 0 ? selection[0] : -1;
            int i = selection.IndexOf(FirstRow);
            return i >= 0 && i + 1 < selection.Count ? selection[i + 1] : -1;
        }

        internal string GetCell(int row, string column)
        {
            string v;
            CheckRow(row);
            return rows[row - 1].TryGetValue(column, out v) ? v : "";
        }

        internal void SetCell(int row, string column, string value)
        {
            CheckRow(row);
            rows[row - 1][column] = value;
        }

        internal void CheckRow(int row)
        {
            // An out-of-range row raises a plain System.Exception in this stub, whereas the
            // COM-based UI API reports its errors as COMException.
            if (row < 1 || row > rows.Count) throw new Exception("Matrix - Invalid row [" + row + "]");
        }
    }

    /// <summary>The columns of a matrix, by UniqueID or 0-based index.</summary>
    public class Columns : IEnumerable
    {
        internal readonly List<Column> List = new List<Column>();
        private readonly Matrix matrix;
        private readonly Form form;

        internal Columns(Matrix matrix, Form form) { this.matrix = matrix; this.form = form; }

        public int Count { get { return List.Count; } }

        public Column Item(object Index)
        {
            if (Index is int) return List[(int)Index];
            foreach (Column c in List) if (c.UniqueID == Convert.ToString(Index)) return c;
            throw new Exception("Column - Invalid column [" + Index + "]");
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        internal Column Add(string uid, BoFormItemTypes type)
        {
            foreach (Column c in List) if (c.UniqueID == uid) throw new Exception("Column - Already exists [" + uid + "]");
            var n = new Column(matrix, form, uid, type);
            List.Add(n);
            return n;
        }
    }

    public class Column
    {
        internal Column(Matrix matrix, Form form, string uid, BoFormItemTypes type)
        {
            UniqueID = uid;
            Type = type;
            Visible = true;
            Editable = true;
            ValOn = "Y";
            ValOff = "N";
            TitleObject = new ColumnTitle();
            DataBind = new DataBind(form);
            ValidValues = new ValidValues();
            Cells = new Cells(matrix, this);
        }

        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; private set; }
        public ColumnTitle TitleObject { get; private set; }
        public string Title { get { return TitleObject.Caption; } set { TitleObject.Caption = value; } }
        public string Description { get; set; }
        public bool Visible { get; set; }
        public bool Editable { get; set; }
        public int Width { get; set; }
        public string ValOn { get; set; }
        public string ValOff { get; set; }
        public DataBind DataBind { get; private set; }
        public ValidValues ValidValues { get; private set; }
        public Cells Cells { get; private set; }
    }

    public class ColumnTitle
    {
        public string Caption { get; set; } = "";
    }

    /// <summary>The cells of a column, by 1-based row number.</summary>
    public class Cells
    {
        private readonly Matrix matrix;
        private readonly Column column;

        internal Cells(Matrix matrix, Column column) { this.matrix = matrix; this.column = column; }

        public int Count { get { return matrix.RowCount; } }

        public Cell Item(object Index)
        {
            int row = Convert.ToInt32(Index);
            matrix.CheckRow(row);
            return new Cell(matrix, column, row);
        }
    }

    /// <summary>One cell; Specific reads and writes the matrix's stored text.</summary>
    public class Cell
    {
        private readonly Matrix matrix;
        private readonly Column column;
        private readonly int row;

        internal Cell(Matrix matrix, Column column, int row) { this.matrix = matrix; this.column = column; this.row = row; }

        public object Specific
        {
            get
            {
                var slot = new Slot(column.DataBind, () => matrix.GetCell(row, column.UniqueID), v => matrix.SetCell(row, column.UniqueID, v));
                switch (column.Type)
                {
                    case BoFormItemTypes.it_COMBO_BOX: return new ComboBox(slot, column.ValidValues);
                    case BoFormItemTypes.it_CHECK_BOX: return new CheckBox(slot, column.ValOn, column.ValOff);
                    default: return new EditText(slot);
                }
            }
        }
    }
}
