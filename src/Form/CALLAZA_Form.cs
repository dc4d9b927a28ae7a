using System;
using System.Xml;

namespace CALLAZA.Base.Form
{
    /// <summary>
    /// An add-on form: loads its .srf file into the client, registers itself with the add-on under
    /// the client form's unique id and wraps the items, grids and columns listed in its _ds.xml
    /// file. Add-ons derive from it and override the event handlers.
    /// </summary>
    public class CALLAZA_Form
    {
        #region Variable
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        // The form name; "CALLAZA_SAPFORM" for the handler of the client's own forms
        private string callaza_i_sFormUID;
        // The object that asked for the form (a CALLAZA_Form for a modal child)
        private object callaza_i_oParent;
        private SAPbouiCOM.Form callaza_i_sboForm = null;
        private CALLAZA_Items callaza_i_clsItems;
        private CALLAZA_Matrixes callaza_i_clsMatrixes;
        // Modal link: the parent this form blocks, and the child that blocks this form
        private CALLAZA_Form callaza_i_clsModalParent = null;
        private CALLAZA_Form callaza_i_clsModalChild = null;
        #endregion

        public CALLAZA_Form(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sFormName, object callaza_a_oParent)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sFormUID = callaza_a_sFormName;
            callaza_i_oParent = callaza_a_oParent;
            callaza_i_clsItems = new CALLAZA_Items();
            callaza_i_clsMatrixes = new CALLAZA_Matrixes(this);
        }

        #region Properties

