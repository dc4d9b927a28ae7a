using System;
using System.Collections;
using System.Xml;

namespace CALLAZA.Base.Menu
{
    /// <summary>
    /// A menu of the add-on: loads the menu XML file of its name into the client, optionally its
    /// extended menu file, and removes what each file added. Add-ons derive from it to handle
    /// their menu events.
    /// </summary>
    public class CALLAZA_Menu
    {
        #region Variable
        // The add-on owning the menu
        private CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_i_clsAddOn;
        // The menu name, also its key in the add-on's menu collection
        private string callaza_i_sMenuUID;
        // Suffix of the extended menu file name
        private const string callaza_i_sExtendedSuffix = "_EXT";
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor: loads &lt;MenuDirectoryPath&gt;&lt;name&gt;.xml into the client
        /// </summary>
        /// <param name="callaza_a_clsAddOn">The add-on</param>
        /// <param name="callaza_a_sMenuName">The menu name ("CALLAZA_SAPMENU" for the main menu)</param>
        public CALLAZA_Menu(CALLAZA.Base.AddOn.CALLAZA_AddOn callaza_a_clsAddOn, string callaza_a_sMenuName)
        {
            callaza_i_clsAddOn = callaza_a_clsAddOn;
            callaza_i_sMenuUID = callaza_a_sMenuName;
            CALLAZA_m_LoadMenuFile(CALLAZA_m_GetMenuFilePath(""));
        }
        #endregion

        #region Property
        /// <summary>
        /// Property to return the menu name
        /// </summary>
        public string CALLAZA_p_MenuUID
        {
            get { return callaza_i_sMenuUID; }
        }

        /// <summary>
        /// Property to return the add-on owning the menu
        /// </summary>
        public CALLAZA.Base.AddOn.CALLAZA_AddOn CALLAZA_p_AddOn
        {
            get { return callaza_i_clsAddOn; }
        }
        #endregion

        #region CALLAZA_m_LoadCallazaExtendedMenu
        /// <summary>
        /// Loads the extended menu file &lt;name&gt;_EXT.xml into the client
        /// </summary>
        public void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            CALLAZA_m_LoadMenuFile(CALLAZA_m_GetMenuFilePath(callaza_i_sExtendedSuffix));
        }
        #endregion

        #region CALLAZA_m_UnLoadCallazaMenu
        /// <summary>
        /// Removes from the client the menus that the menu file adds
        /// </summary>
        public void CALLAZA_m_UnLoadCallazaMenu()
        {
            CALLAZA_m_UnLoadMenuFile(CALLAZA_m_GetMenuFilePath(""));
        }
        #endregion

        #region CALLAZA_m_UnLoadCallazaExtendedMenu
        /// <summary>
        /// Removes from the client the menus that the extended menu file adds
        /// </summary>
        public void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            CALLAZA_m_UnLoadMenuFile(CALLAZA_m_GetMenuFilePath(callaza_i_sExtendedSuffix));
        }
        #endregion

        #region CALLAZA_m_HandleMenuEvent
        /// <summary>
        /// Handles a menu event of the client, to be overridden; lets the event bubble
        /// </summary>
        /// <param name="pVal">The menu event</param>
        /// <param name="BubbleEvent">False to stop the client handling the event</param>
        public virtual void CALLAZA_m_HandleMenuEvent(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            BubbleEvent = true;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Builds the path of a menu file of this menu
        /// </summary>
        private string CALLAZA_m_GetMenuFilePath(string callaza_a_sSuffix)
        {
            return callaza_i_clsAddOn.CALLAZA_p_MenuDirectoryPath + callaza_i_sMenuUID + callaza_a_sSuffix + callaza_i_clsAddOn.CALLAZA_p_MenuExtension;
        }

        /// <summary>
        /// Passes the menu XML file to the client
        /// </summary>
        private void CALLAZA_m_LoadMenuFile(string callaza_a_sPath)
        {
            string callaza_l_sXml = System.IO.File.ReadAllText(callaza_a_sPath);
            callaza_i_clsAddOn.CALLAZA_p_SboApplication.LoadBatchActions(ref callaza_l_sXml);
        }

        /// <summary>
        /// Removes the menus that the file's "add" actions add, those that exist, the last added
        /// first (so sub-menus go before their parents)
        /// </summary>
        private void CALLAZA_m_UnLoadMenuFile(string callaza_a_sPath)
        {
            XmlDocument callaza_l_xmlDoc = new XmlDocument();
            callaza_l_xmlDoc.Load(callaza_a_sPath);
            ArrayList callaza_l_alUIDs = new ArrayList();
            foreach (XmlElement callaza_l_xmlMenu in callaza_l_xmlDoc.SelectNodes("//action[@type='add']/Menu"))
            {
                string callaza_l_sUID = callaza_l_xmlMenu.GetAttribute("UniqueID");
                if (callaza_l_sUID != "") callaza_l_alUIDs.Add(callaza_l_sUID);
            }
            SAPbouiCOM.Menus callaza_l_sboMenus = callaza_i_clsAddOn.CALLAZA_p_SboApplication.Menus;
            for (int callaza_l_i = callaza_l_alUIDs.Count - 1; callaza_l_i >= 0; callaza_l_i--)
            {
                string callaza_l_sUID = (string)callaza_l_alUIDs[callaza_l_i];
                if (callaza_l_sboMenus.Exists(callaza_l_sUID)) callaza_l_sboMenus.RemoveEx(callaza_l_sUID);
            }
        }
        #endregion
    }
}
