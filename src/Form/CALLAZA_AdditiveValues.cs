using System;
using System.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// Extra field values written into a user table record after the form's items and columns.
    /// </summary>
    public class CALLAZA_AdditiveValues : System.Collections.CollectionBase
    {
        #region Methods

        /// <summary>
        /// Adds a value for a field of a user table (name without "@", compared exactly).
        /// </summary>
        public CALLAZA_AdditiveValue CALLAZA_m_Add(string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue)
        {
            CALLAZA_AdditiveValue callaza_l_clsAdditiveValue = new CALLAZA_AdditiveValue(callaza_a_sTable, callaza_a_sField, callaza_a_sValue);
            base.List.Add(callaza_l_clsAdditiveValue);
            return callaza_l_clsAdditiveValue;
        }

        #endregion
    }

    /// <summary>
    /// One extra value: table, field and the value written as it is.
    /// </summary>
    public class CALLAZA_AdditiveValue
    {
        private string callaza_i_sTable;
        private string callaza_i_sField;
        private string callaza_i_sValue;

        public CALLAZA_AdditiveValue(string callaza_a_sTable, string callaza_a_sField, string callaza_a_sValue)
        {
            callaza_i_sTable = callaza_a_sTable;
            callaza_i_sField = callaza_a_sField;
            callaza_i_sValue = callaza_a_sValue;
        }

        #region Properties

        public string CALLAZA_p_Table
        {
            get { return callaza_i_sTable; }
        }

        public string CALLAZA_p_Field
        {
            get { return callaza_i_sField; }
        }

        public string CALLAZA_p_Value
        {
            get { return callaza_i_sValue; }
        }

        #endregion
    }
}
