using System;
using System.Globalization;
using System.Xml;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// Reads and writes the position, size and visibility attributes of the form element of a
    /// .srf file, so a form can be placed before it is loaded.
    /// </summary>
    public class CALLAZA_FormFileSrf
    {
        private string callaza_i_sPath;
        private XmlDocument callaza_i_xdSrf;
        private XmlElement callaza_i_xeForm;

        public CALLAZA_FormFileSrf(string callaza_a_sSrfPath)
        {
            callaza_i_sPath = callaza_a_sSrfPath;
            callaza_i_xdSrf = new XmlDocument();
            callaza_i_xdSrf.Load(callaza_a_sSrfPath);
            callaza_i_xeForm = (XmlElement)callaza_i_xdSrf.GetElementsByTagName("form")[0];
        }

        #region Properties

        public int Left
        {
            get { return CALLAZA_m_GetInt("left"); }
            set { CALLAZA_m_SetInt("left", value); }
        }

        public int Top
        {
            get { return CALLAZA_m_GetInt("top"); }
            set { CALLAZA_m_SetInt("top", value); }
        }

        public int Width
        {
            get { return CALLAZA_m_GetInt("width"); }
        }

        public int Height
        {
            get { return CALLAZA_m_GetInt("height"); }
        }

        public bool Visible
        {
            set { callaza_i_xeForm.SetAttribute("visible", value ? "1" : "0"); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the file back to the path it was read from.
        /// </summary>
        public void Save()
        {
            callaza_i_xdSrf.Save(callaza_i_sPath);
        }

        /// <summary>
        /// An attribute of the form element as a number; 0 when it is missing or empty.
        /// </summary>
        private int CALLAZA_m_GetInt(string callaza_a_sAttribute)
        {
            string callaza_l_sValue = callaza_i_xeForm.GetAttribute(callaza_a_sAttribute);
            return callaza_l_sValue == "" ? 0 : int.Parse(callaza_l_sValue, CultureInfo.InvariantCulture);
        }

        private void CALLAZA_m_SetInt(string callaza_a_sAttribute, int callaza_a_iValue)
        {
            callaza_i_xeForm.SetAttribute(callaza_a_sAttribute, callaza_a_iValue.ToString(CultureInfo.InvariantCulture));
        }

        #endregion
    }
}
