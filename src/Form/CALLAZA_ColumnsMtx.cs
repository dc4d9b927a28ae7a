using System;
using System.Collections;
using System.Globalization;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// The columns of one grid, in the order of the form's _ds.xml file. Position 0 is the
    /// row-number column.
    /// </summary>
    public class CALLAZA_ColumnsMtx : System.Collections.CollectionBase
    {
        private CALLAZA_Matrix callaza_i_clsMatrix;

        public CALLAZA_ColumnsMtx(CALLAZA_Matrix callaza_a_clsMatrix)
        {
            callaza_i_clsMatrix = callaza_a_clsMatrix;
        }

        #region Properties

        public CALLAZA_Matrix CALLAZA_p_ParentMatrix
        {
            get { return callaza_i_clsMatrix; }
        }

        /// <summary>
        /// The column at the given 0-based position.
        /// </summary>
        public CALLAZA_ColumnMtx this[int callaza_a_iIndex]
        {
            get
            {
                if (callaza_a_iIndex < 0 || callaza_a_iIndex >= base.List.Count)
                    throw new IndexOutOfRangeException("CALLAZA_ColumnsMtx :: [" + callaza_a_iIndex.ToString() + "] !");

                return (CALLAZA_ColumnMtx)base.List[callaza_a_iIndex];
            }
        }

        /// <summary>
        /// The column with the given UID (exact); an unknown UID throws.
        /// </summary>
        public CALLAZA_ColumnMtx this[string callaza_a_sColumnUID]
        {
            get
            {
                foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in base.List)
                    if (callaza_l_clsColumnMtx.CALLAZA_p_ColumnUID == callaza_a_sColumnUID) return callaza_l_clsColumnMtx;

                throw new IndexOutOfRangeException("CALLAZA_ColumnsMtx :: {" + callaza_a_sColumnUID + "} !");
            }
        }

        /// <summary>
        /// The same column, found by reference; a column of another collection throws.
        /// </summary>
        public CALLAZA_ColumnMtx this[CALLAZA_ColumnMtx callaza_a_clsColumnMtx]
        {
            get
            {
                if (!base.List.Contains(callaza_a_clsColumnMtx))
                    throw new IndexOutOfRangeException("CALLAZA_ColumnsMtx :: {" + callaza_a_clsColumnMtx.CALLAZA_p_ColumnUID + "} !");

                return callaza_a_clsColumnMtx;
            }
        }

        /// <summary>
        /// The columns whose bound value differs from the value last written through the column
        /// (CALLAZA_p_Value or CALLAZA_p_ValueConverted), computed on each call.
        /// </summary>
        public CALLAZA_ColumnsMtx CALLAZA_p_ColumnsChanged
        {
            get
            {
                CALLAZA_ColumnsMtx callaza_l_clsChanged = new CALLAZA_ColumnsMtx(callaza_i_clsMatrix);

                foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in base.List)
                    if (callaza_l_clsColumnMtx.CALLAZA_m_IsChanged()) callaza_l_clsChanged.CALLAZA_m_Add(callaza_l_clsColumnMtx);

                return callaza_l_clsChanged;
            }
        }

        /// <summary>
        /// The columns flagged mandatory in the _ds.xml file.
        /// </summary>
        public ArrayList CALLAZA_p_MandatoryColumns
        {
            get
            {
                ArrayList callaza_l_alMandatory = new ArrayList();

                foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in base.List)
                    if (callaza_l_clsColumnMtx.CALLAZA_p_Mandatory) callaza_l_alMandatory.Add(callaza_l_clsColumnMtx);

                return callaza_l_alMandatory;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Finds the column for a source column name: first by column UID, then by the alias of
        /// its user data source (both exact).
        /// </summary>
        public bool CALLAZA_m_Contains(string callaza_a_sName, out CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            callaza_a_clsColumnMtx = null;

            foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in base.List)
                if (callaza_l_clsColumnMtx.CALLAZA_p_ColumnUID == callaza_a_sName)
                {
                    callaza_a_clsColumnMtx = callaza_l_clsColumnMtx;
                    return true;
                }

            foreach (CALLAZA_ColumnMtx callaza_l_clsColumnMtx in base.List)
                if (callaza_l_clsColumnMtx.CALLAZA_p_ColumnAlias == callaza_a_sName)
                {
                    callaza_a_clsColumnMtx = callaza_l_clsColumnMtx;
                    return true;
                }

            return false;
        }

        /// <summary>
        /// Adds a column; used while the form reads its _ds.xml file.
        /// </summary>
        internal void CALLAZA_m_Add(CALLAZA_ColumnMtx callaza_a_clsColumnMtx)
        {
            base.List.Add(callaza_a_clsColumnMtx);
        }

        #endregion
    }

    /// <summary>
    /// One grid column bound to a user data source. After the grid's GetLineData(row) the source
    /// holds that row's cell; a value set here is written into the grid by SetLineData or AddRow.
    /// </summary>
    public class CALLAZA_ColumnMtx
    {
        private string callaza_i_sColumnUID;
        private string callaza_i_sColumnAlias;
        private SAPbouiCOM.UserDataSource callaza_i_sboUserDataSource;
        private bool callaza_i_bMandatory;
        private string callaza_i_sMandatoryErrMsg;
        private CALLAZA_Mappings callaza_i_clsMappingMtx = new CALLAZA_Mappings();
        // The value last written through this column, the reference for CALLAZA_p_ColumnsChanged.
        private string callaza_i_sValueWritten = "";

        internal CALLAZA_ColumnMtx(string callaza_a_sColumnUID, string callaza_a_sColumnAlias, SAPbouiCOM.UserDataSource callaza_a_sboUserDataSource, bool callaza_a_bMandatory, string callaza_a_sMandatoryErrMsg)
        {
            callaza_i_sColumnUID = callaza_a_sColumnUID;
            callaza_i_sColumnAlias = callaza_a_sColumnAlias;
            callaza_i_sboUserDataSource = callaza_a_sboUserDataSource;
            callaza_i_bMandatory = callaza_a_bMandatory;
            callaza_i_sMandatoryErrMsg = callaza_a_sMandatoryErrMsg;
        }

        #region Properties

        public string CALLAZA_p_ColumnUID
        {
            get { return callaza_i_sColumnUID; }
        }

        /// <summary>
        /// The alias (UID) of the bound user data source.
        /// </summary>
        public string CALLAZA_p_ColumnAlias
        {
            get { return callaza_i_sColumnAlias; }
        }

        public SAPbouiCOM.UserDataSource CALLAZA_p_SboUserDataSource
        {
            get { return callaza_i_sboUserDataSource; }
        }

        internal bool CALLAZA_p_Mandatory
        {
            get { return callaza_i_bMandatory; }
        }

        public string CALLAZA_p_MandatoryErrMsg
        {
            get { return callaza_i_sMandatoryErrMsg; }
        }

        public CALLAZA_Mappings CALLAZA_p_MappingMtx
        {
            get { return callaza_i_clsMappingMtx; }
        }

        /// <summary>
        /// The value of the bound user data source as the source keeps it (database format).
        /// </summary>
        public string CALLAZA_p_Value
        {
            get { return CALLAZA_m_GetSourceValue(callaza_i_sboUserDataSource); }
            set
            {
                callaza_i_sboUserDataSource.ValueEx = value;
                callaza_i_sValueWritten = value;
            }
        }

        /// <summary>
        /// get: the value in SQL/invariant form (numbers with '.', dates yyyyMMdd, "" when empty);
        /// set: takes an SQL or .NET string and stores it in the data source's format.
        /// </summary>
        public string CALLAZA_p_ValueConverted
        {
            get { return CALLAZA_m_ToSql(callaza_i_sboUserDataSource); }
            set
            {
                string callaza_l_sValue = CALLAZA_m_FromSql(callaza_i_sboUserDataSource.DataType, value);
                callaza_i_sboUserDataSource.ValueEx = callaza_l_sValue;
                callaza_i_sValueWritten = callaza_l_sValue;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The value as a date: true gives the SQL form yyyyMMdd, false the short date of the
        /// current culture; "" when empty.
        /// </summary>
        public string CALLAZA_m_ValueDateConverted(bool callaza_a_bSql)
        {
            return CALLAZA_m_DateConverted(CALLAZA_m_GetSourceValue(callaza_i_sboUserDataSource), callaza_a_bSql);
        }

        internal bool CALLAZA_m_IsChanged()
        {
            return CALLAZA_m_GetSourceValue(callaza_i_sboUserDataSource) != callaza_i_sValueWritten;
        }

        #endregion

        #region Conversions (shared with CALLAZA_Item)

        internal static string CALLAZA_m_GetSourceValue(SAPbouiCOM.UserDataSource callaza_a_sboUserDataSource)
        {
            if (callaza_a_sboUserDataSource == null) return "";

            string callaza_l_sValue = callaza_a_sboUserDataSource.ValueEx;
            return callaza_l_sValue == null ? "" : callaza_l_sValue;
        }

        internal static bool CALLAZA_m_IsNumber(SAPbouiCOM.BoDataType callaza_a_eType)
        {
            switch (callaza_a_eType)
            {
                case SAPbouiCOM.BoDataType.dt_SHORT_TEXT:
                case SAPbouiCOM.BoDataType.dt_LONG_TEXT:
                case SAPbouiCOM.BoDataType.dt_DATE:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// The source value in SQL/invariant form. ValueEx already holds the database format, so
        /// numbers are only normalised and dates stay yyyyMMdd.
        /// </summary>
        internal static string CALLAZA_m_ToSql(SAPbouiCOM.UserDataSource callaza_a_sboUserDataSource)
        {
            string callaza_l_sValue = CALLAZA_m_GetSourceValue(callaza_a_sboUserDataSource);

            if (callaza_l_sValue.Trim() == "") return "";

            if (callaza_a_sboUserDataSource.DataType == SAPbouiCOM.BoDataType.dt_DATE)
                return CALLAZA_m_DateConverted(callaza_l_sValue, true);

            if (CALLAZA_m_IsNumber(callaza_a_sboUserDataSource.DataType))
            {
                decimal callaza_l_dValue;
                if (decimal.TryParse(callaza_l_sValue.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_dValue))
                    return callaza_l_dValue.ToString(CultureInfo.InvariantCulture);
            }

            return callaza_l_sValue;
        }

        /// <summary>
        /// Converts an SQL or .NET string (invariant number, yyyyMMdd or a parsable date) into the
        /// user data source's database format. Unparsable text is stored as it is.
        /// </summary>
        internal static string CALLAZA_m_FromSql(SAPbouiCOM.BoDataType callaza_a_eType, string callaza_a_sValue)
        {
            if (callaza_a_sValue == null) return "";

            if (callaza_a_eType == SAPbouiCOM.BoDataType.dt_DATE)
                return CALLAZA_m_DateConverted(callaza_a_sValue, true);

            if (CALLAZA_m_IsNumber(callaza_a_eType))
            {
                decimal callaza_l_dValue;
                string callaza_l_sValue = callaza_a_sValue.Trim();

                if (callaza_l_sValue == "") return "";

                // SQL text is invariant; a .NET ToString() of a number follows the current culture.
                if (!decimal.TryParse(callaza_l_sValue, NumberStyles.Float, CultureInfo.InvariantCulture, out callaza_l_dValue)
                    && !decimal.TryParse(callaza_l_sValue, NumberStyles.Number, CultureInfo.CurrentCulture, out callaza_l_dValue))
                    return callaza_a_sValue;

                if (callaza_a_eType == SAPbouiCOM.BoDataType.dt_LONG_NUMBER || callaza_a_eType == SAPbouiCOM.BoDataType.dt_SHORT_NUMBER)
                    return decimal.Round(callaza_l_dValue, 0).ToString("0", CultureInfo.InvariantCulture);

                return callaza_l_dValue.ToString(CultureInfo.InvariantCulture);
            }

            return callaza_a_sValue;
        }

        /// <summary>
        /// A date given as yyyyMMdd or as date text (current culture first, then invariant): true
        /// gives yyyyMMdd, false the short date of the current culture. Empty stays empty;
        /// unparsable text is returned unchanged.
        /// </summary>
        internal static string CALLAZA_m_DateConverted(string callaza_a_sValue, bool callaza_a_bSql)
        {
            if (callaza_a_sValue == null || callaza_a_sValue.Trim() == "") return "";

            string callaza_l_sValue = callaza_a_sValue.Trim();
            DateTime callaza_l_dtValue;

            if (!DateTime.TryParseExact(callaza_l_sValue, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out callaza_l_dtValue)
                && !DateTime.TryParse(callaza_l_sValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out callaza_l_dtValue)
                && !DateTime.TryParse(callaza_l_sValue, CultureInfo.InvariantCulture, DateTimeStyles.None, out callaza_l_dtValue))
                return callaza_a_sValue;

            if (callaza_a_bSql) return callaza_l_dtValue.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

            return callaza_l_dtValue.ToString("d", CultureInfo.CurrentCulture);
        }

        #endregion
    }
}
