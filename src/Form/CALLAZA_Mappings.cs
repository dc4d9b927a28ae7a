using System;
using System.Collections;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// The table mappings of one item or grid column: for each user table (name without "@")
    /// the field the value is written to. Filled from the form's _ds.xml file.
    /// </summary>
    public class CALLAZA_Mappings : System.Collections.CollectionBase
    {
        #region Properties

        /// <summary>
        /// The mapping for the given user table; an unknown table throws.
        /// </summary>
        public CALLAZA_Mapping this[string callaza_a_sTable]
        {
            get
            {
                foreach (CALLAZA_Mapping callaza_l_clsMapping in base.List)
                    if (callaza_l_clsMapping.CALLAZA_p_Table == callaza_a_sTable) return callaza_l_clsMapping;

                throw new IndexOutOfRangeException("CALLAZA_Mappings :: {" + callaza_a_sTable + "} !");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Tells whether the item or column is mapped to the given user table (exact name).
        /// </summary>
        public bool CALLAZA_m_Contains(string callaza_a_sTable)
        {
            foreach (CALLAZA_Mapping callaza_l_clsMapping in base.List)
                if (callaza_l_clsMapping.CALLAZA_p_Table == callaza_a_sTable) return true;

            return false;
        }

        /// <summary>
        /// Adds a mapping; used while the form reads its _ds.xml file.
        /// </summary>
        internal void CALLAZA_m_Add(string callaza_a_sTable, string callaza_a_sFieldName)
        {
            base.List.Add(new CALLAZA_Mapping(callaza_a_sTable, callaza_a_sFieldName));
        }

        #endregion
    }

    /// <summary>
    /// One mapping: a user table and the field of that table.
    /// </summary>
    public class CALLAZA_Mapping
    {
        private string callaza_i_sTable;
        private string callaza_i_sFieldName;

        internal CALLAZA_Mapping(string callaza_a_sTable, string callaza_a_sFieldName)
        {
            callaza_i_sTable = callaza_a_sTable;
            callaza_i_sFieldName = callaza_a_sFieldName;
        }

        #region Properties

        internal string CALLAZA_p_Table
        {
            get { return callaza_i_sTable; }
        }

        public string CALLAZA_p_FieldName
        {
            get { return callaza_i_sFieldName; }
        }

        #endregion
    }
}