        /// <summary>
        /// The form name (the .srf file name), not the client form's unique id.
        /// </summary>
        public string CALLAZA_p_FormUID
        {
            get { return callaza_i_sFormUID; }
        }

        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }

        public CALLAZA.Base.Bussiness.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsAddOn.CALLAZA_p_Bussiness; }
        }

        /// <summary>
        /// The client form; null before CALLAZA_m_AssignSboForm and for the SAP-form handler.
        /// </summary>
        public SAPbouiCOM.Form CALLAZA_p_SboForm
        {
            get { return callaza_i_sboForm; }
        }

        public CALLAZA_Items CALLAZA_p_Items
        {
            get { return callaza_i_clsItems; }
        }

        public CALLAZA_Matrixes CALLAZA_p_Matrixes
        {
            get { return callaza_i_clsMatrixes; }
        }

        #endregion

        #region CALLAZA_m_AssignSboForm
        /// <summary>
        /// Loads &lt;FormsDirectoryPath&gt;&lt;name&gt;.srf into the client under the unique id
        /// name + form counter, registers the form in the add-on's forms collection under that id
        /// and reads &lt;name&gt;_ds.xml when it exists.
        /// </summary>
        public void CALLAZA_m_AssignSboForm()
        {
            string callaza_l_sPath = callaza_i_clsAddOn.CALLAZA_p_FormsDirectoryPath + callaza_i_sFormUID;
            XmlDocument callaza_l_xdSrf = new XmlDocument();

            // Loading through XmlDocument honours the file's encoding (srf files are often UTF-16).
            callaza_l_xdSrf.Load(callaza_l_sPath + callaza_i_clsAddOn.CALLAZA_p_FormSrfExtension);
            string callaza_l_sSrf = callaza_i_clsAddOn.CALLAZA_m_AssignSboFormEvents(callaza_l_xdSrf.OuterXml);

            // The counter was raised for this form by CreateForm, so name + counter is unique.
            string callaza_l_sSboFormUID = callaza_i_sFormUID + callaza_i_clsAddOn.CALLAZA_p_FormCounter.ToString();
            callaza_l_xdSrf.LoadXml(callaza_l_sSrf);
            XmlElement callaza_l_xeForm = (XmlElement)callaza_l_xdSrf.GetElementsByTagName("form")[0];
            callaza_l_xeForm.SetAttribute("uid", callaza_l_sSboFormUID);
            callaza_l_sSrf = callaza_l_xdSrf.OuterXml;

            SAPbouiCOM.Application callaza_l_sboApplication = callaza_i_clsAddOn.CALLAZA_p_SboApplication;
            callaza_l_sboApplication.LoadBatchActions(ref callaza_l_sSrf);
            callaza_i_sboForm = callaza_l_sboApplication.Forms.Item(callaza_l_sSboFormUID);

            // The event handlers of the add-on find the form by the client form's unique id.
            callaza_i_clsAddOn.CALLAZA_p_FormsCollection[callaza_l_sSboFormUID] = this;

            string callaza_l_sDataSourcePath = callaza_l_sPath + callaza_i_clsAddOn.CALLAZA_p_FormDataSourceExtension;
            if (System.IO.File.Exists(callaza_l_sDataSourcePath)) CALLAZA_m_ReadDataSources(callaza_l_sDataSourcePath);
        }

        /// <summary>
        /// Builds the items, grids and columns from the _ds.xml file: &lt;item uid datasource
        /// mandatory message&gt; and &lt;matrix uid&gt; with &lt;column uid datasource mandatory
        /// message&gt;, each with &lt;mapping table field&gt; children.
        /// </summary>
        private void CALLAZA_m_ReadDataSources(string callaza_a_sPath)
        {
            XmlDocument callaza_l_xdDataSources = new XmlDocument();
            callaza_l_xdDataSources.Load(callaza_a_sPath);
            SAPbouiCOM.UserDataSources callaza_l_sboUserDataSources = callaza_i_sboForm.DataSources.UserDataSources;

            foreach (XmlElement callaza_l_xeItem in callaza_l_xdDataSources.DocumentElement.SelectNodes("item"))
            {
                string callaza_l_sItemUID = callaza_l_xeItem.GetAttribute("uid");
                string callaza_l_sDataSource = callaza_l_xeItem.GetAttribute("datasource");

                CALLAZA_Item callaza_l_clsItem = new CALLAZA_Item(
                    callaza_l_sItemUID,
                    callaza_i_sboForm.Items.Item(callaza_l_sItemUID),
                    callaza_l_sDataSource == "" ? null : callaza_l_sboUserDataSources.Item(callaza_l_sDataSource),
                    callaza_l_xeItem.GetAttribute("mandatory") == "1",
                    callaza_l_xeItem.GetAttribute("message"));

                foreach (XmlElement callaza_l_xeMapping in callaza_l_xeItem.SelectNodes("mapping"))
                    callaza_l_clsItem.CALLAZA_p_Mapping.CALLAZA_m_Add(callaza_l_xeMapping.GetAttribute("table"), callaza_l_xeMapping.GetAttribute("field"));

                callaza_i_clsItems.CALLAZA_m_Add(callaza_l_clsItem);
            }

            foreach (XmlElement callaza_l_xeMatrix in callaza_l_xdDataSources.DocumentElement.SelectNodes("matrix"))
            {
                string callaza_l_sMatrixUID = callaza_l_xeMatrix.GetAttribute("uid");
                CALLAZA_Matrix callaza_l_clsMatrix = callaza_i_clsMatrixes.CALLAZA_m_Add(callaza_l_sMatrixUID);
                callaza_l_clsMatrix.CALLAZA_p_SboItem = callaza_i_sboForm.Items.Item(callaza_l_sMatrixUID);

                // Column order is the file's order; the first column is the row-number column.
                foreach (XmlElement callaza_l_xeColumn in callaza_l_xeMatrix.SelectNodes("column"))
                {
                    string callaza_l_sDataSource = callaza_l_xeColumn.GetAttribute("datasource");

                    CALLAZA_ColumnMtx callaza_l_clsColumnMtx = new CALLAZA_ColumnMtx(
                        callaza_l_xeColumn.GetAttribute("uid"),
                        callaza_l_sDataSource,
                        callaza_l_sboUserDataSources.Item(callaza_l_sDataSource),
                        callaza_l_xeColumn.GetAttribute("mandatory") == "1",
                        callaza_l_xeColumn.GetAttribute("message"));

                    foreach (XmlElement callaza_l_xeMapping in callaza_l_xeColumn.SelectNodes("mapping"))
                        callaza_l_clsColumnMtx.CALLAZA_p_MappingMtx.CALLAZA_m_Add(callaza_l_xeMapping.GetAttribute("table"), callaza_l_xeMapping.GetAttribute("field"));

                    callaza_l_clsMatrix.CALLAZA_p_ColumnsMtx.CALLAZA_m_Add(callaza_l_clsColumnMtx);
                }
            }
        }
        #endregion

        #region CALLAZA_m_LoadingEnd
        /// <summary>
        /// Shows the form: the srf file is saved hidden so the form is finished before it appears.
        /// </summary>
        public void CALLAZA_m_LoadingEnd()
        {
            if (callaza_i_sboForm != null) callaza_i_sboForm.Visible = true;
        }
        #endregion

        #region Modal
        /// <summary>
        /// Makes this form the modal child of the CALLAZA_Form that asked for it.
        /// </summary>
        public void CALLAZA_m_ModalSet()
        {
            CALLAZA_Form callaza_l_clsParent = callaza_i_oParent as CALLAZA_Form;

            if (callaza_l_clsParent != null && callaza_i_sboForm != null)
            {
                callaza_i_clsModalParent = callaza_l_clsParent;
                callaza_l_clsParent.callaza_i_clsModalChild = this;
            }
        }

        /// <summary>
        /// True while a modal child of this form is open: the event is consumed and the child is
        /// brought to the front.
        /// </summary>
        public bool CALLAZA_m_ModalEvent(ref SAPbouiCOM.ItemEvent callaza_a_sboItemEvent)
        {
            if (callaza_i_clsModalChild == null) return false;

            SAPbouiCOM.Form callaza_l_sboChildForm = callaza_i_clsModalChild.CALLAZA_p_SboForm;
            if (!callaza_l_sboChildForm.Selected) callaza_l_sboChildForm.Select();

            return true;
        }

        /// <summary>
        /// Releases the modal link when this form closes.
        /// </summary>
        public void CALLAZA_m_ModalClose()
        {
            if (callaza_i_clsModalParent != null)
            {
                if (callaza_i_clsModalParent.callaza_i_clsModalChild == this) callaza_i_clsModalParent.callaza_i_clsModalChild = null;
                callaza_i_clsModalParent = null;
            }
        }
        #endregion

        #region Event handlers
        /// <summary>
        /// Item and form events of this form; to be overridden.
        /// </summary>
        public virtual void CALLAZA_m_HandleFormEvent(ref SAPbouiCOM.ItemEvent callaza_a_sboItemEvent, out bool callaza_a_bBubbleEvent)
        {
            callaza_a_bBubbleEvent = true;
        }

        /// <summary>
        /// Form data events (add, update, load of a business object); to be overridden.
        /// </summary>
        public virtual void CALLAZA_m_HandleFormDataEvent(ref SAPbouiCOM.BusinessObjectInfo callaza_a_sboBusinessObjectInfo, out bool callaza_a_bBubbleEvent)
        {
            callaza_a_bBubbleEvent = true;
        }

        /// <summary>
        /// Right-click events; to be overridden.
        /// </summary>
        public virtual void CALLAZA_m_HandleRightClickEvent(ref SAPbouiCOM.ContextMenuInfo callaza_a_sboContextMenuInfo, out bool callaza_a_bBubbleEvent)
        {
            callaza_a_bBubbleEvent = true;
        }

        /// <summary>
        /// Toolbar commands (1281, 1282, 1288-1291) while this form is active; to be overridden.
        /// </summary>
        public virtual void CALLAZA_m_HandleToolBarEvent(ref SAPbouiCOM.MenuEvent callaza_a_sboMenuEvent, out bool callaza_a_bBubbleEvent)
        {
            callaza_a_bBubbleEvent = true;
        }

        /// <summary>
        /// System menu commands for the selected client form; to be overridden.
        /// </summary>
        public virtual void CALLAZA_m_HandleSysMenuEvent(ref SAPbouiCOM.Form callaza_a_sboForm, ref SAPbouiCOM.MenuEvent callaza_a_sboMenuEvent, out bool callaza_a_bBubbleEvent)
        {
            callaza_a_bBubbleEvent = true;
        }
        #endregion
    }
}
