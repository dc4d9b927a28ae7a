using System;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// The framework's loading form (CALLAZA_LOAD.srf): a small centred form with one text item
    /// showing what the add-on is doing.
    /// </summary>
    public class CALLAZA_LOAD : CALLAZA.Base.Form.CALLAZA_Form
    {
        // The static text item of CALLAZA_LOAD.srf
        private string callaza_i_sMessageItemUID = "lblMsg";

        public CALLAZA_LOAD(CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_oParent)
            : base(callaza_a_clsAddOn, callaza_a_sFormName, callaza_a_oParent)
        {
        }

        #region Properties

        /// <summary>
        /// Writes the message into the form's text item.
        /// </summary>
        public string CALLAZA_p_sMessage
        {
            set
            {
                if (CALLAZA_p_SboForm != null)
                    ((SAPbouiCOM.StaticText)CALLAZA_p_SboForm.Items.Item(callaza_i_sMessageItemUID).Specific).Caption = value;
            }
        }

        #endregion
    }
}
