using System;
using System.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// The data items of a form, in the order of the form's _ds.xml file.
    /// </summary>
    public class CALLAZA_Items : System.Collections.CollectionBase
    {
        #region Properties

        /// <summary>
        /// The items flagged mandatory in the _ds.xml file.
        /// </summary>
        public ArrayList CALLAZA_p_MandatoryItems
        {
            get
            {
                ArrayList callaza_l_alMandatory = new ArrayList();

                foreach (CALLAZA_Item callaza_l_clsItem in base.List)
                    if (callaza_l_clsItem.CALLAZA_p_Mandatory) callaza_l_alMandatory.Add(callaza_l_clsItem);

                return callaza_l_alMandatory;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Adds an item; used while the form reads its _ds.xml file.
        /// </summary>
        internal void CALLAZA_m_Add(CALLAZA_Item callaza_a_clsItem)
        {
            base.List.Add(callaza_a_clsItem);
        }

        #endregion
    }

    /// <summary>
    /// One form item and the user data source it is bound to.
    /// </summary>
    public class CALLAZA_Item
    {
        private string callaza_i_sItemUID;
        private SAPbouiCOM.Item callaza_i_sboItem;
        private SAPbouiCOM.UserDataSource callaza_i_sboUserDataSource;
        private bool callaza_i_bMandatory;
        private string callaza_i_sMandatoryErrMsg;
        private CALLAZA_Mappings callaza_i_clsMapping = new CALLAZA_Mappings();

        internal CALLAZA_Item(string callaza_a_sItemUID, SAPbouiCOM.Item callaza_a_sboItem, SAPbouiCOM.UserDataSource callaza_a_sboUserDataSource, bool callaza_a_bMandatory, string callaza_a_sMandatoryErrMsg)
        {
            callaza_i_sItemUID = callaza_a_sItemUID;
            callaza_i_sboItem = callaza_a_sboItem;
            callaza_i_sboUserDataSource = callaza_a_sboUserDataSource;
            callaza_i_bMandatory = callaza_a_bMandatory;
            callaza_i_sMandatoryErrMsg = callaza_a_sMandatoryErrMsg;
        }

        #region Properties

        public string CALLAZA_p_ItemUID
        {
            get { return callaza_i_sItemUID; }
        }

        public SAPbouiCOM.Item CALLAZA_p_SboItem
        {
            get { return callaza_i_sboItem; }
        }

        /// <summary>
        /// The bound user data source; null when the _ds.xml file names none.
        /// </summary>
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

        public CALLAZA_Mappings CALLAZA_p_Mapping
        {
            get { return callaza_i_clsMapping; }
        }

        /// <summary>
        /// The value of the bound user data source as the source keeps it; without a source (an item
        /// bound to a company table) the value that the client's edit text or combo box holds.
        /// </summary>
        public string CALLAZA_p_Value
        {
            get
            {
                if (callaza_i_sboUserDataSource != null) return CALLAZA_ColumnMtx.CALLAZA_m_GetSourceValue(callaza_i_sboUserDataSource);
                object callaza_l_oSpecific = callaza_i_sboItem.Specific;
                if (callaza_l_oSpecific is SAPbouiCOM.EditText) return ((SAPbouiCOM.EditText)callaza_l_oSpecific).Value;
                if (callaza_l_oSpecific is SAPbouiCOM.ComboBox) return ((SAPbouiCOM.ComboBox)callaza_l_oSpecific).Value;
                return "";
            }
        }

        /// <summary>
        /// The value in SQL/invariant form (numbers with '.', dates yyyyMMdd, "" when empty).
        /// </summary>
        public string CALLAZA_p_ValueConverted
        {
            get { return callaza_i_sboUserDataSource == null ? "" : CALLAZA_ColumnMtx.CALLAZA_m_ToSql(callaza_i_sboUserDataSource); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The value as a date: true gives the SQL form yyyyMMdd, false the short date of the
        /// current culture; "" when empty.
        /// </summary>
        public string CALLAZA_m_ValueDateConverted(bool callaza_a_bSql)
        {
            return CALLAZA_ColumnMtx.CALLAZA_m_DateConverted(CALLAZA_ColumnMtx.CALLAZA_m_GetSourceValue(callaza_i_sboUserDataSource), callaza_a_bSql);
        }

        #endregion
    }
}
