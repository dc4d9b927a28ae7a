using System;
using System.Collections;
using System.Collections.Generic;

namespace CALLAZA.Base.DataSupply
{
    /// <summary>
    /// Runs a SQL statement through a DI Recordset (or takes a Recordset already run) and keeps
    /// a copy of every row, each value as text. A statement without a result set gives no rows.
    /// </summary>
    public class CALLAZA_DataSupply : IDisposable
    {
        #region Variable
        // The recordset the rows were read from
        private SAPbobsCOM.Recordset callaza_i_sboRecordset = null;
        // The rows read
        private CALLAZA_Rows callaza_i_clsRows = new CALLAZA_Rows();
        #endregion

        #region Constructor
        /// <summary>
        /// Runs the statement at once and copies its rows
        /// </summary>
        /// <param name="callaza_a_sboCompany">The connected DI company</param>
        /// <param name="callaza_a_sSql">The SQL statement</param>
        public CALLAZA_DataSupply(SAPbobsCOM.Company callaza_a_sboCompany, string callaza_a_sSql)
        {
            callaza_i_sboRecordset = (SAPbobsCOM.Recordset)callaza_a_sboCompany.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset);
            try
            {
                callaza_i_sboRecordset.DoQuery(callaza_a_sSql);
                CALLAZA_m_ReadRows();
            }
            catch
            {
                // No caller gets the object to dispose, so the recordset is released here.
                CALLAZA_m_ReleaseRecordset();
                throw;
            }
        }

        /// <summary>
        /// Copies the rows of a recordset already run, from its current position to its end
        /// </summary>
        /// <param name="callaza_a_sboRecordset">The recordset</param>
        public CALLAZA_DataSupply(SAPbobsCOM.Recordset callaza_a_sboRecordset)
        {
            callaza_i_sboRecordset = callaza_a_sboRecordset;
            CALLAZA_m_ReadRows();
        }
        #endregion

        #region Property
        /// <summary>
        /// Property to return the rows read
        /// </summary>
        public CALLAZA_Rows CALLAZA_p_Rows
        {
            get { return callaza_i_clsRows; }
        }
        #endregion

        #region CALLAZA_m_ReadRows
        /// <summary>
        /// Copies each remaining row of the recordset; values become text in the current culture,
        /// null becomes ""
        /// </summary>
        private void CALLAZA_m_ReadRows()
        {
            SAPbobsCOM.Fields callaza_l_sboFields = callaza_i_sboRecordset.Fields;
            while (!callaza_i_sboRecordset.EoF)
            {
                CALLAZA_Row callaza_l_clsRow = new CALLAZA_Row();
                for (int callaza_l_i = 0; callaza_l_i < callaza_l_sboFields.Count; callaza_l_i++)
                {
                    SAPbobsCOM.Field callaza_l_sboField = callaza_l_sboFields.Item(callaza_l_i);
                    object callaza_l_oValue = callaza_l_sboField.Value;
                    callaza_l_clsRow.CALLAZA_p_Columns.CALLAZA_m_Add(new CALLAZA_Column(callaza_l_sboField.Name,
                        (callaza_l_oValue == null || callaza_l_oValue is DBNull) ? "" : Convert.ToString(callaza_l_oValue)));
                }
                callaza_i_clsRows.CALLAZA_m_Add(callaza_l_clsRow);
                callaza_i_sboRecordset.MoveNext();
            }
        }
        #endregion

        #region Dispose
        /// <summary>
        /// Releases the recordset; the rows read stay available
        /// </summary>
        public void Dispose()
        {
            CALLAZA_m_ReleaseRecordset();
            GC.SuppressFinalize(this);
        }

        private void CALLAZA_m_ReleaseRecordset()
        {
            if (callaza_i_sboRecordset != null)
            {
                if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_i_sboRecordset)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_i_sboRecordset);
                callaza_i_sboRecordset = null;
            }
        }
        #endregion
    }

    /// <summary>
    /// The rows of a CALLAZA_DataSupply, in the order read
    /// </summary>
    public class CALLAZA_Rows : IEnumerable
    {
        private List<CALLAZA_Row> callaza_i_lstRows = new List<CALLAZA_Row>();

        /// <summary>
        /// Property to return the number of rows
        /// </summary>
        public int Count
        {
            get { return callaza_i_lstRows.Count; }
        }

        internal void CALLAZA_m_Add(CALLAZA_Row callaza_a_clsRow)
        {
            callaza_i_lstRows.Add(callaza_a_clsRow);
        }

        public IEnumerator GetEnumerator()
        {
            return callaza_i_lstRows.GetEnumerator();
        }
    }

    /// <summary>
    /// One row of a CALLAZA_DataSupply
    /// </summary>
    public class CALLAZA_Row
    {
        private CALLAZA_Columns callaza_i_clsColumns = new CALLAZA_Columns();

        /// <summary>
        /// Property to return the row's columns, in the order of the result set
        /// </summary>
        public CALLAZA_Columns CALLAZA_p_Columns
        {
            get { return callaza_i_clsColumns; }
        }
    }

    /// <summary>
    /// The columns of one row, found by position order or by name
    /// </summary>
    public class CALLAZA_Columns : IEnumerable
    {
        private List<CALLAZA_Column> callaza_i_lstColumns = new List<CALLAZA_Column>();

        /// <summary>
        /// The column of that name (case-insensitive), or null when the row has none
        /// </summary>
        public CALLAZA_Column this[string callaza_a_sName]
        {
            get
            {
                foreach (CALLAZA_Column callaza_l_clsColumn in callaza_i_lstColumns)
                    if (string.Equals(callaza_l_clsColumn.CALLAZA_p_Name, callaza_a_sName, StringComparison.OrdinalIgnoreCase)) return callaza_l_clsColumn;
                return null;
            }
        }

        /// <summary>
        /// The column of this row with the same name as the given column (which may come from
        /// another row)
        /// </summary>
        public CALLAZA_Column this[CALLAZA_Column callaza_a_clsColumn]
        {
            get { return this[callaza_a_clsColumn.CALLAZA_p_Name]; }
        }

        /// <summary>
        /// Property to return the number of columns
        /// </summary>
        public int Count
        {
            get { return callaza_i_lstColumns.Count; }
        }

        internal void CALLAZA_m_Add(CALLAZA_Column callaza_a_clsColumn)
        {
            callaza_i_lstColumns.Add(callaza_a_clsColumn);
        }

        public IEnumerator GetEnumerator()
        {
            return callaza_i_lstColumns.GetEnumerator();
        }
    }

    /// <summary>
    /// One value of a row: the result column's name and the value as text
    /// </summary>
    public class CALLAZA_Column
    {
        private string callaza_i_sName;
        private string callaza_i_sValue;

        internal CALLAZA_Column(string callaza_a_sName, string callaza_a_sValue)
        {
            callaza_i_sName = callaza_a_sName;
            callaza_i_sValue = callaza_a_sValue;
        }

        /// <summary>
        /// Property to return the column name
        /// </summary>
        public string CALLAZA_p_Name
        {
            get { return callaza_i_sName; }
        }

        /// <summary>
        /// Property to return the value as text
        /// </summary>
        public string CALLAZA_p_Value
        {
            get { return callaza_i_sValue; }
        }
    }
}
