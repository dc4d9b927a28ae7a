/*
 * Runs one SAP Business One UI add-on. The constructor connects to the client, builds the resource
 * paths, connects the company and loads language, licence and number formats, and subscribes to
 * client events last. Forms and menus come from virtual loaders that a subclass overrides, and
 * each event handler routes a client event to the wrapper stored under that event's unique ID.
 * Licences are unpacked from a length-prefixed record and checked by hash, add-on code, ICO and
 * dates, with a grace period. Dialogs run on a separate STA thread and pass their results back
 * through instance fields.
 */
using System;
using System.Collections;
using System.Data;

namespace CALLAZA.Base.AddOn
{
    /// <summary>
    /// Class managing the AddOn started
    /// </summary>
    public class CALLAZA_AddOn
    {
        #region Variable
        // Culture info for parsin decimals and dates
        private System.Globalization.CultureInfo callaza_i_ciCultureInfo = null;
        // User Name who launch the AddOn
        private string callaza_i_sUserName;
        // AddOn Name
        private string callaza_i_sAddOnName;
        // AddOn Owner
        private string callaza_i_sAddOnOwner;
        // AddOn Version
        private string callaza_i_sAddOnVersion;
        // The AddOn start diretory
        private string callaza_i_sAddOnStartUpPath;
        // The base form name for errors messages
        private string callaza_i_sBaseFormName = "CALLAZA_AddOn";
        // Message for use by StatusBar or MessageBox
        private string callaza_i_sMessage = "";
        // Counter for created form
        private long callaza_i_lFormCounter;
        // Counter for created menu
        private long callaza_i_lMenuCounter;
        // The AddOn code prefix
        private string callaza_i_sAddOnCode;
        // The AddOn prefix
        private string callaza_i_sAddOnPrefix;
        // The connect mode "A" (Addon) or "B" (Backend) or ""
        private string callaza_i_sConnectMode = "";
        // Hashtable containing created form
        private Hashtable callaza_i_htFormsCollection;
        // Hashtable containing created menu
        private Hashtable callaza_i_htMenuCollection;
        // Directory relative path where the *.srf form's files start stored
        private string callaza_i_sFormsDirectorySrc;   
        // Directory path where the user has write access
        private string callaza_i_sFormsDirectoryPath;
        // Directory path where the user SOURCE has write access
        private string callaza_i_sFormsDirectorySrcPath;

        // Directory relative path where the xml Menu file is stored
        private string callaza_i_sMenuDirectory;
        // Directory SFU relative path where the xml Menu file is stored
        private string callaza_i_sMenuDirectoryPath;
        // The extension of the Menu File
        private string callaza_i_sMenuExtension = ".xml";

        // Directory relative path where the eventual CodList files are stored
        private string callaza_i_sCodeListDirectory;
        // Directory path where the eventual CodList file are stored
        private string callaza_i_sCodeListDirectoryPath;
        /// <summary>
        /// Sub-folder Udf\ of the code-list path. It stays an empty string when the constructor
        /// gets no code-list directory, so callers can test it against "" and not against null.
        /// </summary>
        private string callaza_i_sCodeListUdfDirectoryPath = "";
        // The extension of the CodeList File
        private string callaza_i_sCodeListExtension = ".xml";

        // Directory relative path where the eventual XML help files are stored
        private string callaza_i_sHelpDirectory;
        // Directory path where the eventual XML help file are stored
        private string callaza_i_sHelpDirectoryPath;
        // The extension of the help file
        private string callaza_i_sHelpExtension = ".xml";

        // Directory relative path where the eventual XML message files are stored
        private string callaza_i_sMessagesDirectory;
        // Directory path where the eventual XML message file are stored
        private string callaza_i_sMessagesDirectoryPath;
        // The messages file XML
        private string callaza_i_sMessagesFileXML;
        // The messages file XSD
        private string callaza_i_sMessagesFileXSD;
        // The extension of the Messages file
        private string callaza_i_sMessagesExtension = ".xml";
        // The messages file
        private string callaza_i_sMessagesFile = "CALLAZA_Messages";

        // Directory relative path where the *.rpt files are stored
        private string callaza_i_sReportsDirectorySrc;       
        // Directory relative path where the relative location of reports *.rpt files
        private string callaza_i_sRptDirectory;
        // Directory path where the relative location of reports *.rpt files
        private string callaza_i_sRptDirectoryPath;
        // Directory path where the reports SOURCE file are stored
        private string callaza_i_sReportsDirectorySrcPath;
        // Directory path where the user has write access
        private string callaza_i_sReportsDirectoryPath;
        // The extension of the Rpt File
        private string callaza_i_sRptExtension = ".rpt";

        // Directory relative path where the SQL Schema *.xsd files are stored
        private string callaza_i_sSchemaDirectory;
        // Directory path where the SQL Schema *.xsd files are stored
        private string callaza_i_sSchemaDirectoryPath;
        // The extension of the Schema File
        private string callaza_i_sSchemaExtension = ".xsd";

        // Directory relative path where the eventual XML *.xml SQL files are stored
        private string callaza_i_sSqlSourceDirectory;
        // Directory path where the  eventual XML *.xml SQL files are stored
        private string callaza_i_sSqlSourceDirectoryPath;
        // The extension of the SQLSource File
        private string callaza_i_sSqlSourceExtension = ".xml";

        // Directory relative path where the image are stored
        private string callaza_i_sImagesDirectory;
        // Directory path where the image are stored
        private string callaza_i_sImagesDirectoryPath;

        // Directory relative path where the templates are stored
        private string callaza_i_sTemplatesDirectory;
        // Directory path where the templates are stored
        private string callaza_i_sTemplatesDirectoryPath;
        // The extension of the Forms File
        private string callaza_i_sFormSrfExtension = ".srf";
        // The extension of the Forms Data Source File
        private string callaza_i_sFormDataSourceExtension = "_ds.xml";
        // The prefixa for the naming convention
        private string callaza_i_sPrefixNamespace = "CALLAZA_";
        /// <summary>
        /// Optional second namespace prefix from the constructor. When it is not empty it replaces
        /// CALLAZA_ at the front of the NAS and MODUL table names, and CALLAZA_m_TestCompany also
        /// accepts it as a marker in table names.
        /// </summary>
        private string callaza_i_sPrefixNamespace2 = "";

        /// <summary>
        /// Chooses which value follows the prefix in the NAS and MODUL table names: 2 takes the
        /// add-on code, and every other value, including the default 1, takes the add-on prefix.
        /// </summary>
        private int callaza_i_iTablePrefix = 1;
        /// <summary>
        /// The NAS and MODUL table names are built once in the constructor and only read after
        /// that, through CALLAZA_p_TableNAS and CALLAZA_p_TableMODUL.
        /// </summary>
        private string callaza_i_sTableNAS = "";
        private string callaza_i_sTableMODUL = "";

        // The version of the Company Objects
        private string callaza_i_sCompanyFileVersion;
        // The version of the Company Stored Procedures
        private string callaza_i_sCompanySPFileVersion;
        // The version of the Company User Objects
        private string callaza_i_sCompanyOBFileVersion;
        // The encoding
        private System.Text.Encoding callaza_i_Encoding;        
        // SAP B1 data of company version (code list)
        private string callaza_i_sCompanyCLVersionRef = "";
        // AddOn data of company version (code list)
        private string callaza_i_sCompanyCLVersionCur = "";
        // SAP B1 - Company name
        private string callaza_i_sCompanyName = "";
        // RootFolder for the FolderBrowser
        private System.Environment.SpecialFolder callaza_i_enumFolderBrowserDialogRootFolder;
        // True if all test passed
        private bool callaza_i_bAddOnAllOK = false;
        // True if company test passed
        private bool callaza_i_bCompanyTestOK = false;
        // True if company SP test passed
        private bool callaza_i_bCompanySPTestOK = false;
        // True if company OB test passed
        private bool callaza_i_bCompanyOBTestOK = false;
        // True if company CL test passed
        private bool callaza_i_bCompanyCLTestOK = false;
        // True if Transactional
        private bool callaza_i_bTransactional = false;
        // False if the name of the license file is not the same as the add-on name
        private bool callaza_i_sAddonVersionChanged = false;
        // The current form
        private CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsForm;
        // The current form processed during the CALLAZA base events handling
        private CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsCurrentForm;
        // Form temporary for using only by SAP Event
        private CALLAZA.Base.Form.CALLAZA_Form callaza_i_FormTemporary;
        // The current form opened
        private CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsCurrentFormCALLAZA;
        // The current form opened
        private CALLAZA.Base.Form.CALLAZA_Form callaza_i_clsCurrentFormSAP;
        // The current form temporary
        private SAPbouiCOM.Form callaza_i_sboFormTemporary;
        // The current menu
        private CALLAZA.Base.Menu.CALLAZA_Menu callaza_i_clsMenu;
        // The current menu processed during the CALLAZA base events handling
        private CALLAZA.Base.Menu.CALLAZA_Menu callaza_i_clsCurrentMenu;
        // The bassines
        private CALLAZA.Base.Bussiness.CALLAZA_Bussiness callaza_i_clsBussiness;
        // The current SAP Business uiApplication object
        private SAPbouiCOM.Application callaza_i_sboApplication;
        // The current SAP Business Company object
        private SAPbobsCOM.Company callaza_i_sboCompany;
        // True to display the log message or clean the status bar message
        private bool callaza_i_bLogMsg = false;
        // The path of the log msg file
        private string callaza_i_sLogMsgFile = "";
        // Machine name
        private string callaza_i_sMachine = "";
        // Hashtable containg created Moduls
        private Hashtable callaza_i_htModuls = new Hashtable();
        /// <summary>
        /// Sub-module table. It is created empty and can be replaced as a whole through
        /// CALLAZA_p_SubModuls.
        /// </summary>
        private Hashtable callaza_i_htSubModuls = new Hashtable();
        // LicenceFrom
        private string callaza_i_sDFLicenceFrom = "";
        // LicenceTo
        private string callaza_i_sDFLicenceTo = "";
        // InstallationNumber SAP Business
        private string callaza_i_sSBOInstallationNumber = "";

        // System number 
        private string callaza_i_sSBOSystemNumber = "";
        // HardWareKey number
        private string callaza_i_sSBOHardwareKeyNumber = "";
        // Licence AddoOnCode
        private string callaza_i_sDFLicenceACOD = "";
        // Licence company ICO
        private string callaza_i_sDFLicenceICO = "";

        /// <summary>
        /// Suffix appended to the CLCreate column name that CALLAZA_m_TestCompany reads. For
        /// example, a suffix EN makes the test look for a column CLCreateEN.
        /// </summary>
        private string callaza_i_sLngSpecCL;
        private bool callaza_i_bLngSpecTestOK = false;
        private string callaza_i_sLngSpecTestError = "";

        // Temporary user profile path where is serverside executed
        private string callaza_i_sUserProfileTemp = "";

        /// <summary>
        /// RELEASE keeps copied form files from one start to the next. Any other value makes
        /// CALLAZA_m_HandleUserForms(true) delete the copies and copy them again. DEBUGDF, compared
        /// in upper case, also turns on the menu-event trace.
        /// </summary>
        private string callaza_i_sApplicationMode = "RELEASE";
        /// <summary>
        /// Writer for the DEBUGDF trace. The menu handler writes to it directly, so it must be
        /// assigned before the application mode is set to DEBUGDF.
        /// </summary>
        private System.IO.StreamWriter callaza_i_swLogDEBUGDF = null;


        private bool callaza_i_bSecurity = false;
        private bool callaza_i_bVerifyLicence = true;
        /// <summary>
        /// Company ICO read from the admin info in CALLAZA_m_GetSboLicence. It names the
        /// per-company .lic file and must equal the ICO carried by a licence.
        /// </summary>
        private string callaza_i_sCompanyICO = "";

        /// <summary>
        /// Dialog inputs and results. The dialogs run on another thread, so arguments go in and the
        /// chosen file name, folder or printer comes back through these fields. Two dialogs open at
        /// the same time would overwrite each other's values.
        /// </summary>
        private string callaza_i_sOpenFileName = "";
        private string callaza_i_sOpenFileDialogInitialDirectory = "";
        private string callaza_i_sOpenFileDialogFilter = "";
        private string callaza_i_sSaveFileName = "";
        private string callaza_i_sSaveFileDialogInitialDirectory = "";
        private string callaza_i_sSaveFileDialogFilter = "";
        private string callaza_i_sStringToSave = "";
        private string callaza_i_sSelectedPath = "";
        private string callaza_i_sDescription = "";
        private string callaza_i_sPrinterName = "";

        // SAP Date Separator
        private string callaza_i_sDateFormat = "";
        /// <summary>
        /// Filled together with the date format by CALLAZA_m_HandleVseobecneNastavenia. Like the
        /// time, thousand and decimal fields, it stays an empty string until that call.
        /// </summary>
        private string callaza_i_sDateSeparator = "";
        // SAP Time Separator
        private string callaza_i_sTimeFormat = "";
        // SAP Thousand Separator
        private string callaza_i_sThousandSeparator = "";
        // SAP Decimal Separator
        private string callaza_i_sDecimalSeparator = "";

        //True if successful initialization evend registration
        private bool callaza_i_bRegisteredAppEvent = false;
        /// <summary>
        /// Each flag turns true right after its handler is attached at the end of the constructor.
        /// A caller can read them to see which client events reach this object.
        /// </summary>
        private bool callaza_i_bRegisteredMenuEvent = false;
        private bool callaza_i_bRegisteredItemEvent = false;
        private bool callaza_i_bRegisteredFormDataEvent = false;
        private bool callaza_i_bRegisteredRightClickEvent = false;

        /// <summary>
        /// Grid step in pixels for form placement. Two forms closer than this on both axes count as
        /// overlapping, and the free-slot search moves by this step.
        /// </summary>
        private int callaza_i_iOffsetPosX = 32;
        private int callaza_i_iOffsetPosY = 32;
       
        #endregion
        #region Enum
        /// <summary>
        /// Kinds of value the parse methods can produce
        /// </summary>
        public enum callaza_enum_Parse : int
        {
            /// <summary>
            /// Each value selects one branch of CALLAZA_m_ParseValue and the boxed type that branch
            /// returns. Its name is also inserted into the parse error message.
            /// </summary>
            Int = 0,
            DateTime = 1,
            Decimal = 2,
            Double = 3,
            Float = 4,
        }
        #endregion
        #region Constructor
        /// <summary>
        /// Constructor callaza_i_sboApplication control class
        /// </summary>
        /// <param name="callaza_a_sAddOnName">The AddOn Name</param>
        /// <param name="callaza_a_sAddOnPrefix">The AddOn prefix</param>
        /// <param name="callaza_a_sConnectMode">The connect mode "A" (Addon) or "B" (Backend) or ""</param>
        /// <param name="callaza_a_sApplicationStartUpPath">The callaza_i_sApplicationStartUpPath of the application AddOn</param>
        /// <param name="callaza_a_sFormsDirectory">Directory path where the srf and xml files are stored</param>
        /// <param name="callaza_a_sRptDirectory">Directory path where the rpt files are stored</param>    
        /// <param name="callaza_a_sMenuDirectory">Directory path where the xml files are stored</param>    
        /// <param name="callaza_a_sCodeListDirectory">Directory path where the xml codelist files are stored</param>    
        /// <param name="callaza_a_sHelpDirectory">Directory path where the xml help files are stored</param>    
        /// <param name="callaza_a_sMessagesDirectory">Directory path where the xml messages files are stored</param>    
        /// <param name="callaza_a_sSchemaDirectory">Directory path where the xsd schema files are stored</param>    
        /// <param name="callaza_a_sSqlSourceDirectory">Directory path where the xml sql files are stored</param>
        /// <param name="callaza_a_sImagesDirectory">Directory path where the images are stored</param>
        public CALLAZA_AddOn(string callaza_a_sAddOnName, string callaza_a_sAddOnPrefix, string callaza_a_sConnectMode, string callaza_a_sApplicationStartUpPath, string callaza_a_sFormsDirectory, string callaza_a_sMenuDirectory, string callaza_a_sCodeListDirectory, string callaza_a_sHelpDirectory, string callaza_a_sMessagesDirectory, string callaza_a_sReportsDirectory, string callaza_a_sRptDirectory, string callaza_a_sSchemaDirectory, string callaza_a_sSqlSourceDirectory, string callaza_a_sImagesDirectory, string callaza_a_sTemplatesDirectory, string callaza_a_sPrefixNamespace2, string callaza_a_sAddOnCode, int callaza_a_iTablePrefix)
        {
            // The arguments are stored first, because the path building below and the start-up
            // calls read these fields rather than the parameters.
            callaza_i_sAddOnName = callaza_a_sAddOnName;            
            callaza_i_sAddOnCode = callaza_a_sAddOnCode;            
            callaza_i_sAddOnPrefix = callaza_a_sAddOnPrefix;            
            callaza_i_sConnectMode = callaza_a_sConnectMode;
            // Every derived path starts from this folder and relies on its trailing backslash. For
            // example, start-up path C:\App and menu folder Menu give C:\App\Menu\.
            callaza_i_sAddOnStartUpPath = callaza_a_sApplicationStartUpPath + "\\";
            callaza_i_sFormsDirectorySrc = callaza_a_sFormsDirectory;
            callaza_i_sMenuDirectory = callaza_a_sMenuDirectory;
            callaza_i_sCodeListDirectory = callaza_a_sCodeListDirectory;
            callaza_i_sHelpDirectory = callaza_a_sHelpDirectory;
            callaza_i_sMessagesDirectory = callaza_a_sMessagesDirectory;
            callaza_i_sReportsDirectorySrc = callaza_a_sReportsDirectory;
            callaza_i_sRptDirectory = callaza_a_sRptDirectory;
            callaza_i_sSchemaDirectory = callaza_a_sSchemaDirectory;
            callaza_i_sSqlSourceDirectory = callaza_a_sSqlSourceDirectory;
            callaza_i_sImagesDirectory = callaza_a_sImagesDirectory;
            callaza_i_sTemplatesDirectory = callaza_a_sTemplatesDirectory;
            callaza_i_sPrefixNamespace2 = callaza_a_sPrefixNamespace2;
            callaza_i_iTablePrefix = callaza_a_iTablePrefix;

            // An empty directory name leaves the matching path field null. String concatenations
            // built from that field later then produce just the file name, with no folder in
            // front.
            if (callaza_i_sMenuDirectory != "")
                callaza_i_sMenuDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sMenuDirectory + "\\";
            if (callaza_i_sCodeListDirectory != "")
            {
                callaza_i_sCodeListDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sCodeListDirectory + "\\";
                // Code lists for user-defined fields are looked up in a Udf sub-folder of the
                // code-list path, e.g. C:\App\CodeList\Udf\.
                callaza_i_sCodeListUdfDirectoryPath = callaza_i_sCodeListDirectoryPath + "Udf\\";
            }
            if (callaza_i_sHelpDirectory != "")
                callaza_i_sHelpDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sHelpDirectory + "\\";
            if (callaza_i_sMessagesDirectory != "")
                callaza_i_sMessagesDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sMessagesDirectory + "\\";
            if (callaza_i_sRptDirectory != "")
                callaza_i_sRptDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sRptDirectory + "\\";
            if (callaza_i_sSchemaDirectory != "")
                callaza_i_sSchemaDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sSchemaDirectory + "\\";
            if (callaza_i_sSqlSourceDirectory != "")
                callaza_i_sSqlSourceDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sSqlSourceDirectory + "\\";
            if (callaza_i_sImagesDirectory != "")
                callaza_i_sImagesDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sImagesDirectory + "\\";
            if (callaza_i_sTemplatesDirectory != "")
                callaza_i_sTemplatesDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sTemplatesDirectory + "\\";

            try
            {
                // Parsing always uses en-US, whatever the client's regional settings. A decimal in
                // a string must therefore use a point, e.g. 1234.5.
                callaza_i_ciCultureInfo = new System.Globalization.CultureInfo("en-US");

                // Both collections are keyed by the unique ID of a form or menu. The event
                // handlers find wrappers only through these keys, so anything not stored here
                // never receives events.
                callaza_i_htFormsCollection = new Hashtable();
                callaza_i_htMenuCollection = new Hashtable();
                callaza_i_lFormCounter = 0;
                callaza_i_lMenuCounter = 0;

                // Create the list of forms, module, submoduls with their right
                if (callaza_i_sPrefixNamespace2 != "")
                {
                    // Table prefix 2 uses the add-on code in the name. Any other value uses the
                    // add-on prefix. For example, prefix CALLAZA_, prefix AB and table prefix 1
                    // give CALLAZA_ABNAS.
                    callaza_i_sTableNAS = callaza_i_sPrefixNamespace2 + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "NAS";
                    callaza_i_sTableMODUL = callaza_i_sPrefixNamespace2 + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "MODUL";
                }
                else
                {
                    callaza_i_sTableNAS = callaza_i_sPrefixNamespace + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "NAS";
                    callaza_i_sTableMODUL = callaza_i_sPrefixNamespace + (callaza_i_iTablePrefix == 2 ? callaza_i_sAddOnCode : callaza_i_sAddOnPrefix) + "MODUL";
                }

                //Create the request SAP Business callaza_i_sboApplication object
                CALLAZA_m_GetSapApplication(out callaza_i_sboApplication);

                callaza_i_sCompanyName = callaza_i_sboApplication.Company.Name;  

                // The CALLAZA_Bussiness object receives this object. It is created before the
                // language and licence steps, which call through CALLAZA_p_Bussiness.
                callaza_i_clsBussiness = new CALLAZA.Base.Bussiness.CALLAZA_Bussiness(this);

                // The messages XML sits in the messages folder and its schema in the schema
                // folder, and both are named CALLAZA_Messages. For example, the result is
                // ...\Messages\CALLAZA_Messages.xml together with ...\Schema\CALLAZA_Messages.xsd.
                callaza_i_sMessagesFileXML =                    
                    callaza_i_sMessagesDirectoryPath +
                    callaza_i_sMessagesFile + 
                    callaza_i_sMessagesExtension;
                callaza_i_sMessagesFileXSD =
                    callaza_i_sSchemaDirectoryPath +
                    callaza_i_sMessagesFile +
                    callaza_i_sSchemaExtension;
                // CALLAZA_Lang must be set up before the path completion below and before any
                // later error text is looked up through CALLAZA_Lang, for example in
                // CALLAZA_m_ParseValue.
                CALLAZA_Lang.CALLAZA_m_Initialize(this);
                
                CALLAZA_Lang.CALLAZA_m_SetLanguageSpec();

                // The language folder is known only after CALLAZA_Lang is set up, so the report
                // and form paths are completed here.
                callaza_i_sRptDirectory = callaza_i_sRptDirectory + "\\" + CALLAZA_Lang.CALLAZA_p_MessagesLng;
                callaza_i_sRptDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sRptDirectory + "\\";

                

                // Connects the company in the constructor's connect mode, retrying for up to about
                // three minutes. A final failure ends start-up through the catch block below.
                CALLAZA_m_CompanyTestConnectivity();

                // An empty profile value later makes forms and reports be used straight from the
                // install folders instead of from per-user copies.
                callaza_i_sUserProfileTemp = CALLAZA_m_GetTempVariable();

                // Forms get a language sub-folder too, so Forms becomes Forms\EN for language EN.
                // The reports source folder gets no language sub-folder.
                callaza_i_sFormsDirectorySrc = callaza_i_sFormsDirectorySrc + "\\" + CALLAZA_Lang.CALLAZA_p_MessagesLng;
                callaza_i_sFormsDirectorySrcPath = callaza_i_sAddOnStartUpPath + callaza_i_sFormsDirectorySrc + "\\";
                callaza_i_sReportsDirectorySrcPath = callaza_i_sAddOnStartUpPath + callaza_i_sReportsDirectorySrc + "\\";
                // Needs CALLAZA_p_Bussiness and the user profile path, so it has to run after both
                // are set.
                CALLAZA_m_HandleUserReports();

                // Passing true lets a stored licence record supply the installation, system and
                // hardware numbers instead of reading them from a client form.
                CALLAZA_m_GetSboLicence(true);
                // Fills the date, time, thousand and decimal formats that the format properties
                // expose. Before this call they are empty strings.
                CALLAZA_m_HandleVseobecneNastavenia(); 

                // The client's events reach the add-on through these five handlers. They are
                // subscribed last, so the client forms that the start-up opens and closes (the
                // About form) raise nothing here.
                callaza_i_sboApplication.AppEvent += new SAPbouiCOM._IApplicationEvents_AppEventEventHandler(CALLAZA_m_Application_AppEvent);
                callaza_i_bRegisteredAppEvent = true;
                callaza_i_sboApplication.MenuEvent += new SAPbouiCOM._IApplicationEvents_MenuEventEventHandler(CALLAZA_m_Application_MenuEvent);
                callaza_i_bRegisteredMenuEvent = true;
                callaza_i_sboApplication.ItemEvent += new SAPbouiCOM._IApplicationEvents_ItemEventEventHandler(CALLAZA_m_Application_ItemEvent);
                callaza_i_bRegisteredItemEvent = true;
                callaza_i_sboApplication.FormDataEvent += new SAPbouiCOM._IApplicationEvents_FormDataEventEventHandler(CALLAZA_m_Application_FormDataEvent);
                callaza_i_bRegisteredFormDataEvent = true;
                callaza_i_sboApplication.RightClickEvent += new SAPbouiCOM._IApplicationEvents_RightClickEventEventHandler(CALLAZA_m_Application_RightClickEvent);
                callaza_i_bRegisteredRightClickEvent = true;
            }
            catch (Exception e)
            {
                // On any start-up failure the add-on menu is removed if one exists, the client
                // object is released, and the error is shown and rethrown, so the constructor
                // never returns a partly started object.
                CALLAZA_m_DeleteMenu();
                if (callaza_i_sboApplication != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_i_sboApplication)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_i_sboApplication);
                    callaza_i_sboApplication = null;
                }
                System.Windows.Forms.MessageBox.Show(e.Message);
                throw e;
            }
        }
        
        #endregion
        #region Property
       /// <summary>
        /// Property to return or set the AddOn Owner
        /// </summary>
        public string CALLAZA_p_AddOnOwner
        {
            get { return callaza_i_sAddOnOwner; }
            set { callaza_i_sAddOnOwner = value; }
        }

        /// <summary>
        /// Property to return or set the AddOn Version
        /// </summary>
        public string CALLAZA_p_AddOnVersion
        {
            get { return callaza_i_sAddOnVersion; }
            // Must be set before CALLAZA_m_HandleUserForms(true) or CALLAZA_m_DeleteUserForms runs
            // while a user profile exists, because both call Replace on it to name the per-version
            // folder. For example, 2.1.0 becomes 2_1_0.
            set { callaza_i_sAddOnVersion = value; }
        }
        
        /// <summary>
        /// Property to return or set the UserName who Launch the AddOn
        /// </summary>
        public string CALLAZA_p_UserName
        {
            get { return callaza_i_sUserName; }
            set { callaza_i_sUserName = value; }
        }
        /// <summary>
        /// Property to return the AddOn Name
        /// </summary>
        public string CALLAZA_p_AddOnName
        {
            // Part of the licence file names, of the licence hash key and of the per-user folder
            // names, so the same name must be used on every run.
            get { return callaza_i_sAddOnName; }
        }

        /// <summary>
        /// Property to return the AddOn application start uo path
        /// </summary>
        public string CALLAZA_p_AddOnStartUpPath
        {
            // Always ends with the backslash that the constructor appends.
            get { return callaza_i_sAddOnStartUpPath; }
        }

        /// <summary>
        /// Property to return or set the AddOn Code
        /// </summary>
        public string CALLAZA_p_AddOnCode
        {
            // Its first two characters go into the licence hash key, and licences must carry this
            // same code. Changing it therefore makes the stored licences fail verification.
            get { return callaza_i_sAddOnCode; }
            set { callaza_i_sAddOnCode = value; }
        }

        /// <summary>
        /// Property to return or set the AddOn Prefix
        /// </summary>
        public string CALLAZA_p_AddOnPrefix
        {
            get { return callaza_i_sAddOnPrefix; }
            set { callaza_i_sAddOnPrefix = value; }
        }

        public string CALLAZA_p_LngSpecCL
        {
            // Read when CALLAZA_m_TestCompany builds the CLCreate column name. A null value adds
            // nothing, so the column looked for is plain CLCreate.
            get { return callaza_i_sLngSpecCL; }
            set { callaza_i_sLngSpecCL = value; }
        }

        /// <summary>
        /// Property to return the namespace prefix
        /// </summary>
        public string CALLAZA_p_PrefixNamespace
        {
            get { return callaza_i_sPrefixNamespace; }
        }

        /// <summary>
        /// Property to return the second namespace prefix
        /// </summary>
        public string CALLAZA_p_PrefixNamespace2
        {
            get { return callaza_i_sPrefixNamespace2; }
        }

        public int CALLAZA_p_TablePrefix
        {
            // The value passed to the constructor. See the field for how it chooses the middle
            // part of the table names.
            get { return callaza_i_iTablePrefix; }
        }

        /// <summary>
        /// Property to return the access table NAS table name
        /// </summary>
        public string CALLAZA_p_TableNAS
        {
            get { return callaza_i_sTableNAS; }
        }

        /// <summary>
        /// Property to return the access table MODUL table name
        /// </summary>
        public string CALLAZA_p_TableMODUL
        {
            get { return callaza_i_sTableMODUL; }
        }

        /// <summary>
        /// Property to return or set the CALLAZA_p_Moduls array
        /// </summary>
        public Hashtable CALLAZA_p_Moduls
        {
            // The setter replaces the whole table, so code that kept the old reference keeps
            // seeing the old contents.
            get { return callaza_i_htModuls; }
            set { callaza_i_htModuls = value; }
        }

        /// <summary>
        /// Property to return or set the CALLAZA_p_SubModuls array
        /// </summary>
        public Hashtable CALLAZA_p_SubModuls
        {
            get { return callaza_i_htSubModuls; }
            set { callaza_i_htSubModuls = value; }
        }

        /// <summary>
        /// Property to return of set the callaza_p_sMessage
        /// </summary>
        public string CALLAZA_p_Message
        {
            get { return callaza_i_sMessage; }
            // Assigning a string appends it, and only null clears. For example, setting "Saved "
            // and then "3 rows" gives "Saved 3 rows". After CALLAZA_m_SetStatusBarMessage or
            // CALLAZA_m_WinMessage resets the field to null, the next assignment starts a fresh
            // text.
            set { if (value == null) callaza_i_sMessage = value; else callaza_i_sMessage += value; }
        }

        /// <summary>
        /// Property to return or set the Application Mode
        /// </summary>
        public string CALLAZA_p_ApplicationMode
        {
            get { return callaza_i_sApplicationMode; }
            // Compared case-sensitively with RELEASE in CALLAZA_m_HandleUserForms, but upper-cased
            // before the DEBUGDF check in the menu handler.
            set { callaza_i_sApplicationMode = value; }
        }

        /// <summary>
        /// Property to return or set the LogDEBUGDF
        /// </summary>
        public System.IO.StreamWriter CALLAZA_p_LogDEBUGDF
        {
            get { return callaza_i_swLogDEBUGDF; }
            set { callaza_i_swLogDEBUGDF = value; }
        }

        /// <summary>
        /// Property to return or set the LogMsg
        /// </summary>
        public bool CALLAZA_p_LogMsg
        {
            get { return callaza_i_bLogMsg; }
            // When false, CALLAZA_m_LogMsgWrite returns at once, so the status-bar and message-box
            // calls write nothing to the log.
            set { callaza_i_bLogMsg = value; }
        }

        /// <summary>
        /// Property to return or set the callaza_p_LogMsgFile
        /// </summary>
        public string CALLAZA_p_LogMsgFile
        {
            get { return callaza_i_sLogMsgFile; }
            // The log file is opened in append mode for every line, so it must name a writable
            // file whenever logging is on.
            set { callaza_i_sLogMsgFile = value; }
        }
        /// <summary>
        /// Property to return or set the Security
        /// </summary>
        public bool CALLAZA_p_Sec
        {
            get { return callaza_i_bSecurity; }
            set { callaza_i_bSecurity = value; }
        }

        /// <summary>
        /// Property to return or set the VerifyLicence
        /// </summary>
        public bool CALLAZA_p_VerifyLicence
        {
            get { return callaza_i_bVerifyLicence; }
            set { callaza_i_bVerifyLicence = value; }
        }

        /// <summary>
        /// Property to return the callaza_p_FormsDirectoryPath
        /// </summary>
        public string CALLAZA_p_FormsDirectoryPath
        {
            // In this class it is assigned only by CALLAZA_m_HandleUserForms(true). Until then it
            // is null, and the form-file checks in placement build bare file names.
            get { return callaza_i_sFormsDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_FormSrfExtension
        /// </summary>
        public string CALLAZA_p_FormSrfExtension
        {
            get { return callaza_i_sFormSrfExtension; }
        }

        /// <summary>
        /// Property to return the callaza_p_FormDataSourceExtension
        /// </summary>
        public string CALLAZA_p_FormDataSourceExtension
        {
            get { return callaza_i_sFormDataSourceExtension; }
        }

        /// <summary>
        /// Property to return the created forms
        /// </summary>
        public Hashtable CALLAZA_p_FormsCollection
        {
            // Every event handler looks forms up here by unique ID. This class removes an entry
            // when its form closes but does not add one; a form receives events only after it is
            // stored here.
            get { return callaza_i_htFormsCollection; }
        }

        /// <summary>
        /// Property to return the count of created forms
        /// </summary>
        public long CALLAZA_p_FormCounter
        {
            // Raised on every create attempt and lowered when one fails. Closing a form does not
            // lower it.
            get { return callaza_i_lFormCounter; }
        }
        /// <summary>
        /// Property to return or set the current callaza_i_clsForm.
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_p_Form
        {
            get { return callaza_i_clsForm; }
            // Overwritten by every create and load call, so it refers to the form created last,
            // not to the active one.
            set { callaza_i_clsForm = value; }
        }

        /// <summary>
        /// Property to return or set the callaza_p_CurrentForm from the collection callaza_p_FormsCollection already loaded
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_p_CurrentForm
        {
            get { return callaza_i_clsCurrentForm; }
            // Set by the menu and item handlers to the wrapper that the last event was routed to.
            set { callaza_i_clsCurrentForm = value; }
        }

        /// <summary>
        /// Property to return or set the callaza_p_FormTemporary for using only by SAP Form
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_p_FormTemporary
        {
            get { return callaza_i_FormTemporary; }
            set { callaza_i_FormTemporary = value; }
        }

        /// <summary>
        /// Property to return the callaza_p_MenuDirectory
        /// </summary>
        public string CALLAZA_p_MenuDirectory
        {
            get { return callaza_i_sMenuDirectory; }
        }

        /// <summary>
        /// Property to return the callaza_p_MenuDirectoryPath
        /// </summary>
        public string CALLAZA_p_MenuDirectoryPath
        {
            get { return callaza_i_sMenuDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_MenuExtension
        /// </summary>
        public string CALLAZA_p_MenuExtension
        {
            get { return callaza_i_sMenuExtension; }
        }
         /// <summary>
        /// Property to return the created menu
        /// </summary>
        public Hashtable CALLAZA_p_MenuCollection
        {
            // The menu handler looks up the key CALLAZA_SAPMENU here. The loaded menu's UID must
            // be that name, or add-on menu events are not routed to it.
            get { return callaza_i_htMenuCollection; }
        }

        /// <summary>
        /// Property to return the count of created menu
        /// </summary>
        public long CALLAZA_p_MenuCounter
        {
            get { return callaza_i_lMenuCounter; }
        }
        /// <summary>
        /// Property to return or set the current callaza_p_Menu.
        /// </summary>
        public CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_p_Menu
        {
            get { return callaza_i_clsMenu; }
            set { callaza_i_clsMenu = value; }
        }

        /// <summary>
        /// Property to return the callaza_p_CurrentMenu from the collection callaza_p_MenuCollection already loaded
        /// </summary>
        public CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_p_CurrentMenu
        {
            // Set only in the default branch of the menu handler, i.e. for menu UIDs that are
            // neither toolbar nor window-menu entries.
            get { return callaza_i_clsCurrentMenu; }
        }

        /// <summary>
        /// Property to return the Bussiness
        /// </summary>
        public CALLAZA.Base.Bussiness.CALLAZA_Bussiness CALLAZA_p_Bussiness
        {
            get { return callaza_i_clsBussiness; }
        }


         /// <summary>
        /// Property to return or set the AddonVersionChanged
        /// </summary>
        public bool CALLAZA_p_AddonVersionChanged
        {
            get { return callaza_i_sAddonVersionChanged; }
            set { callaza_i_sAddonVersionChanged = value; }
        }

        /// <summary>
        /// Property to return or set the CompanyFileVersion
        /// </summary>
        public string CALLAZA_p_CompanyFileVersion
        {
            get { return callaza_i_sCompanyFileVersion; }
            set { callaza_i_sCompanyFileVersion = value; }
        }

        /// <summary>
        /// Property to return or set the CompanySPFileVersion
        /// </summary>
        public string CALLAZA_p_CompanySPFileVersion
        {
            get { return callaza_i_sCompanySPFileVersion; }
            set { callaza_i_sCompanySPFileVersion = value; }
        }

        /// <summary>
        /// Property to return or set the CompanyOBFileVersion
        /// </summary>
        public string CALLAZA_p_CompanyOBFileVersion
        {
            get { return callaza_i_sCompanyOBFileVersion; }
            set { callaza_i_sCompanyOBFileVersion = value; }
        }

        /// <summary>
        /// Property to return or set the CompanyCLVersionRef
        /// </summary>
        public string CALLAZA_p_CompanyCLVersionRef
        {
            get { return callaza_i_sCompanyCLVersionRef; }
            set { callaza_i_sCompanyCLVersionRef = value; }
        }

        /// <summary>
        /// Property to return or set the CompanyCLVersionCur
        /// </summary>
        public string CALLAZA_p_CompanyCLVersionCur
        {
            get { return callaza_i_sCompanyCLVersionCur; }
            // Also written by CALLAZA_m_TestCodeList, which stores the version it read from the
            // company here.
            set { callaza_i_sCompanyCLVersionCur = value; }
        }

        /// <summary>
        /// Property to return or set the Company name
        /// </summary>
        public string CALLAZA_p_CompanyName
        {
            get { return callaza_i_sCompanyName; }
            // Also refreshed from the client at start-up and at the start of
            // CALLAZA_m_TestCompany.
            set { callaza_i_sCompanyName = value; }
        }

        /// <summary>
        /// Property to return or set the CompanyTestOK
        /// </summary>
        public bool CALLAZA_p_CompanyTestOK
        {
            get { return callaza_i_bCompanyTestOK; }
            set { callaza_i_bCompanyTestOK = value; }
        }

        /// <summary>
        /// Property to return or set the CompanySPTestOK
        /// </summary>
        public bool CALLAZA_p_CompanySPTestOK
        {
            get { return callaza_i_bCompanySPTestOK; }
            set { callaza_i_bCompanySPTestOK = value; }
        }

        /// <summary>
        /// Property to return or set the CompanyOBTestOK
        /// </summary>
        public bool CALLAZA_p_CompanyOBTestOK
        {
            get { return callaza_i_bCompanyOBTestOK; }
            set { callaza_i_bCompanyOBTestOK = value; }
        }

        /// <summary>
        /// Property to return or set the CompanyCLTestOK
        /// </summary>
        public bool CALLAZA_p_CompanyCLTestOK
        {
            get { return callaza_i_bCompanyCLTestOK; }
            set { callaza_i_bCompanyCLTestOK = value; }
        }

        /// <summary>
        /// Property to return or set the AddOnAllOK
        /// </summary>
        public bool CALLAZA_p_AddOnAllOK
        {
            get { return callaza_i_bAddOnAllOK; }
            // Controls the licence messages: CALLAZA_m_VerifyLicences shows none of its warnings
            // or errors while this is false.
            set { callaza_i_bAddOnAllOK = value; }
        }

        /// <summary>
        /// Property to return the Transactional
        /// </summary>
        public bool CALLAZA_p_Transactional
        {
            get { return callaza_i_bTransactional; }
        }


        /// <summary>
        /// Property to return the callaza_p_SchemaDirectory
        /// </summary>
        public string CALLAZA_p_SchemaDirectory
        {
            get { return callaza_i_sSchemaDirectory; }
        }

        /// <summary>
        /// Property to return the callaza_p_SchemaDirectoryPath
        /// </summary>
        public string CALLAZA_p_SchemaDirectoryPath
        {
            get { return callaza_i_sSchemaDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_SchemaExtension
        /// </summary>
        public string CALLAZA_p_SchemaExtension
        {
            get { return callaza_i_sSchemaExtension; }
        }

        /// <summary>
        /// Property to return the callaza_p_CodeListDirectory
        /// </summary>
        public string CALLAZA_p_CodeListDirectory
        {
            get { return callaza_i_sCodeListDirectory; }
        }

        /// <summary>
        /// Property to return the callaza_p_CodeListDirectoryPath
        /// </summary>
        public string CALLAZA_p_CodeListDirectoryPath
        {
            get { return callaza_i_sCodeListDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_CodeListUdfDirectoryPath
        /// </summary>
        public string CALLAZA_p_CodeListUdfDirectoryPath
        {
            get { return callaza_i_sCodeListUdfDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_CodeListExtension
        /// </summary>
        public string CALLAZA_p_CodeListExtension
        {
            get { return callaza_i_sCodeListExtension; }
        }

        /// <summary>
        /// Property to return the callaza_p_ReportsDirectoryPath
        /// </summary>
        public string CALLAZA_p_ReportsDirectoryPath
        {
            // Set by CALLAZA_m_HandleUserReports to one of three folders: the folder from
            // U_CALLAZA_OUT, a per-user folder, or the source folder.
            get { return callaza_i_sReportsDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_RptDirectory
        /// </summary>
        public string CALLAZA_p_RptDirectory
        {
            get { return callaza_i_sRptDirectory; }
        }

        /// <summary>
        /// Property to return the callaza_p_RptDirectoryPath
        /// </summary>
        public string CALLAZA_p_RptDirectoryPath
        {
            // Ends with the language folder, which CALLAZA_m_LanguageChanged replaces when the
            // client language changes.
            get { return callaza_i_sRptDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_RptExtension
        /// </summary>
        public string CALLAZA_p_RptExtension
        {
            get { return callaza_i_sRptExtension; }
        }

        /// <summary>
        /// Property to return the callaza_p_SqlSourceDirectory
        /// </summary>
        public string CALLAZA_p_SqlSourceDirectory
        {
            get { return callaza_i_sSqlSourceDirectory; }
        }

        /// <summary>
        /// Property to return the callaza_p_SqlSourceDirectoryPath
        /// </summary>
        public string CALLAZA_p_SqlSourceDirectoryPath
        {
            get { return callaza_i_sSqlSourceDirectoryPath; }
        }

        /// <summary>
        /// Property to return the callaza_p_SqlSourceExtension
        /// </summary>
        public string CALLAZA_p_SqlSourceExtension
        {
            get { return callaza_i_sSqlSourceExtension; }
        }

        /// <summary>
        /// Property to return the help directory
        /// </summary>
        public string CALLAZA_p_HelpDirectory
        {
            get { return callaza_i_sHelpDirectory; }
        }
        /// <summary>
        /// Property to return the help directory path
        /// </summary>
        public string CALLAZA_p_HelpDirectoryPath
        {
            get { return callaza_i_sHelpDirectoryPath; }
        }
        /// <summary>
        /// Property to return the help extension file
        /// </summary>
        public string CALLAZA_p_HelpExtension
        {
            get { return callaza_i_sHelpExtension; }
        }

        /// <summary>
        /// Property to return the images directory
        /// </summary>
        public string CALLAZA_p_ImagesDirectory
        {
            get { return callaza_i_sImagesDirectory; }
        }
        /// <summary>
        /// Property to return the image directory path
        /// </summary>
        public string CALLAZA_p_ImagesDirectoryPath
        {
            get { return callaza_i_sImagesDirectoryPath; }
        }

        /// <summary>
        /// Property to return the path of the file XML containing messages
        /// </summary>
        public string CALLAZA_p_MessagesFileXML
        {
            get { return callaza_i_sMessagesFileXML; }
        }
        /// <summary>
        /// Property to return the path of the file XSD containing messages (XSD)
        /// </summary>
        public string CALLAZA_p_MessagesFileXSD
        {
            get { return callaza_i_sMessagesFileXSD; }
        }

        /// <summary>
        /// Property to return the templates directory
        /// </summary>
        public string CALLAZA_p_TemplatesDirectory
        {
            get { return callaza_i_sTemplatesDirectory; }
        }
        /// <summary>
        /// Property to return the templates directory path
        /// </summary>
        public string CALLAZA_p_TemplatesDirectoryPath
        {
            get { return callaza_i_sTemplatesDirectoryPath; }
        }
        /// <summary>
        /// Property to return the name of the current opened file
        /// </summary>
        public string CALLAZA_p_OpenFileName
        {
            // Result of the last open-file dialog. It keeps that value until the next open-file
            // dialog runs.
            get { return callaza_i_sOpenFileName; }
        }
        /// <summary>
        /// Property to return the path selected in the folder browser
        /// </summary>
        public string CALLAZA_p_FolderBrowserSelectedPath
        {
            // Result of the last folder dialog. It keeps that value until the next folder dialog
            // runs.
            get { return callaza_i_sSelectedPath; }
        }
        /// <summary>
        /// Property to return the SAP application objet
        /// </summary>
        public SAPbouiCOM.Application CALLAZA_p_SboApplication
        {
            get { return callaza_i_sboApplication; }
        }
        /// <summary>
        /// Property to return the SAP company objet
        /// </summary>
        public SAPbobsCOM.Company CALLAZA_p_SboCompany
        {
            // Null until CALLAZA_m_CompanyConnect succeeds, and null again after
            // CALLAZA_m_CompanyDisconnect.
            get { return callaza_i_sboCompany; }
        }
        /// <summary>
        /// Property to return the SAP callaza_p_sboFormTemporary for use only in SAP Event
        /// </summary>
        public SAPbouiCOM.Form CALLAZA_p_SboFormTemporary
        {
            get { return callaza_i_sboFormTemporary; }
            set { callaza_i_sboFormTemporary = value; }
        }

        /// <summary>
        /// Property to return the callaza_p_RegisteredAppEvent
        /// </summary>
        public bool CALLAZA_p_RegisteredAppEvent
        {
            get { return callaza_i_bRegisteredAppEvent; }
        }

        /// <summary>
        /// Property to return the callaza_p_RegisteredMenuEvent
        /// </summary>
        public bool CALLAZA_p_RegisteredMenuEvent
        {
            get { return callaza_i_bRegisteredMenuEvent; }
        }

        /// <summary>
        /// Property to return the callaza_p_RegisteredItemEvent
        /// </summary>
        public bool CALLAZA_p_RegisteredItemEvent
        {
            get { return callaza_i_bRegisteredItemEvent; }
        }

        /// <summary>
        /// Property to return the callaza_p_RegisteredFormDataEvent
        /// </summary>
        public bool CALLAZA_p_RegisteredFormDataEvent
        {
            get { return callaza_i_bRegisteredFormDataEvent; }
        }

        /// <summary>
        /// Property to return the callaza_p_RegisteredRightClickEvent
        /// </summary>
        public bool CALLAZA_p_RegisteredRightClickEvent
        {
            get { return callaza_i_bRegisteredRightClickEvent; }
        }

        /// <summary>
        /// Property to return the SAP date format
        /// </summary>
        public string CALLAZA_p_DateFormat
        {
            // An empty string until CALLAZA_m_HandleVseobecneNastavenia runs in the constructor.
            get { return callaza_i_sDateFormat; }
        }
        /// <summary>
        /// Property to return the SAP Date Separator
        /// </summary>
        public string CALLAZA_p_DateSeparator
        {
            // Filled in the same call as the date format, through a ref argument to
            // CALLAZA_p_Bussiness.
            get { return callaza_i_sDateSeparator; }
        }

        /// <summary>
        /// Property to return the SAP Time Separator
        /// </summary>
        public string CALLAZA_p_TimeFormat
        {
            get { return callaza_i_sTimeFormat; }
        }

        /// <summary>
        /// Property to return the SAP callaza_p_sboThousandSeparator
        /// </summary>
        public string CALLAZA_p_ThousandSeparator
        {
            get { return callaza_i_sThousandSeparator; }
        }

        /// <summary>
        /// Property to return the SAP callaza_p_sboDecimalSeparator
        /// </summary>
        public string CALLAZA_p_DecimalSeparator
        {
            get { return callaza_i_sDecimalSeparator; }
        }

        /// <summary>
        /// Property to return DFLicenceFrom
        /// </summary>
        public string CALLAZA_p_DFLicenceFrom
        {
            // The licence fields are filled by CALLAZA_m_GetSboLicence or
            // CALLAZA_m_ParseLicenceDFL. They are cleared again when a stored hash does not match
            // them.
            get { return callaza_i_sDFLicenceFrom; }
        }

        /// <summary>
        /// Property to return DFLicenceTo
        /// </summary>
        public string CALLAZA_p_DFLicenceTo
        {
            get{return callaza_i_sDFLicenceTo;}
         }

        /// <summary>
        /// Property to return the SAP callaza_p_sboInstallationNumber
        /// </summary>
        public string CALLAZA_p_SBOInstallationNumber
        {
            // Comes either from the client's admin form or from the stored licence record,
            // depending on the branch CALLAZA_m_GetSboLicence takes.
            get { return callaza_i_sSBOInstallationNumber; }
        }

        /// <summary>
        /// Property to return the SAP callaza_p_sboSystemNumber
        /// </summary>
        public string CALLAZA_p_SBOSystemNumber
        {
            get { return callaza_i_sSBOSystemNumber; }
        }

        /// <summary>
        /// Property to return the SAP callaza_p_sboHardwareKeyNumber
        /// </summary>
        public string CALLAZA_p_SBOHardwareKeyNumber
        {
            get { return callaza_i_sSBOHardwareKeyNumber; }
        }

        /// <summary>
        /// Property to return DFLicenceACOD
        /// </summary>
        public string CALLAZA_p_DFLicenceACOD
        {
            // Set to this add-on's own code when a licence file is accepted. Otherwise it is read
            // from the stored record.
            get { return callaza_i_sDFLicenceACOD; }
        }

        /// <summary>
        /// Property to return DFLicenceICO
        /// </summary>
        public string CALLAZA_p_DFLicenceICO
        {
            // The ICO recorded in the licence. CALLAZA_m_Verify1Licence compares it with the
            // company ICO, and a difference is a hard error.
            get { return callaza_i_sDFLicenceICO; }
        }
         /// <summary>
        /// Property to return the Company ICO
        /// </summary>
        public string CALLAZA_p_CompanyICO
        {
            get { return callaza_i_sCompanyICO; }
            // Read by the licence file names and the licence checks. It is overwritten from the
            // admin info each time CALLAZA_m_GetSboLicence runs.
            set { callaza_i_sCompanyICO = value; }
        }

        /// <summary>
        /// Property to return or set the LngSpecTestOK
        /// </summary>
        public bool CALLAZA_p_LngSpecTestOK
        {
            get { return callaza_i_bLngSpecTestOK; }
            set { callaza_i_bLngSpecTestOK = value; }
        }

        /// <summary>
        /// Property to return or set the LngSpecTestError
        /// </summary>
        public string CALLAZA_p_LngSpecTestError
        {
            get { return callaza_i_sLngSpecTestError; }
            set { callaza_i_sLngSpecTestError = value; }
        }
        #endregion
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // UTILITIES
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_SetCultureInfoUS
        /// <summary>
        /// Method allowing to set the default parsing culture info to US mode
        /// </summary>
        public void CALLAZA_m_SetCultureInfoUS()
        {
            // Changes the culture of the calling thread and leaves it changed, so later formatting
            // and parsing on this thread also use en-US.
            System.Threading.Thread.CurrentThread.CurrentCulture = callaza_i_ciCultureInfo;
        }
        #endregion

        #region CALLAZA_m_ParseDateTime
        /// <summary>
        /// Method allowing to parse a datetime string into dateTime object
        /// </summary>
        /// <param name="callaza_a_sValue">The string to parse</param>
        /// <returns>DateTime object s</returns>
        public System.DateTime CALLAZA_m_ParseDateTime(string callaza_a_sValue)
        {
            return (System.DateTime)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.DateTime);
        }
        #endregion

        #region CALLAZA_m_ParseDecimal
        /// <summary>
        /// Method allowing to parse a string value into decimal value
        /// </summary>
        /// <param name="callaza_a_sValue">The string to parse</param>
        /// <returns>Decimal object</returns>
        public decimal CALLAZA_m_ParseDecimal(string callaza_a_sValue)
        {
            // Thin wrapper: the whole parse, including the en-US culture and the wording of the
            // error, happens in CALLAZA_m_ParseValue.
            return (decimal)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Decimal);
        }
        #endregion

        #region CALLAZA_m_ParseDouble
        /// <summary>
        /// Method allowing to parse a string value into double value
        /// </summary>
        /// <param name="callaza_a_sValue">The string to parse</param>
        /// <returns>Double objedt</returns>
        public double CALLAZA_m_ParseDouble(string callaza_a_sValue)
        {
            return (double)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Double);
        }
        #endregion

        #region CALLAZA_m_ParseFloat
        /// <summary>
        /// Method allowing to parse a string value into float value
        /// </summary>
        /// <param name="callaza_a_sValue">The string to parse</param>
        /// <returns>Float object</returns>
        public float CALLAZA_m_ParseFloat(string callaza_a_sValue)
        {
            return (float)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Float);
        }
        #endregion

        #region CALLAZA_m_ParseInt
        /// <summary>
        /// Method allowing to parse a string value into int value
        /// </summary>
        /// <param name="callaza_a_sValue">The string to parse</param>
        /// <returns>Int object</returns>
        public int CALLAZA_m_ParseInt(string callaza_a_sValue)
        {
            // For example "42" gives 42, while "4.2" fails with the localized error, because
            // int.Parse accepts no decimal point.
            return (int)CALLAZA_m_ParseValue(callaza_a_sValue, callaza_enum_Parse.Int);
        }
        #endregion

        #region CALLAZA_m_ParseValue
        /// <summary>
        /// Method allowing to parse a sting value into the specified enum value
        /// </summary>
        /// <param name="callaza_a_sValue">The string value to parse</param>
        /// <param name="callaza_a_enumParse">The enum value</param>
        /// <returns>The specified enumeration value</returns>
        public object CALLAZA_m_ParseValue(string callaza_a_sValue, callaza_enum_Parse callaza_a_enumParse)
        {
            object objOut = null;
            string sTypeName = "";
            string sTemp = string.Empty;

            try
            {
                // The culture is set before parsing so that the Parse calls read en-US formats.
                // For example, 1,234.50 parses as a decimal value of one thousand two hundred
                // thirty-four and a half.
                CALLAZA_m_SetCultureInfoUS();
                switch (callaza_a_enumParse)
               {
                   case callaza_enum_Parse.DateTime :
                       // The enum name is captured before parsing, so the error message can name
                       // the type that failed.
                       sTypeName = CALLAZA_AddOn.callaza_enum_Parse.DateTime.ToString();
                        // An empty string gives null for a date, and CALLAZA_m_ParseDateTime then
                        // throws when it unboxes that null. The numeric kinds give zero. A null
                        // string is not empty and reaches Parse.
                        if (callaza_a_sValue != string.Empty) objOut = System.DateTime.Parse(callaza_a_sValue); else objOut = null;
                        break;
                   case callaza_enum_Parse.Decimal :
                       sTypeName = CALLAZA_AddOn.callaza_enum_Parse.Decimal.ToString();
                       // Each zero default is boxed in exactly the type its wrapper unboxes: 0.00m
                       // for decimal, 0.00 for double, 0.00f for float and 0 for int. Unboxing
                       // into any other type would throw.
                       if (callaza_a_sValue != string.Empty) objOut = decimal.Parse(callaza_a_sValue); else objOut = 0.00m;
                       break;
                   case callaza_enum_Parse.Double :
                       sTypeName = CALLAZA_AddOn.callaza_enum_Parse.Double.ToString();
                        if (callaza_a_sValue != string.Empty) objOut = double.Parse(callaza_a_sValue); else objOut = 0.00;
                       break;
                   case callaza_enum_Parse.Float :
                       sTypeName = CALLAZA_AddOn.callaza_enum_Parse.Float.ToString();
                        if (callaza_a_sValue != string.Empty) objOut = float.Parse(callaza_a_sValue); else objOut = 0.00f;
                       break;
                   case callaza_enum_Parse.Int :
                       sTypeName = CALLAZA_AddOn.callaza_enum_Parse.Int.ToString();
                        // int.Parse rejects thousands separators as well, so 1,000 fails while
                        // 1000 parses.
                        if (callaza_a_sValue != string.Empty) objOut = int.Parse(callaza_a_sValue); else objOut = 0;
                       break;
               }
            }
            catch (Exception e)
            {
                // A parse failure is rethrown as a new exception. Its text is the localized
                // template with %par1% replaced by the input and %par2% by the type name, followed
                // by the original message.
                sTemp = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseValue_01");
                sTemp = sTemp.Replace("%par1%", callaza_a_sValue);
                sTemp = sTemp.Replace("%par2%", sTypeName);
                throw new Exception(sTemp + e.Message);
            }

            return objOut;
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // FORM
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_CreateLoadingForm
        /// <summary>
        /// Creates the loading form and sets its message
        /// </summary>
        /// <param name="callaza_a_sMessage">The message to display</param>
        /// <param name="callaza_a_ParentObject">The eventual calling object</param>
        /// <returns>The loading form</returns>
        public CALLAZA_LOAD CALLAZA_m_CreateLoadingForm(string callaza_a_sMessage, object callaza_a_ParentObject)
        {
            // The loading form goes through the normal create path, so it is counted and centred
            // by the placement step before its message is set.
            CALLAZA_LOAD callaza_a_clsLoad = (CALLAZA_LOAD)CALLAZA_m_CreateForm("CALLAZA_LOAD", callaza_a_ParentObject);
            callaza_a_clsLoad.CALLAZA_p_sMessage = callaza_a_sMessage;
            return callaza_a_clsLoad;
        }
        #endregion

        #region CALLAZA_m_CreateForm

        /// <summary>
        /// Non-modal requests go straight to the two-argument overload. The modal path differs in
        /// two ways. The parent is passed to placement, so the form opens shifted from its parent.
        /// CALLAZA_m_ModalSet is also called on the new wrapper, and the item handler later asks
        /// that wrapper's CALLAZA_m_ModalEvent whether to hold an event back.
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_ParentObject, bool callaza_a_bModal)
        {
            string sErrorMessage = string.Empty;
            if (!callaza_a_bModal) return CALLAZA_m_CreateForm(callaza_a_sFormName, callaza_a_ParentObject);
            else
            {
                try
                {               
                    // Setting next position form
                    callaza_i_lFormCounter++;
                    CALLAZA_m_SetNextFormPositionInFile(callaza_a_sFormName, callaza_a_ParentObject);                
                    // LOading the global Form Object
                    callaza_i_clsForm = CALLAZA_m_GetCallazaForm(callaza_a_sFormName, callaza_a_ParentObject);
                    if (callaza_i_clsForm != null) callaza_i_clsForm.CALLAZA_m_ModalSet();

                    if (callaza_i_clsForm == null)
                    {
                        // A null result is not an error for CALLAZA_SAPFORM: the counter is undone
                        // and null is returned.
                        if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM") callaza_i_lFormCounter--;
                        else
                        {
                            sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_CreateForm_01");
                            // For any other name the failure is thrown, caught just below, shown
                            // in a message box and answered with null, so callers must check the
                            // result.
                            throw new Exception(sErrorMessage + " " + "{" + callaza_a_sFormName + "}");
                        }
                    }
                    else
                    {                        
                        // The new wrapper is stored as the current SAP-form or add-on wrapper. The
                        // SAP-form one is what the event handlers use for unregistered forms whose
                        // UID contains F_.
                        if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM") callaza_i_clsCurrentFormSAP = callaza_i_clsForm;
                        else callaza_i_clsCurrentFormCALLAZA = callaza_i_clsForm;
                    }
                }
                catch (Exception e)
                {
                    // The counter is lowered on every failure, including errors raised while the
                    // form is loaded.
                    callaza_i_lFormCounter--;
                    System.Windows.Forms.MessageBox.Show("Form" + " " + "{" + callaza_a_sFormName + "}" + " " + e.Message);
                }

                return callaza_i_clsForm;
            }
        }
        #endregion /* CALLAZA_m_CreateForm */

        #region CALLAZA_m_CreateForm

        /// <summary>
        /// Creates a non-modal form in this order: counter, placement without a parent, loading,
        /// then storing the wrapper. Returns the new wrapper, or null after a failure that has
        /// already been shown to the user. Because no parent reaches placement, these forms always
        /// go through the free-slot search rather than opening next to their caller.
        /// </summary>
        public CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_CreateForm(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            string sErrorMessage = string.Empty;
            try
            {
                // Set the next form position, counter control and load the specific form class
                callaza_i_lFormCounter++;
                CALLAZA_m_SetNextFormPositionInFile(callaza_a_sFormName, null);
                callaza_i_clsForm = CALLAZA_m_GetCallazaForm(callaza_a_sFormName, callaza_a_ParentObject);

                if (callaza_i_clsForm == null)
                {
                    if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM") callaza_i_lFormCounter--;
                    else
                    {
                        sErrorMessage = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_CreateForm_01");
                        throw new Exception(sErrorMessage + " " + "{" + callaza_a_sFormName + "}");
                    }
                }
                else
                {
                    if (callaza_a_sFormName.ToUpper() == "CALLAZA_SAPFORM") callaza_i_clsCurrentFormSAP = callaza_i_clsForm;
                    else callaza_i_clsCurrentFormCALLAZA = callaza_i_clsForm;
               }
            }
            catch (Exception e)
            {
                callaza_i_lFormCounter--;
                System.Windows.Forms.MessageBox.Show("Form" + " " + "{" + callaza_a_sFormName + "}" + " " + e.Message);
            }
            // A failed load usually reaches this line with the field reset to null by
            // CALLAZA_m_GetCallazaForm. The exception is a wrapper that was built before the error
            // occurred, which is then returned.
            return callaza_i_clsForm;
        }
        #endregion /* CALLAZA_m_CreateForm */

        #region CALLAZA_m_AssignSboFormEvents
        /// <summary>
        /// Public pass-through to the overridable CALLAZA_m_AssignSboFormEvent. In this base class
        /// that method returns the srf text unchanged.
        /// </summary>
        public string CALLAZA_m_AssignSboFormEvents(string callaza_a_sFormSRF)
        {
            return CALLAZA_m_AssignSboFormEvent(callaza_a_sFormSRF);
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // MENU
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_CreateMenu
        /// <summary>
        /// Method allowing to create SAP or callaza_p_Menu object
        /// </summary>
        /// <param name="callaza_a_sMenuName">Menu to load</param>
        public void CALLAZA_m_CreateMenu(string callaza_a_sMenuName)
        {
            try
            {
                // Menu counter control and load the menu object
                callaza_i_lMenuCounter++;
                // The counter is raised before loading and never lowered, so it counts load
                // attempts, not loaded menus.
                callaza_i_clsMenu = CALLAZA_m_LoadCallazaMenu(callaza_a_sMenuName);

                if (CALLAZA_p_Menu == null)
                {
                    // A missing menu class is an error for every name except CALLAZA_SAPMENU. Any
                    // error, including a duplicate UID rejected by Hashtable.Add, ends in a
                    // message box rather than an exception.
                    if ( callaza_a_sMenuName.ToUpper() != "CALLAZA_SAPMENU") throw new Exception("Missing class" + " " + "{" + callaza_a_sMenuName + "}");
                }
                else callaza_i_htMenuCollection.Add(CALLAZA_p_Menu.CALLAZA_p_MenuUID, CALLAZA_p_Menu);
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }
        #endregion /* CALLAZA_m_CreateMenu */

        #region CALLAZA_m_LoadCallazaExtendedMenu
        /// <summary>
        /// Public method allowing to load the CALLAZA extendend menu
        /// </summary>
        public void CALLAZA_m_LoadCallazaExtendedMenu()
        {
            // These pass-throughs act on the current menu and dereference CALLAZA_p_Menu directly,
            // so a menu must already be loaded.
            CALLAZA_p_Menu.CALLAZA_m_LoadCallazaExtendedMenu();
        }
        #endregion /* CALLAZA_m_LoadCallazaExtendedMenu */

        #region CALLAZA_m_UnLoadCallazaMenu
        /// <summary>
        /// Public method allowing to unload  the CALLAZA menu
        /// </summary>
        public void CALLAZA_m_UnLoadCallazaMenu()
        {
            CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaMenu();
        }       
        #endregion /* CALLAZA_m_UnLoadCallazaMenu */

        #region CALLAZA_m_UnLoadCallazaExtendedMenu
        /// <summary>
        /// Public method allowing to unload the CALLAZA extendend menu
        /// </summary>
        public void CALLAZA_m_UnLoadCallazaExtendedMenu()
        {
            CALLAZA_p_Menu.CALLAZA_m_UnLoadCallazaExtendedMenu();
        }
        #endregion /* CALLAZA_m_UnLoadCallazaExtendedMenu */

        #region CALLAZA_m_LoadCallazaMenu
        /// <summary>
        /// Public method allowing to load a menu object
        /// </summary>
        /// <param name="callaza_a_sMenuName"></param>
        /// <returns></returns>
        public CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoadCallazaMenu(string callaza_a_sMenuName)
        {
            // Stores the override's result in the current-menu field before CALLAZA_m_CreateMenu
            // checks it for null.
            CALLAZA_p_Menu = CALLAZA_m_LoaderCallazaMenu(callaza_a_sMenuName);
            return CALLAZA_p_Menu;
        }
        #endregion /* CALLAZA_m_LoadMenu */

        #region CALLAZA_m_DeleteMenu
        /// <summary>
        /// Method allowing to delete an added SAP menu
        /// </summary>
        public void CALLAZA_m_DeleteMenu()
        {
            try
            {
                if (CALLAZA_p_Menu != null)
                {
                    // The menu is unloaded from the client before it is removed from the
                    // collection and the field. The order matters because its UID is read from the
                    // menu object itself.
                    CALLAZA_m_UnLoadCallazaMenu();
                    callaza_i_htMenuCollection.Remove(CALLAZA_p_Menu.CALLAZA_p_MenuUID);
                    callaza_i_clsMenu = null;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }
        #endregion /* CALLAZA_m_DeleteMenu */

        #region CALLAZA_m_RefreshMenu
        /// <summary>
        /// Method allowing to delete and recreate the added SAP menu
        /// </summary>
        public void CALLAZA_m_RefreshMenu()
        {
            // Only CALLAZA_SAPMENU is reloaded. When no menu is loaded, the delete step does
            // nothing and the create step runs alone.
            CALLAZA_m_DeleteMenu();
            CALLAZA_m_CreateMenu("CALLAZA_SAPMENU");
        }
        #endregion /* CALLAZA_m_RefreshMenu */

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // COMPANY
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++        

        #region CALLAZA_m_HandleVseobecneNastavenia
        public void CALLAZA_m_HandleVseobecneNastavenia()
        {
            // Each value is requested from CALLAZA_p_Bussiness. These are the only lines that
            // write the format fields, and the constructor calls this method after the company is
            // connected.
            CALLAZA_p_Bussiness.CALLAZA_m_GetDateFormat(ref callaza_i_sDateFormat, ref callaza_i_sDateSeparator);
            callaza_i_sTimeFormat = CALLAZA_p_Bussiness.CALLAZA_m_GetTimeFormat();
            callaza_i_sThousandSeparator = CALLAZA_p_Bussiness.CALLAZA_m_GetThousandSeparator();
            callaza_i_sDecimalSeparator = CALLAZA_p_Bussiness.CALLAZA_m_GetDecimalSeparator();
        }
        #endregion

        // ==== For DIALOGS file  ===

        #region CALLAZA_m_OpenFileDialog
        /// <summary>
        /// Method allowing to open a file dialog from the SAP's one
        /// </summary>
        /// <param name="callaza_a_sInitialDirectory">Initial directory to set</param>
        /// <param name="callaza_a_sFilterDescription">The file's description</param>
        /// <param name="callaza_a_sFilterExtension">The file's extension</param>
        /// <returns>The name of the selected file</returns>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension, SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            // Arguments reach the dialog thread through fields. The filter is
            // description|*.extension, so Text files and txt give Text files|*.txt; the extension
            // is given without a dot.
            callaza_i_sOpenFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sOpenFileDialogFilter = callaza_a_sFilterDescription + "|" + "*." + callaza_a_sFilterExtension;
            // The dialog runs on a new single-threaded-apartment thread, which Windows Forms
            // common dialogs require. Join blocks the calling thread until the user closes the
            // dialog.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_FileDialog));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            // The client form is refreshed once the dialog is gone. The finished thread is then
            // aborted and the result read from the shared field.
            if (callaza_a_sboParentForm != null) callaza_a_sboParentForm.Update();
            thread.Abort();
            return callaza_i_sOpenFileName;
        }
        /// <summary>
        /// Runs the dialog on the calling thread, which must therefore be a
        /// single-threaded-apartment thread itself.
        /// </summary>
        public string CALLAZA_m_OpenFileDialog(string callaza_a_sInitialDirectory, string callaza_a_sFilterDescription, string callaza_a_sFilterExtension)
        {
            callaza_i_sOpenFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sOpenFileDialogFilter = callaza_a_sFilterDescription + "|" + "*." + callaza_a_sFilterExtension;
            CALLAZA_m_FileDialog();            
            return callaza_i_sOpenFileName;
        }
        #endregion

        #region CALLAZA_m_SaveFileDialog
        /// <summary>
        /// Method allowing to open a save file dialog and saving a string into him
        /// </summary>
        /// <param name="callaza_a_sStringToSave">The string to save</param>
        /// <param name="callaza_a_sInitialDirectory">Inital dir for the fileDialog</param>
        /// <param name="callaza_a_sFileName">File to save/replace</param>
        /// <param name="callaza_a_sFilterDescription">The filter display description</param>
        /// <param name="callaza_a_sFilterExtension">The filter extension file</param>
        /// <param name="callaza_a_sboParentForm">The callaza_i_sApplicationStartUpPath callaza_i_sboApplication object</param>
        /// <param name="callaza_a_Encoding">One of the text.encoding (for example text.encoding.ASCII or just nothing for default encoding)</param>
        public void CALLAZA_m_SaveFileDialog(
            string callaza_a_sStringToSave,
            string callaza_a_sInitialDirectory,
            string callaza_a_sFileName,
            string callaza_a_sFilterDescription,
            string callaza_a_sFilterExtension,            
            SAPbouiCOM.Form callaza_a_sboParentForm,
            System.Text.Encoding callaza_a_Encoding)
        {            
            // A null encoding makes the writer use the StreamWriter default, which is UTF-8
            // without a byte order mark.
            callaza_i_Encoding = callaza_a_Encoding;

            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;

            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|" + "*." + callaza_a_sFilterExtension;
            // The text is handed to the dialog's host form and written only if the user confirms.
            // After a cancel nothing is written and nothing reports it.
            callaza_i_sStringToSave = callaza_a_sStringToSave;
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_SaveDialog));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (callaza_a_sboParentForm != null) callaza_a_sboParentForm.Update();
            thread.Abort();
        }
        #endregion

        #region CALLAZA_m_SaveFileDialog overload with no sbo form
        /// <summary>
        /// Same as the overload above, but it runs on the calling thread and has no client form to
        /// refresh.
        /// </summary>
        public void CALLAZA_m_SaveFileDialog(
            string callaza_a_sStringToSave,
            string callaza_a_sInitialDirectory,
            string callaza_a_sFileName,
            string callaza_a_sFilterDescription,
            string callaza_a_sFilterExtension,
            System.Text.Encoding callaza_a_Encoding)
        {            
            callaza_i_Encoding = callaza_a_Encoding;

            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;

            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|" + "*." + callaza_a_sFilterExtension;
            callaza_i_sStringToSave = callaza_a_sStringToSave;
            CALLAZA_m_SaveDialog();            
        }
        #endregion

        #region CALLAZA_m_SetFileDialog
        /// <summary>
        /// Method allowing to open a save file dialog and returning the chosen file name
        /// </summary>
        /// <param name="callaza_a_sInitialDirectory">Inital dir for the fileDialog</param>
        /// <param name="callaza_a_sFileName">File to save/replace</param>
        /// <param name="callaza_a_sFilterDescription">The filter display description</param>
        /// <param name="callaza_a_sFilterExtension">The filter extension file</param>
        /// <param name="callaza_a_sboParentForm">The callaza_i_sApplicationStartUpPath callaza_i_sboApplication object</param>
        public string CALLAZA_m_SetFileDialog(
            string callaza_a_sInitialDirectory,
            string callaza_a_sFileName,
            string callaza_a_sFilterDescription,
            string callaza_a_sFilterExtension,
            SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            // Returns the chosen path, or an empty string when the user cancels. The proposed file
            // name is only the default shown in the dialog.
            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|" + "*." + callaza_a_sFilterExtension;
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_SetFDialog));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (callaza_a_sboParentForm != null) callaza_a_sboParentForm.Update();
            thread.Abort();
            return callaza_i_sSaveFileName;
        }
        #endregion

        #region CALLAZA_m_SetFileDialog overload with no sbo form
        /// <summary>
        /// Calling-thread version. It also returns the chosen path, or an empty string after a
        /// cancel.
        /// </summary>
        public string CALLAZA_m_SetFileDialog(
            string callaza_a_sInitialDirectory,
            string callaza_a_sFileName,
            string callaza_a_sFilterDescription,
            string callaza_a_sFilterExtension)
        {
            callaza_i_sSaveFileDialogInitialDirectory = callaza_a_sInitialDirectory;
            callaza_i_sSaveFileName = callaza_a_sFileName;
            callaza_i_sSaveFileDialogFilter = callaza_a_sFilterDescription + "|" + "*." + callaza_a_sFilterExtension;
            CALLAZA_m_SetFDialog();
            return callaza_i_sSaveFileName;
        }
        #endregion

        #region CALLAZA_m_FolderBrowserDialog
        /// <summary>
        /// Method opening a FolderBrowserDialog and returning the selected path
        /// </summary>
        /// <param name="callaza_a_eRootFolder">Folder representing the root folder of explorater</param>
        /// <param name="callaza_a_sDescription">Description displayer on top of fileBrowsercontrol</param>
        /// <param name="callaza_a_sboParentForm">Main form of callaza_i_sboApplication (needed for updating and disabling callaza_i_sApplicationStartUpPath)</param>
        /// <returns>String value containing selected path</returns>
        public string CALLAZA_m_FolderBrowserDialog(System.Environment.SpecialFolder callaza_a_eRootFolder, string callaza_a_sDescription, SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            // Stores the root folder and description for the dialog thread. The selected path is
            // returned whether or not the user confirmed.
            callaza_i_enumFolderBrowserDialogRootFolder = callaza_a_eRootFolder;
            callaza_i_sDescription = callaza_a_sDescription;
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_FolderDialog));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (callaza_a_sboParentForm != null) callaza_a_sboParentForm.Update();
            thread.Abort();
            return callaza_i_sSelectedPath;
        }
        #endregion

        #region CALLAZA_m_FolderBrowserDialog, overload with no sbo form
        /// <summary>
        /// Method opening a FolderBrowserDialog and returning the selected path (no system.windowsapp needed)
        /// </summary>
        /// <param name="callaza_a_eRootFolder">Folder representing the root folder of explorater</param>
        /// <param name="callaza_a_sDescription">Description displayer on top of fileBrowsercontrol</param>
        /// <returns>String value containing selected path</returns>
        public string CALLAZA_m_FolderBrowserDialog(System.Environment.SpecialFolder callaza_a_eRootFolder, string callaza_a_sDescription)
        {
            callaza_i_enumFolderBrowserDialogRootFolder = callaza_a_eRootFolder;
            callaza_i_sDescription = callaza_a_sDescription;
            CALLAZA_m_FolderDialog();
            return callaza_i_sSelectedPath;
        }
        #endregion

        #region CALLAZA_m_PrintBrowserDialog
        /// <summary>
        /// Method opening a CALLAZA_PrintBrowserDialog and returning the selected printer
        /// </summary>
        /// <returns>String value containing selected printer</returns>
        public string CALLAZA_m_PrintBrowserDialog(SAPbouiCOM.Form callaza_a_sboParentForm)
        {
            // Returns the printer chosen in the print dialog, or an empty string when the user
            // cancels.
            System.Threading.Thread thread = new System.Threading.Thread(new System.Threading.ThreadStart(CALLAZA_m_PrintDialog));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (callaza_a_sboParentForm != null) callaza_a_sboParentForm.Update();
            thread.Abort();
            return callaza_i_sPrinterName;
        }
        #endregion

        #region CALLAZA_m_PrintBrowserDialog, overload with no sbo form
        /// <summary>
        /// Method opening a CALLAZA_PrintBrowserDialog and returning the selected printer
        /// </summary>
        /// <returns>String value containing selected printer</returns>
        public string CALLAZA_m_PrintBrowserDialog()
        {
            CALLAZA_m_PrintDialog();
            return callaza_i_sPrinterName;
        }
        #endregion

        #region CALLAZA_m_SetStatusBarMessage
        /// <summary>
        /// Method displaying a "message" in the status bar of the callaza_i_sboApplication
        /// </summary>
        /// <param name="callaza_a_sboBoMessageTime">Enum controlling the message's life</param>
        /// <param name="callaza_a_sboBoStatusBarMessageType">Enum controlling color and image of message</param>
        public void CALLAZA_m_SetStatusBarMessage(SAPbouiCOM.BoMessageTime callaza_a_sboBoMessageTime, SAPbouiCOM.BoStatusBarMessageType callaza_a_sboBoStatusBarMessageType)
        {
            // Shows whatever has built up in the shared message and then clears it to null, so the
            // next assignment to CALLAZA_p_Message starts a fresh text.
            callaza_i_sboApplication.StatusBar.SetText(callaza_i_sMessage, callaza_a_sboBoMessageTime, callaza_a_sboBoStatusBarMessageType);
            callaza_i_sMessage = null;
        }
        public void CALLAZA_m_SetStatusBarMessage(string callaza_a_sSource, SAPbouiCOM.BoMessageTime callaza_a_sboBoMessageTime, SAPbouiCOM.BoStatusBarMessageType callaza_a_sboBoStatusBarMessageType)
        {
            // The same text is logged first with type B, with the time and type enums appended in
            // brackets. For example, text Saved is logged as Saved(bmt_Short smt_Success).
            CALLAZA_m_LogMsgWrite("B", callaza_a_sSource, callaza_i_sMessage + "(" + callaza_a_sboBoMessageTime.ToString() + " " + callaza_a_sboBoStatusBarMessageType.ToString() + ")");
             callaza_i_sboApplication.StatusBar.SetText(callaza_i_sMessage, callaza_a_sboBoMessageTime, callaza_a_sboBoStatusBarMessageType);
            callaza_i_sMessage = null;
        }
        #endregion

        #region CALLAZA_m_WinMessage
        /// <summary>
        /// Method pushing a Windows.MessageBox containing the callaza_i_sMessage 
        /// </summary>
        public void CALLAZA_m_WinMessage()
        {
            // Uses a Windows message box, not the client's, and also clears the shared message
            // afterwards.
            System.Windows.Forms.MessageBox.Show(callaza_i_sMessage);
            callaza_i_sMessage = null;
        }
        #endregion
        
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // ADD-ON LICENCE
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // LICENCE KEY file
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_GetLicenceKeyFile
        /// <summary>
        /// GetLicenceKeyFile.
        /// </summary>
        public string CALLAZA_m_GetLicenceKeyFile(out bool callaza_a_bExistLSB, out bool callaza_a_bExistLICold)
        {
            // Looks for a licence key in two places. When CALLAZA_m_ExistLic reports CALLAZA_LICF,
            // the key is the value of U_CALLAZA_LICF, files are ignored and both out flags stay
            // false. Otherwise the per-company file AddOnName_ICO.lic wins over the older
            // AddOnName.lic, and only the first line of the chosen file is used. The out flags
            // report whether the older .lic and a .lsb file exist. Errors are shown, and whatever
            // key was read by then is returned.
            string LicenceKey = "";
            callaza_a_bExistLSB = false;
            callaza_a_bExistLICold = false;
            System.IO.StreamReader sr = null;
            try
            {
                bool IcoFound = false;
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LICF")) {
                    LicenceKey = CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LICF");
                    IcoFound = true;
                }
                if (!IcoFound) {
                    bool FileIcoFound = false;
                    if (callaza_i_sCompanyICO != "")
                    {
                        // Searched only when the ICO is known. For example, add-on Shop with ICO
                        // 123 looks for Shop_123.lic in the start-up folder.
                        string[] folder1 = System.IO.Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + "_" + callaza_i_sCompanyICO + ".lic");
                        if (folder1.Length != 0)
                        {
                            FileIcoFound = true;
                            sr = new System.IO.StreamReader(folder1[0]);
                            LicenceKey = sr.ReadLine();
                            if (LicenceKey == null) LicenceKey = "";
                        }
                    }
                    string[] folder = System.IO.Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lic");
                    if (folder.Length != 0)
                    {
                        // The older file is flagged even when the per-company file supplied the
                        // key, so the caller still learns that it exists.
                        callaza_a_bExistLICold = true;
                        if (!FileIcoFound)
                        {
                            sr = new System.IO.StreamReader(folder[0]);
                            LicenceKey = sr.ReadLine();
                            if (LicenceKey == null) LicenceKey = "";
                        }
                    }
                    folder = System.IO.Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lsb");
                    if (folder.Length != 0) callaza_a_bExistLSB = true;
                }
            }
            catch (Exception e)
            {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: GetLicenceKeyFile :: " + e.Message, 1, "OK", "", "");
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            return LicenceKey;
        }
        #endregion

        #region CALLAZA_m_RegistryLicenceKeyFile
        /// <summary>
        /// SaveLicenceKeyFile.
        /// </summary>
        public void CALLAZA_m_RegistryLicenceKeyFile(string callaza_a_sLicenceKey)
        {
            System.IO.StreamWriter sw = null;
            try
            {
                // creating or updateting the *.lic file
                string[] folder = System.IO.Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + "_" + callaza_i_sCompanyICO + ".lic");
                // The per-company file is overwritten, not appended, so it holds exactly the key
                // registered last. Afterwards the .lsb file and the older .lic file are deleted,
                // so CALLAZA_m_GetLicenceKeyFile finds only the new file.
                if (folder.Length != 0) sw = new System.IO.StreamWriter(folder[0], false);
                else sw = new System.IO.StreamWriter(callaza_i_sAddOnStartUpPath + callaza_i_sAddOnName + "_" + callaza_i_sCompanyICO + ".lic", false);
                sw.Write(callaza_a_sLicenceKey);
                // deleting the *.lsb and old *.lic files
                folder = System.IO.Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lsb");
                if (folder.Length != 0) System.IO.File.Delete(folder[0]);
                folder = System.IO.Directory.GetFiles(callaza_i_sAddOnStartUpPath, callaza_i_sAddOnName + ".lic");
                if (folder.Length != 0) System.IO.File.Delete(folder[0]);
            }
            catch (Exception e)
            {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: RegistryLicenceKeyFile :: " + e.Message, 1, "OK", "", "");
            }
            finally
            {
                if (sw != null) sw.Close();
            }
        }
        #endregion

        #region CALLAZA_m_GetLicenceKeyDB
        /// <summary>
        /// Retrieve the callaza_i_sLicKey encrypted in the user table
        /// </summary>
        /// <returns>Licence key des-encrypted</returns>
        private string CALLAZA_m_GetLicenceKeyDB()
        {
            // Returns the decrypted U_CALLAZA_LIC value, or an empty string when
            // CALLAZA_m_ExistLic reports no CALLAZA_LIC, when the value is empty, or when it fails
            // to decrypt. Decryption errors are dropped, so a damaged record reads as no licence.
            string sLicKey = "";
            try
            {
                string Licence = "";
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LIC")) {
                    Licence = CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LIC");
                    try {
                        if (Licence != "") sLicKey = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", Licence);
                    } catch { }
                }
            }
            catch (Exception e0)
            {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: GetLicenceKeyDB :: " + e0.Message, 1, "OK", "", "");
            }
            return sLicKey;
        }
        #endregion

        #region CALLAZA_m_RegistryLicenceKeyDB
        /// <summary>
        /// Store the callaza_i_sLicKey in the user table
        /// </summary>
        public void CALLAZA_m_RegistryLicenceKeyDB()
        {
            try
            {
                // Packs the seven licence fields, each as a 3-digit length followed by the value;
                // for example a field abcd becomes 004abcd. The readers in CALLAZA_m_GetSboLicence
                // and CALLAZA_m_VerifyLicences take exactly three digits, so every field must be
                // shorter than 1000 characters. Nothing is written when CALLAZA_m_ExistLic reports
                // no CALLAZA_LIC.
                int IntLen = 3;
                string Lic = "";
                string callaza_i_sLicKeyEncrypt = "";
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LIC")) {
                    Lic = Lic + callaza_i_sDFLicenceFrom.Length.ToString().PadLeft(IntLen, '0') + callaza_i_sDFLicenceFrom;
                    Lic = Lic + callaza_i_sDFLicenceTo.Length.ToString().PadLeft(IntLen, '0') + callaza_i_sDFLicenceTo;
                    Lic = Lic + callaza_i_sSBOInstallationNumber.Length.ToString().PadLeft(IntLen, '0') + callaza_i_sSBOInstallationNumber;
                    Lic = Lic + callaza_i_sSBOSystemNumber.Length.ToString().PadLeft(IntLen, '0') + callaza_i_sSBOSystemNumber;
                    Lic = Lic + callaza_i_sSBOHardwareKeyNumber.Length.ToString().PadLeft(IntLen, '0') + callaza_i_sSBOHardwareKeyNumber;
                    Lic = Lic + callaza_i_sDFLicenceACOD.Length.ToString().PadLeft(IntLen, '0') + callaza_i_sDFLicenceACOD;
                    Lic = Lic + callaza_i_sDFLicenceICO.Length.ToString().PadLeft(IntLen, '0') + callaza_i_sDFLicenceICO;
                    // The record is encrypted with the same mode A that CALLAZA_m_GetLicenceKeyDB
                    // and CALLAZA_m_VerifyLicences decrypt with.
                    callaza_i_sLicKeyEncrypt = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_EncryptDataG("A", Lic);
                    CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(callaza_i_sLicKeyEncrypt, "U_CALLAZA_LIC");
                }
            }
            catch (Exception e0)
            {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: RegistryLicenceKeyDB :: " + e0.Message, 1, "OK", "", "");
            }
        }
        #endregion

        /// <summary>
        /// Returns the stored U_CALLAZA_LICF hash unchanged, or an empty string when it is missing
        /// or empty.
        /// </summary>
        private string CALLAZA_m_GetLicenceKeyDB2()
        {
            string sLicKeyHashed = "";
            try
            {
                string Licence = "";
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LICF")) {
                    Licence = CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_LICF");
                    try
                    {
                        if (Licence != "") sLicKeyHashed = Licence;
                    }
                    catch { }
                }
            }
            catch (Exception e0)
            {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: GetLicenceKeyDB :: " + e0.Message, 1, "OK", "", "");
            }
            return sLicKeyHashed;
        }
        /// <summary>
        /// Stores a ready-made hash in U_CALLAZA_LICF without checking it. It must be the hash that
        /// CALLAZA_m_VerifyLicences recomputes from the current licence fields, or the current
        /// licence will not be accepted.
        /// </summary>
        public void CALLAZA_m_RegistryLicenceKeyDB2(string callaza_a_sLicenceKeyHashed)
         {
            try
            {
                if (CALLAZA_p_Bussiness.CALLAZA_m_ExistLic("CALLAZA_LICF")) CALLAZA_p_Bussiness.CALLAZA_m_UpdateLic(callaza_a_sLicenceKeyHashed, "U_CALLAZA_LICF");
             }
             catch (Exception e0)
             {
                 CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: RegistryLicenceKeyDB :: " + e0.Message, 1, "OK", "", "");
             }
         }
        #region CALLAZA_m_VerifyLicences
        /// <summary>
        /// Decides whether the add-on may run. The history table holds one row of type N for the
        /// current licence and rows of type L for older ones. The current fields are accepted only
        /// if their hash matches the stored U_CALLAZA_LICF and they pass CALLAZA_m_Verify1Licence.
        /// Otherwise each older record is decrypted, unpacked and tried from the earliest end date
        /// upward, and the first that matches its own hash and passes is taken. Messages appear
        /// only while CALLAZA_p_AddOnAllOK is true.
        /// </summary>
        public bool CALLAZA_m_VerifyLicences()
        {
            bool blnOK = false;
            DataTable dtHistLicences = null;
            try {
                int IntLen = 3;
                // Grace period: a licence still counts for 15 days after its end date. For
                // example, end day 10 allows use through day 25, with a warning.
                int DaysPlus = 15;
                dtHistLicences = CALLAZA_p_Bussiness.CALLAZA_m_GetHistLicences();
                if (dtHistLicences != null && dtHistLicences.Rows.Count > 0) {
                    string sErrMsg = "";
                    string sErrMsgTemp = "";
                    bool Found;
                    bool callaza_a_bHardErr = false;
                    bool callaza_a_bMsgPlus = false;
                    CALLAZA.Base.Hash.CALLAZA_Hashing callaza_m_Hashing;
                    byte[] key;
                    string LicenceHashed;
                    string LicenceHashed2;
                    string Licence2;
                    string Licence;
                    string LicenceDecrypted;
                    // Today's date in the same string form as the licence dates, so
                    // CALLAZA_m_Verify1Licence can compare them as integers.
                    string sCurrentDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    string sLicenceToPlus = "";
                    // The current licence, if there is one, is the first row of type N. Its stored
                    // hash is compared with a fresh hash of the in-memory licence fields.
                    DataRow[] drcTemp = dtHistLicences.Select("typ='N'");
                    if (drcTemp.Length != 0) {
                        LicenceHashed = drcTemp[0]["U_CALLAZA_LICF"].ToString();
                        // The hash key is the first character of the add-on code, then the add-on
                        // name, then the code's second character; code AB and name Shop give the
                        // ASCII bytes of AShopB. The code must therefore have at least two
                        // characters, or Substring throws and the outer catch returns false.
                        key = System.Text.Encoding.ASCII.GetBytes(callaza_i_sAddOnCode.Substring(0, 1) + callaza_i_sAddOnName + callaza_i_sAddOnCode.Substring(1, 1));
                        // The hashed text is the seven fields joined with no length prefixes. It
                        // must keep the same field order as the length-prefixed record built in
                        // CALLAZA_m_RegistryLicenceKeyDB, or a stored hash will never match again.
                        Licence2 = this.callaza_i_sDFLicenceFrom +
                                        this.callaza_i_sDFLicenceTo +
                                        this.callaza_i_sSBOInstallationNumber +
                                        this.callaza_i_sSBOSystemNumber +
                                        this.callaza_i_sSBOHardwareKeyNumber +
                                        this.callaza_i_sDFLicenceACOD +
                                        this.callaza_i_sDFLicenceICO;
                        callaza_m_Hashing = new CALLAZA.Base.Hash.CALLAZA_Hashing(key, System.Text.Encoding.ASCII);
                        LicenceHashed2 = callaza_m_Hashing.CALLAZA_m_ComputeHash(Licence2);
                        if (LicenceHashed == LicenceHashed2)
                        {
                            // The grace end is the end date plus DaysPlus days, converted to a
                            // DateTime and back to the SQL string form.
                            sLicenceToPlus = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToSql(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(this.callaza_i_sDFLicenceTo).AddDays(DaysPlus));
                            blnOK = CALLAZA_m_Verify1Licence(sCurrentDate,
                                this.callaza_i_sDFLicenceACOD,
                                this.callaza_i_sDFLicenceICO,
                                this.callaza_i_sDFLicenceFrom,
                                this.callaza_i_sDFLicenceTo,
                                sLicenceToPlus,
                                out callaza_a_bHardErr, out callaza_a_bMsgPlus, out sErrMsgTemp);
                            sErrMsg = sErrMsgTemp;
                        }
                        else
                        {
                            // On a hash mismatch the four licence fields are cleared, so the
                            // properties no longer show values that failed verification. The
                            // installation, system and hardware numbers are kept.
                            this.callaza_i_sDFLicenceACOD = "";
                            this.callaza_i_sDFLicenceICO = "";
                            this.callaza_i_sDFLicenceFrom = "";
                            this.callaza_i_sDFLicenceTo = "";
                        }
                    }
                    // A hard error means the add-on code or ICO is wrong. No older record can
                    // change that, so the history is not searched.
                    if (!blnOK & callaza_a_bHardErr) {
                        //if hard error, no need to go on
                        if (callaza_i_bAddOnAllOK) CALLAZA_m_MessageBox(callaza_i_sBaseFormName, sErrMsg, 1, "OK", "", "");
                        return blnOK;
                    }
                    // if not OK using CALLAZA_LICF, search the licence history
                    if (!blnOK && !callaza_a_bHardErr) {
                        // First pass: every history record is decrypted, and its dates are copied
                        // into the LFROM and LTO columns so the rows can be sorted by end date.
                        // Each date is the 8 characters that follow its 3-digit length.
                        drcTemp = dtHistLicences.Select("typ='L'");
                        if (drcTemp.Length != 0) {
                            int L1;
                            string sLicenceACOD;
                            string sLicenceICO;
                            string sLicenceFrom;
                            string sLicenceTo;
                            string sInstallationNumber;
                            string sSystemNumber;
                            string sHardwareKeyNumber;
                            //Decrypt all licences
                            foreach (DataRow drLic in drcTemp) {
                                Licence = drLic["U_CALLAZA_LIC"].ToString();
                                LicenceDecrypted = "";
                                if (Licence != "") {
                                    LicenceDecrypted = CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("A", Licence);
                                    drLic["LFROM"] = LicenceDecrypted.Substring(IntLen, 8);
                                    drLic["LTO"] = LicenceDecrypted.Substring(IntLen + 8 + IntLen, 8);
                                    drLic["LIC"] = LicenceDecrypted;
                                }
                            }
                            // sorting for seaching the last date
                            drcTemp = dtHistLicences.Select("typ='L'", "LTO");
                            // Second pass, over rows sorted by LTO in ascending order. Each record
                            // is unpacked field by field in the layout
                            // CALLAZA_m_RegistryLicenceKeyDB writes and then hashed again. An
                            // empty record ends the search.
                            foreach (DataRow drLic in drcTemp) {
                                Found = false;
                                LicenceDecrypted = drLic["LIC"].ToString();
                                if (LicenceDecrypted != "") {
                                    // Each step reads a 3-digit length, takes that many characters
                                    // and cuts both off. For example, 004abcd003xyz yields abcd
                                    // and leaves 003xyz for the next field.
                                    L1 = int.Parse(LicenceDecrypted.Substring(0, IntLen));
                                    sLicenceFrom = LicenceDecrypted.Substring(IntLen, L1);
                                    LicenceDecrypted = LicenceDecrypted.Substring(IntLen + L1);
                                    L1 = int.Parse(LicenceDecrypted.Substring(0, IntLen));
                                    sLicenceTo = LicenceDecrypted.Substring(IntLen, L1);
                                    LicenceDecrypted = LicenceDecrypted.Substring(IntLen + L1);
                                    L1 = int.Parse(LicenceDecrypted.Substring(0, IntLen));
                                    sInstallationNumber = LicenceDecrypted.Substring(IntLen, L1);
                                    LicenceDecrypted = LicenceDecrypted.Substring(IntLen + L1);
                                    L1 = int.Parse(LicenceDecrypted.Substring(0, IntLen));
                                    sSystemNumber = LicenceDecrypted.Substring(IntLen, L1);
                                    LicenceDecrypted = LicenceDecrypted.Substring(IntLen + L1);
                                    L1 = int.Parse(LicenceDecrypted.Substring(0, IntLen));
                                    sHardwareKeyNumber = LicenceDecrypted.Substring(IntLen, L1);
                                    LicenceDecrypted = LicenceDecrypted.Substring(IntLen + L1);
                                    L1 = int.Parse(LicenceDecrypted.Substring(0, IntLen));
                                    sLicenceACOD = LicenceDecrypted.Substring(IntLen, L1);
                                    LicenceDecrypted = LicenceDecrypted.Substring(IntLen + L1);
                                    L1 = int.Parse(LicenceDecrypted.Substring(0, IntLen));
                                    sLicenceICO = LicenceDecrypted.Substring(IntLen, L1);
                                    LicenceDecrypted = LicenceDecrypted.Substring(IntLen + L1);
                                } else
                                    break;
                                LicenceHashed = drLic["U_CALLAZA_LICF"].ToString();
                                key = System.Text.Encoding.ASCII.GetBytes(callaza_i_sAddOnCode.Substring(0, 1) + callaza_i_sAddOnName + callaza_i_sAddOnCode.Substring(1, 1));
                                Licence2 = sLicenceFrom + sLicenceTo + sInstallationNumber + sSystemNumber + sHardwareKeyNumber + sLicenceACOD + sLicenceICO;
                                callaza_m_Hashing = new CALLAZA.Base.Hash.CALLAZA_Hashing(key, System.Text.Encoding.ASCII);
                                LicenceHashed2 = callaza_m_Hashing.CALLAZA_m_ComputeHash(Licence2);
                                // Only a record whose own hash matches is checked for identity and
                                // dates. The grace end of that record becomes the date used for
                                // the warning below.
                                if (LicenceHashed == LicenceHashed2) {
                                    sLicenceToPlus = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateTimeToSql(CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(sLicenceTo).AddDays(DaysPlus));
                                    Found = CALLAZA_m_Verify1Licence(sCurrentDate,
                                        sLicenceACOD,
                                        sLicenceICO,
                                        sLicenceFrom,
                                        sLicenceTo,
                                        sLicenceToPlus,
                                        out callaza_a_bHardErr, out callaza_a_bMsgPlus, out sErrMsgTemp);
                                }
                                if (Found) {
                                    blnOK = true;
                                    break;
                                }
                            }
                        } //if (drcTemp.Length != 0)
                    } //if (!blnOK)
                    if (blnOK) {
                        // calcul du warning
                        if (callaza_i_bAddOnAllOK){
                            // The warning compares the days left until the grace end with the
                            // value of U_CALLAZA_WLIC. For example, 20 days left against a value
                            // of 30 shows the message; being inside the grace period always shows
                            // it.
                            DateTime dateTempFrom = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(sCurrentDate);
                            DateTime dateTempTo = CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToDateTime(sLicenceToPlus);
                            TimeSpan spanTemp = dateTempTo.Subtract(dateTempFrom);
                            int spanDays = spanTemp.Days;
                            // An empty or non-numeric U_CALLAZA_WLIC makes int.Parse throw. The
                            // outer catch shows the error, but blnOK is already true and is still
                            // returned.
                            int wLicDays = int.Parse(CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_WLIC"));
                            if (spanDays < wLicDays || callaza_a_bMsgPlus) {
                                sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_VerifyLicences_05");
                                sErrMsg = sErrMsg.Replace("%par1%", callaza_i_sAddOnName);
                                sErrMsg = sErrMsg.Replace("%par2%", CALLAZA_p_Bussiness.CALLAZA_m_ConvertDateSqlToSap(sLicenceToPlus));
                                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, sErrMsg, 1, "OK", "", "");
                            }
                        }
                    } else {
                        // display error message if needed
                        if (sErrMsgTemp != "" || sErrMsg != "") {
                            // The message from the current licence takes priority over the last
                            // message from the history search when both exist.
                            if (sErrMsg != "") sErrMsgTemp = sErrMsg;
                            if (callaza_i_bAddOnAllOK) CALLAZA_m_MessageBox(callaza_i_sBaseFormName, sErrMsgTemp, 1, "OK", "", "");
                        }
                    } //if...else(blnOK)
                } else {
                    // No history rows means no licence. The four licence fields are cleared and
                    // false is returned without any message.
                    callaza_i_sDFLicenceACOD = "";
                    callaza_i_sDFLicenceICO = "";
                    callaza_i_sDFLicenceFrom = "";
                    callaza_i_sDFLicenceTo = "";
                }
            } catch (Exception e) {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: VerifyLicences :: " + e.Message, 1, "OK", "", "");
            } finally {
                // The history table is released in every case, including the early return after a
                // hard error.
                CALLAZA_p_Bussiness.CALLAZA_m_ReleaseDataTable(dtHistLicences);
            }
            return blnOK;
        }
        #endregion

        #region CALLAZA_m_Verify1Licence
        /// <summary>
        /// Checks one licence against this add-on and today. A wrong add-on code or ICO is a hard
        /// error. A start date after today, or today past the grace end, is a soft error that still
        /// lets other records be tried. Today after the end date but within the grace period passes
        /// and sets a_bMessagePlus. Returns true only when no error text was collected.
        /// </summary>
        public bool CALLAZA_m_Verify1Licence(string a_sDate, string a_sDFLicenceACOD, string a_sDFLicenceICO, string a_sDFLicenceFrom, string a_sDFLicenceTo, string a_sDFLicenceToPlus, out bool a_bHardError, out bool a_bMessagePlus, out string a_sErrMsg)
        {
            bool callaza_retVal = false;
            a_bHardError = false;
            a_bMessagePlus = false;
            a_sErrMsg = "";
            try {
                int callaza_i_iErrCount = 0;
                if (a_sDFLicenceACOD != callaza_i_sAddOnCode) {
                    a_bHardError = true;
                    callaza_i_iErrCount++;
                    a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_01");
                }
                if (a_sDFLicenceICO != callaza_i_sCompanyICO) {
                    a_bHardError = true;
                    callaza_i_iErrCount++;
                    a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_02");
                }
                // Dates are compared as integers through CALLAZA_m_ParseInt, so they must be
                // digit-only strings. A non-numeric date throws, the catch shows it, and false is
                // returned.
                if (CALLAZA_m_ParseInt(a_sDate) < CALLAZA_m_ParseInt(a_sDFLicenceFrom)) {
                    callaza_i_iErrCount++;
                    a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_03");
                }
                // Three cases for end 100 and grace end 115: today 90 passes quietly, 110 passes
                // with a_bMessagePlus set, and 120 fails.
                if (CALLAZA_m_ParseInt(a_sDate) > CALLAZA_m_ParseInt(a_sDFLicenceTo)) {
                    if (CALLAZA_m_ParseInt(a_sDate) > CALLAZA_m_ParseInt(a_sDFLicenceToPlus)) {
                        callaza_i_iErrCount++;
                        a_sErrMsg = a_sErrMsg + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_Verify1Licence_04");
                    } else a_bMessagePlus = true;
                }
                if (a_sErrMsg != "") {
                    // Each message was added with a leading line break. A single error has it
                    // removed, giving Shop: message. Several errors keep it, so the list starts on
                    // its own line after the name.
                    if (callaza_i_iErrCount > 1) a_sErrMsg = callaza_i_sAddOnName + ": " + a_sErrMsg; else a_sErrMsg = callaza_i_sAddOnName + ": " + a_sErrMsg.Substring(2);
                } else {
                    callaza_retVal = true;
                }
            } catch (Exception e) {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: Verify1Licence :: " + e.Message, 1, "OK", "", "");
            }
            return callaza_retVal;
        }
        #endregion

        #region CALLAZA_m_GetSboLicence
        /// <summary>
        /// GetSboLicence.
        /// </summary>
        /// <returns></returns>
        public void CALLAZA_m_GetSboLicence(bool callaza_a_bAllParams)
        {
            try
            {
                // Loads the company ICO and the installation, system and hardware numbers, and,
                // when it uses the stored licence, the licence fields as well. With
                // callaza_a_bAllParams false or no stored licence, the three numbers are read live
                // from a hidden client form. Otherwise all seven values come from the stored
                // record, so the three numbers are the recorded ones, not the client's current
                // ones.
                int L = 3;
                // The ICO is refreshed from the admin info on every call, before either branch
                // runs.
                CALLAZA_p_Bussiness.CALLAZA_m_GetAdminInfo("AdditionalIdNumber", ref callaza_i_sCompanyICO);
                // An empty result from CALLAZA_m_GetLicenceKeyDB, whether the value is missing,
                // empty or undecryptable, sends the call down the live-reading branch.
                string Lic = CALLAZA_m_GetLicenceKeyDB();
                if (!callaza_a_bAllParams || Lic == "")
                {
                    //Open admin info and get the installtion, system and hardware keys
                    CALLAZA_p_SboApplication.ActivateMenuItem("257");
                    SAPbouiCOM.Form oFormTempAdminInfo = CALLAZA_p_SboApplication.Forms.GetFormByTypeAndCount(999999, 0);
                    oFormTempAdminInfo.Visible = false;
                    callaza_i_sSBOInstallationNumber = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormTempAdminInfo, "69").ToString();
                    callaza_i_sSBOSystemNumber = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormTempAdminInfo, "77").ToString();
                    callaza_i_sSBOHardwareKeyNumber = CALLAZA_p_Bussiness.CALLAZA_m_GetItemValue(oFormTempAdminInfo, "79").ToString();
                    // The hidden form is closed as soon as the three values have been read.
                    oFormTempAdminInfo.Close();
                } else {
                    //Read the stored licence and set the values
                    try
                    {
                        // This unpacks the same 3-digit length-prefixed layout that
                        // CALLAZA_m_RegistryLicenceKeyDB writes, in the same field order.
                        int L1 = int.Parse(Lic.Substring(0, L));
                        callaza_i_sDFLicenceFrom = Lic.Substring(L, L1);
                        Lic = Lic.Substring(L + L1);
                        L1 = int.Parse(Lic.Substring(0, L));
                        callaza_i_sDFLicenceTo = Lic.Substring(L, L1);
                        Lic = Lic.Substring(L + L1);
                        L1 = int.Parse(Lic.Substring(0, L));
                        callaza_i_sSBOInstallationNumber = Lic.Substring(L, L1);
                        Lic = Lic.Substring(L + L1);
                        L1 = int.Parse(Lic.Substring(0, L));
                        callaza_i_sSBOSystemNumber = Lic.Substring(L, L1);
                        Lic = Lic.Substring(L + L1);
                        L1 = int.Parse(Lic.Substring(0, L));
                        callaza_i_sSBOHardwareKeyNumber = Lic.Substring(L, L1);
                        Lic = Lic.Substring(L + L1);
                        L1 = int.Parse(Lic.Substring(0, L));
                        callaza_i_sDFLicenceACOD = Lic.Substring(L, L1);
                        Lic = Lic.Substring(L + L1);
                        L1 = int.Parse(Lic.Substring(0, L));
                        callaza_i_sDFLicenceICO = Lic.Substring(L, L1);
                        Lic = Lic.Substring(L + L1);
                    }
                    catch {
                        // A damaged record clears the four licence fields but keeps any of the
                        // three numbers already unpacked.
                        callaza_i_sDFLicenceFrom = "";
                        callaza_i_sDFLicenceTo = ""; 
                        callaza_i_sDFLicenceACOD = "";
                        callaza_i_sDFLicenceICO = "";
                    }
                }
            }
            catch (Exception e)
            {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: GetSboLicence :: " + e.Message, 1, "OK", "", "");
            }
        }
        #endregion

        #region CALLAZA_m_ParseLicenceDFL
        /// <summary>
        /// Reads an XML licence file, checks it against this add-on and client, and on success
        /// copies its dates, code and ICO into the licence fields. The installation, system and
        /// hardware numbers must be loaded beforehand, because they are compared here. The key is
        /// written into the parent form's CALLAZA_ELIC item, and the rows of an optional modul
        /// table come back through callaza_a_drcLicM. Any failure shows a message and returns
        /// false.
        /// </summary>
        public bool CALLAZA_m_ParseLicenceDFL(string callaza_a_sPathFile, SAPbouiCOM.Form callaza_a_sboParenForm, out string callaza_a_sDFLVer, out DataRow[] callaza_a_drcLicM)
        {
            bool callaza_retVal = false;
            callaza_a_sDFLVer = "8.80.02.01";
            callaza_a_drcLicM = null;
            System.Data.DataSet DFLSet = new System.Data.DataSet();
            try
            {
                // The file is read with schema inference, so each element name becomes a table.
                // The first row of the table named row holds the licence.
                DFLSet.ReadXml(callaza_a_sPathFile);
                DataTable DFLTable = DFLSet.Tables["row"];
                DataRow DFLRow = DFLTable.Rows[0];
                // A file without a FileVersion column gets the same default version as the initial
                // value above.
                if (DFLTable.Columns.Contains("FileVersion")) callaza_a_sDFLVer = DFLRow["FileVersion"].ToString().Trim(); else callaza_a_sDFLVer = "8.80.02.01";
                string DFLAddOnName = DFLRow["AddOnName"].ToString();
                string DFLClientID = DFLRow["ClientID"].ToString();
                string DFLInstNr = DFLRow["InstNr"].ToString();
                string DFLSystemNr = DFLRow["SystemNr"].ToString();
                string DFLHWKey = DFLRow["HWKey"].ToString();
                string DFLStart = DFLRow["LStart"].ToString();
                string DFLStop = DFLRow["LStop"].ToString();
                string DFLKey = DFLRow["LKey"].ToString();
                string sErrText = "";
                // If any of the eight values is empty, the other checks are skipped and only the
                // incomplete-file message is reported.
                if (DFLAddOnName != "" && DFLClientID != "" && DFLInstNr != "" && DFLSystemNr != "" && DFLHWKey != "" && DFLStart != "" && DFLStop != "" && DFLKey != "" ) {
                    string sAddDate = CALLAZA_p_Bussiness.CALLAZA_m_GetCurrentDateForSQL(false);
                    if (DFLAddOnName != callaza_i_sAddOnName) sErrText = sErrText + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_02");
                    if (DFLClientID != callaza_i_sCompanyICO) sErrText = sErrText + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_03");
                    if (DFLInstNr != callaza_i_sSBOInstallationNumber) sErrText = sErrText + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_04");
                    if (DFLSystemNr != callaza_i_sSBOSystemNumber) sErrText = sErrText + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_05");
                    if (DFLHWKey != callaza_i_sSBOHardwareKeyNumber) sErrText = sErrText + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_06");
                    // Only the stop date is compared with today, as integers, so a licence is
                    // valid through its stop day and rejected from the next day. The start date is
                    // not compared here.
                    if (CALLAZA_m_ParseInt(sAddDate) > CALLAZA_m_ParseInt(DFLStop)) sErrText = sErrText + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_08");
                } else sErrText = sErrText + "\r\n" + CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_ParseLicenceDFL_01");
                if (sErrText != "") {
                    // Removes the leading line break of the first message before all messages are
                    // shown in one box.
                    sErrText = sErrText.Substring(2);
                    CALLAZA_m_MessageBox(callaza_i_sBaseFormName, sErrText, 1, "OK", "", "");
                } else {
                    callaza_i_sDFLicenceFrom = DFLStart;
                    callaza_i_sDFLicenceTo = DFLStop;
                    // The file carries no add-on code. This add-on's own code is recorded once the
                    // add-on name check above has passed.
                    callaza_i_sDFLicenceACOD = callaza_i_sAddOnCode;
                    callaza_i_sDFLicenceICO = DFLClientID;
                    CALLAZA_p_Bussiness.CALLAZA_m_SetItemValue(callaza_a_sboParenForm, "CALLAZA_ELIC", DFLKey);
                    if (DFLSet.Tables.Contains("modul")) {
                        DataTable dtTemp = DFLSet.Tables["modul"];
                        callaza_a_drcLicM = dtTemp.Select();
                    }
                    callaza_retVal = true;
                }
            }
            catch (Exception e)
            {
                CALLAZA_m_MessageBox(callaza_i_sBaseFormName, callaza_i_sBaseFormName + " :: ParseLicenceDFL :: " + e.Message, 1, "OK", "", "");
            } finally {
                if (DFLSet != null) DFLSet.Dispose();
            }
            return callaza_retVal;
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        // LOGGING MESSAGES
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        #region CALLAZA_m_LogMsgWrite()
        /// <summary>
        /// Logging message
        /// </summary>
        /// <param name="callaza_a_sType"> A:=Allert,E:=Error,S:=Succes,B:=Both</param>
        /// <param name="callaza_a_sSource">Logging source</param>
        /// <param name="callaza_a_sMessage">Logging message</param>
        public void CALLAZA_m_LogMsgWrite(string callaza_a_sType, string callaza_a_sSource, string callaza_a_sMessage)
        {
            // Writes one line to the log file when logging is on; otherwise it does nothing at
            // all.
            if (callaza_i_bLogMsg)
            {
                // formatting date/time and messages
                if (callaza_i_sMachine == "") callaza_i_sMachine = CALLAZA_m_GetMachine().PadRight(20);
                string sType = "";

                switch (callaza_a_sType)
                {
                    case "S":
                        sType = "=";
                        break;
                    case "A":
                        sType = "?";
                        break;
                    case "E":
                        sType = "!";
                        break;
                    case "B":
                        sType = ".";
                        break;
                    default:
                        sType = " ";
                        break;
                }

                // Line layout: time, machine, user name padded to 8, company database padded to
                // 20, type mark, then source:message; e.g. 14:05:09 HOST1 user1 DB1 ? Form1:Saved.
                // Reading the user and database requires CALLAZA_p_SboCompany to be set.
                string sMessage = string.Format("{0} {1} {2} {3} {4} {5}:{6}",
                    System.DateTime.Now.ToString("HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo),
                    callaza_i_sMachine,
                    CALLAZA_p_SboCompany.UserName.PadRight(8),
                    CALLAZA_p_SboCompany.CompanyDB.PadRight(20),
                    sType,
                    callaza_a_sSource, callaza_a_sMessage);

                bool blnDone = false;
                int iRetry = 0;
                bool canRetry = true;
                // Up to 10 attempts are made. An IOException, such as another writer holding the
                // file, waits 500 ms before the next attempt, so a line is given up without notice
                // after about 5 seconds. Any other error stops the retries at once.
                while (canRetry & !blnDone && iRetry < 10)
                {
                    try
                    {
                        using (System.IO.StreamWriter sw = new System.IO.StreamWriter(callaza_i_sLogMsgFile, true))
                        {
                            sw.WriteLine(sMessage);
                            blnDone = true;
                        }
                    }
                    catch (System.IO.IOException)
                    {
                        // retry the write
                        System.Threading.Thread.Sleep(500);
                        iRetry++;
                    }
                    catch (Exception e)
                    {
                        canRetry = false;
                        string sbuffer = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_LogMsgWrite_01");
                        // The client's message box is called directly: CALLAZA_m_MessageBox logs
                        // through this method and would run into the same failure again.
                        callaza_i_sboApplication.MessageBox(sbuffer + "\r\n" + e.Message, 1, "OK", "", "");
                    }
                }
            }
        }
        #endregion

        #region CALLAZA_m_MessageBoxW()
        /// <summary>
        /// Display a message box.
        /// </summary>
        /// <param name="callaza_a_sSource"></param>
        /// <param name="callaza_a_sMessage"></param>
        /// <param name="callaza_a_iDefaultBtn"></param>
        /// <param name="callaza_a_sBtn1Caption"></param>
        /// <param name="callaza_a_sBtn2Caption"></param>
        /// <param name="callaza_a_sBtn3Caption"></param>
        /// <returns></returns>
        public int CALLAZA_m_MessageBox(string callaza_a_sSource, string callaza_a_sMessage, int callaza_a_iDefaultBtn, string callaza_a_sBtn1Caption, string callaza_a_sBtn2Caption, string callaza_a_sBtn3Caption)
        {
            // Shows the client's message box, then logs the text. Only when a second or third
            // caption is given is the entry typed A and the chosen caption appended; for example,
            // captions Yes and No with the second pressed log Message (No). A one-button box is
            // logged with a blank type mark.
            int iRetValue = callaza_i_sboApplication.MessageBox(callaza_a_sMessage, callaza_a_iDefaultBtn, callaza_a_sBtn1Caption, callaza_a_sBtn2Caption, callaza_a_sBtn3Caption);
            string sType = "";
            string sReply = "";
            if (callaza_a_sBtn2Caption != "" || callaza_a_sBtn3Caption != "")
            {
                sType = "A";
                switch (iRetValue)
                {
                    case 1:
                        sReply = " (" + callaza_a_sBtn1Caption + ")";
                        break;
                    case 2:
                        sReply = " (" + callaza_a_sBtn2Caption + ")";
                        break;
                    case 3:
                        sReply = " (" + callaza_a_sBtn3Caption + ")";
                        break;
                }
            }
            CALLAZA_m_LogMsgWrite(sType, callaza_a_sSource, callaza_a_sMessage + sReply);
            return iRetValue;

        }
        #endregion

        #region CALLAZA_m_CompanyGetLastErrorMessage
        /// <summary>
        /// Retrieve the company last error message.
        /// </summary>
        /// <returns>Error function</returns>
        public string CALLAZA_m_CompanyGetLastErrorMessage()
        {
            string sReturn = "";
            try
            {
                int iErrCode;
                string sErrMsg;
                // Produces text such as ErrorCode: -1; Description: text from the company's last
                // error.
                callaza_i_sboCompany.GetLastError(out iErrCode, out sErrMsg);
                sReturn = "ErrorCode: " + iErrCode.ToString() + "; Description: " + sErrMsg;
            }
            catch (Exception e)
            {
                throw new Exception(callaza_i_sBaseFormName + " :: CompanyGetLastErrorMessage :: " + e.Message);
            }
            return sReturn;
        }
        #endregion

        #region CALLAZA_m_GetMachine
        /// <summary>
        /// Get machine name.
        /// </summary>
        /// <returns>Machine name.</returns>
        public string CALLAZA_m_GetMachine()
        {
            string sReturn = "";
            try
            {
                // Combines the machine name with the CLIENTNAME variable when that is set and
                // differs, so HOST1 and PC7 give HOST1/PC7. Otherwise the result is just the
                // machine name, upper-cased.
                string sServer = System.Environment.MachineName.ToUpper();
                string sClient = CALLAZA_m_GetClientNameEV().ToUpper();
                if (sClient != sServer && sClient != "") sReturn = sServer + "/" + sClient; else sReturn = sServer;

            }
            catch (Exception e)
            {
                throw e;
            }
            return sReturn;
        }
        #endregion
        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        #region CALLAZA_m_CompanyChanged
        protected virtual void CALLAZA_m_CompanyChanged()
        {
        }
        #endregion

        #region CALLAZA_m_LanguageChanged
        /// <summary>
        /// Reacts to a client language change. The language spec is reloaded, the last folder of
        /// the forms and report paths is replaced by the new language, and the form files are
        /// copied again for that language. For example, Forms\EN becomes Forms\DE. A name with no
        /// backslash makes LastIndexOf return -1, so the whole name is replaced by the language.
        /// </summary>
        protected virtual void CALLAZA_m_LanguageChanged()
        {
            CALLAZA_Lang.CALLAZA_m_SetLanguageSpec();
            int iSeparator = callaza_i_sFormsDirectorySrc.LastIndexOf("\\");
            callaza_i_sFormsDirectorySrc = callaza_i_sFormsDirectorySrc.Substring(0, iSeparator + 1) + CALLAZA_Lang.CALLAZA_p_MessagesLng;
            callaza_i_sFormsDirectorySrcPath = callaza_i_sAddOnStartUpPath + callaza_i_sFormsDirectorySrc + "\\";
            CALLAZA_m_HandleUserForms(true);
            iSeparator = callaza_i_sRptDirectory.LastIndexOf("\\");
            callaza_i_sRptDirectory = callaza_i_sRptDirectory.Substring(0, iSeparator + 1) + CALLAZA_Lang.CALLAZA_p_MessagesLng;
            callaza_i_sRptDirectoryPath = callaza_i_sAddOnStartUpPath + callaza_i_sRptDirectory + "\\";
        }
        #endregion

        #region CALLAZA_m_ServerTerminition
        /// <summary>
        /// Empty hooks for subclasses. The application-event handler calls them for the matching
        /// client events.
        /// </summary>
        protected virtual void CALLAZA_m_ServerTerminition()
        {
        }
        #endregion

        #region CALLAZA_m_ShutDown
        protected virtual void CALLAZA_m_ShutDown()
        {
        }
        #endregion

        #region CALLAZA_f_UseDemoSetting
        /// <summary>
        /// Empty virtual hooks with no caller in this class.
        /// </summary>
        public virtual void CALLAZA_m_UseDemoSetting()
        {
        }
        public virtual void CALLAZA_m_UseDemoSettingT()
        {
        }
        public virtual void CALLAZA_m_UseDemoSettingF()
        {
        }
        #endregion

        // ++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++++
        #region COMPANY FUNCTIONS

        #region CALLAZA_m_CompanyConnect
        /// <summary>
        /// Connect company.
        /// </summary>
        /// <param name="callaza_a_sMode">If "B", the company of the running client is used, otherwise a new company object is connected.</param>
        /// <returns>-1 if error</returns>
        public int CALLAZA_m_CompanyConnect(string callaza_a_sMode)
        {
            int iRetValue;
            // The database name is read first so that any failure message can name it, e.g.
            // Database: DB1; ErrorCode: ...
            string sDB = this.callaza_i_sboApplication.Company.DatabaseName;
            try
            {
                // Mode B reuses the DI company of the running client. Any other mode, including A
                // and the empty string, creates a new company object.
                if (callaza_a_sMode == "B") callaza_i_sboCompany = (SAPbobsCOM.Company)this.callaza_i_sboApplication.Company.GetDICompany(); else callaza_i_sboCompany = new SAPbobsCOM.Company();
                // A company that is already connected returns 0 at once. Otherwise the client's
                // connection context is handed over through the context-cookie exchange, and each
                // non-zero return code becomes an exception carrying the last error text.
                if (!callaza_i_sboCompany.Connected)
                {
                    string sCC = callaza_i_sboCompany.GetContextCookie();
                    string sCCVM = callaza_i_sboApplication.Company.GetConnectionContext(sCC);
                    iRetValue = callaza_i_sboCompany.SetSboLoginContext(sCCVM);
                    if (iRetValue != 0)
                    {
                        throw new Exception(CALLAZA_m_CompanyGetLastErrorMessage());
                    }
                    iRetValue = callaza_i_sboCompany.Connect();
                    if (iRetValue != 0)
                    {
                        throw new Exception(CALLAZA_m_CompanyGetLastErrorMessage());
                    }
                }
                else
                    iRetValue = 0;
            }
            catch (Exception e)
            {
                throw new Exception("Database: " + sDB + "; " + e.Message);
            }
            return iRetValue;
        }
        #endregion

        #region CALLAZA_m_CompanyDisconnect
        /// <summary>
        /// Disconnect company.
        /// </summary>
        public void CALLAZA_m_CompanyDisconnect()
        {
            // Releases the company even when it was not connected and sets the field to null, so
            // later company calls need a new CALLAZA_m_CompanyConnect.
            if (callaza_i_sboCompany.Connected)	callaza_i_sboCompany.Disconnect();
            if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_i_sboCompany)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_i_sboCompany);
            callaza_i_sboCompany = null;
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
        #endregion

        #region CALLAZA_m_CompanyTestConnectivity
        /// <summary>
        /// Tests normal company connectivity.
        /// </summary>        
        protected bool CALLAZA_m_CompanyTestConnectivity()
        {
            bool callaza_retVal = false;
            // 180 attempts one second apart give the company about three minutes to become
            // reachable. Only the last failure is rethrown; earlier ones are waited out.
            int maxRetries = 180;
            try
            {
                for (int retryCount = 1; retryCount <= maxRetries; retryCount++)
                {
                    try
                    {
                        // CALLAZA_m_CompanyConnect throws instead of returning a non-zero code, so
                        // in practice each retry is triggered by an exception.
                        if (CALLAZA_m_CompanyConnect(callaza_i_sConnectMode) == 0)
                        {
                            callaza_retVal = true;
                            break;
                        }
                    }
                    catch (Exception e)
                    {
                        if (retryCount < maxRetries) System.Threading.Thread.Sleep(1000); else throw e;
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_retVal;
        }
        #endregion

        #region CALLAZA_m_TestCompany
        public bool CALLAZA_m_TestCompany(System.Data.DataSet callaza_a_dsCompanyDataSet)
        {
            bool callaza_retVal = true;
            SAPbobsCOM.UserTable callaza_a_sboUserTable = null;
            SAPbobsCOM.Field callaza_a_sboField = null;
            System.Collections.ArrayList callaza_a_clsUserFields = null;
            string callaza_a_sTableName = "";
            string callaza_a_sFieldName = "";
            // Compares the schema described in callaza_a_dsCompanyDataSet with the company's user
            // tables and fields. Each row of its table named Table describes one table, and that
            // row's child rows through the first child relation are its fields. A CLCreate column
            // with the language suffix holding NO excludes a table or field from the check. Any
            // expected field that is missing, or any error while checking a table, makes the
            // result false, but checking goes on.
            string sField = "CLCreate" + this.CALLAZA_p_LngSpecCL;
            bool blnField = true;
            string sErrMsg = string.Empty;
            try
            {
                // The company name is refreshed and shown on the status bar before the check
                // starts.
                callaza_i_sCompanyName = callaza_i_sboApplication.Company.Name;
                sErrMsg = CALLAZA_Lang.CALLAZA_m_GetErrMsgBaseBusiness(callaza_i_sBaseFormName, "CALLAZA_m_TestCompany_01");
                CALLAZA_p_SboApplication.SetStatusBarMessage("Add-on" + " " + "{" + callaza_i_sAddOnName + "}" + " " + sErrMsg + " " + "{" + callaza_i_sCompanyName + "}", SAPbouiCOM.BoMessageTime.bmt_Short, false);
                    foreach (System.Data.DataRow callaza_a_drTableRow in callaza_a_dsCompanyDataSet.Tables["Table"].Rows)
                    {
                        try
                        {
                            callaza_a_sTableName = callaza_a_drTableRow["Name"].ToString().ToUpper().Trim();
                            blnField = true;
                            // Rows without the language-specific CLCreate column are always
                            // checked.
                            if (callaza_a_drTableRow.Table.Columns.Contains(sField)) if (callaza_a_drTableRow[sField].ToString().ToUpper() == "NO") blnField = false;
                            if (blnField)
                            {
                                // The previous row's user table is released before the next lookup.
                                if (callaza_a_sboUserTable != null && System.Runtime.InteropServices.Marshal.IsComObject(callaza_a_sboUserTable)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_a_sboUserTable);
                                callaza_a_sboUserTable = null;
                                // The user table is looked up only when its upper-cased name
                                // contains the first prefix or, if set, the second one. The fields
                                // of other tables are still compared.
                                if (callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace) != -1 || (callaza_i_sPrefixNamespace2 != "" ? callaza_a_sTableName.IndexOf(callaza_i_sPrefixNamespace2) != -1 : false)) callaza_a_sboUserTable = callaza_i_sboCompany.UserTables.Item(callaza_a_sTableName);
                                //Find Child tables
                                System.Data.DataRelationCollection callaza_a_relChilds = callaza_a_drTableRow.Table.ChildRelations;
                                if (callaza_a_relChilds.Count > 0)
                                {
                                    // Only the first child relation is used, so field rows must
                                    // hang off the table rows through that relation.
                                    System.Data.DataRow[] callaza_a_drcFields = callaza_a_drTableRow.GetChildRows(callaza_a_relChilds[0]);
                                    // The company's user fields are fetched once per table,
                                    // limited by the namespace prefixes, and each expected field
                                    // is then looked up in that list.
                                    callaza_a_clsUserFields = CALLAZA_p_Bussiness.CALLAZA_m_GetUserFields(callaza_i_sboCompany, callaza_a_sTableName, callaza_i_sPrefixNamespace, callaza_i_sPrefixNamespace2);
                                    foreach (System.Data.DataRow drField in callaza_a_drcFields)
                                    {
                                        // Expected names get the U_ prefix before the lookup, so a
                                        // field AMOUNT is looked for as U_AMOUNT.
                                        callaza_a_sFieldName = "U_" + drField["Name"].ToString().Trim();
                                        blnField = true;
                                        if (drField.Table.Columns.Contains(sField)) if (drField[sField].ToString().ToUpper() == "NO") blnField = false;
                                        if (blnField)
                                        {
                                            if (!callaza_a_clsUserFields.Contains(callaza_a_sFieldName)) callaza_retVal = false;
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // A failure on one table only sets the result to false. The loop
                            // carries on, so every table is visited.
                            callaza_retVal = false;
                        }
                    }
                }
            
            catch (Exception e)
            {
                callaza_retVal = false;
                throw e;                
            }
            finally
            {
                if (callaza_a_sboField != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_a_sboField)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_a_sboField);
                    callaza_a_sboField = null;
                }
                if (callaza_a_sboUserTable != null)
                {
                    if (System.Runtime.InteropServices.Marshal.IsComObject(callaza_a_sboUserTable)) System.Runtime.InteropServices.Marshal.ReleaseComObject(callaza_a_sboUserTable);
                    callaza_a_sboUserTable = null;
                }
            }
            return callaza_retVal;
        }
        #endregion

        #region CALLAZA_m_TestStoredProcedures
        public bool CALLAZA_m_TestStoredProcedures(string callaza_a_sStoredProceduresVersion, string callaza_a_sAddOnVersionTable, bool callaza_a_bExist2007, bool callaza_a_bExist2004)
        {
            bool callaza_retVal = false;
            try
            {
                // With neither version flag set the result is false. The 2007 layout is used
                // whenever its flag is set. The U_CALLAZA_VSP version read must equal the expected
                // one, and CALLAZA_m_ExistAddonSP must report the procedures present.
                if (callaza_a_bExist2007 | callaza_a_bExist2004)
                {
                    string sVersionCur = "";
                    if (callaza_a_bExist2007) sVersionCur = CALLAZA_p_Bussiness.CALLAZA_m_GetVerAttribute("2007", callaza_a_sAddOnVersionTable, "U_CALLAZA_VSP");
                    else if (callaza_a_bExist2004) sVersionCur = CALLAZA_p_Bussiness.CALLAZA_m_GetVerAttribute("2004", callaza_a_sAddOnVersionTable, "U_CALLAZA_VSP");
                    if (sVersionCur == callaza_a_sStoredProceduresVersion && CALLAZA_p_Bussiness.CALLAZA_m_ExistAddonSP()) callaza_retVal = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_retVal;
        }
        #endregion

        #region CALLAZA_m_TestUserObjects
        public  bool CALLAZA_m_TestUserObjects(string callaza_a_sUserObjectsVersion, string callaza_a_sAddOnVersionTable, bool callaza_a_bExist2007, bool callaza_a_bExist2004)
        {
            bool callaza_retVal = false;
            try
            {
                if (callaza_a_bExist2007 | callaza_a_bExist2004)
                {
                    string sVersionCur = "";
                    // Only the 2007 layout stores a user-object version. With only the 2004 flag
                    // the current version is empty, so the test passes only if the expected
                    // version is also empty.
                    if (callaza_a_bExist2007) sVersionCur = CALLAZA_p_Bussiness.CALLAZA_m_GetVerAttribute("2007", callaza_a_sAddOnVersionTable, "U_CALLAZA_VOB");
                    else if (callaza_a_bExist2004) sVersionCur = "";
                    if (sVersionCur == callaza_a_sUserObjectsVersion ) callaza_retVal = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_retVal;
        }
        #endregion

        #region CALLAZA_m_TestCodeList
        public bool CALLAZA_m_TestCodeList(string callaza_a_sCompanyCLVersionRef, string callaza_a_sAddOnVersionTable, bool callaza_a_bExist2007, bool callaza_a_bExist2004)
        {
            bool callaza_retVal = false;
            try
            {
                if (callaza_a_bExist2007 | callaza_a_bExist2004)
                {
                    // The current code-list version is stored in the field behind
                    // CALLAZA_p_CompanyCLVersionCur, so it stays readable after the test. It is
                    // left unchanged when neither flag is set.
                    if (callaza_a_bExist2007) callaza_i_sCompanyCLVersionCur = CALLAZA_p_Bussiness.CALLAZA_m_GetVerAttribute("2007", callaza_a_sAddOnVersionTable, "U_CALLAZA_VRCL");
                    else if (callaza_a_bExist2004) callaza_i_sCompanyCLVersionCur = "";
                    if (callaza_i_sCompanyCLVersionCur == callaza_a_sCompanyCLVersionRef) callaza_retVal = true;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_retVal;
        }
        #endregion
        #endregion

        #region LOADERS
        /// <summary>
        /// Creates the specific form class of the add-on, to be overridden
        /// </summary>
        /// <param name="callaza_a_sFormName">Specific Class/Form name</param>
        /// <param name="callaza_a_ParentObject">The eventual class who call the form</param>
        /// <returns>The form or null</returns>
        protected virtual CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_LoaderCallazaForms(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            // The base version creates no form. Every name except CALLAZA_LOAD therefore fails in
            // CALLAZA_m_CreateForm unless a subclass overrides this method; for CALLAZA_SAPFORM a
            // null result raises no error.
            return null;
        }

        /// <summary>
        /// Assigns the form events into the srf content, to be overridden
        /// </summary>
        /// <param name="callaza_a_sFormSRF">The srf content</param>
        /// <returns>The srf content</returns>
        protected virtual string CALLAZA_m_AssignSboFormEvent(string callaza_a_sFormSRF)
        {
            return callaza_a_sFormSRF;
        }

        /// <summary>
        /// Creates the specific menu class of the add-on, to be overridden
        /// </summary>
        /// <param name="callaza_a_sMenuName">Menu name</param>
        /// <returns>The menu or null</returns>
        protected virtual CALLAZA.Base.Menu.CALLAZA_Menu CALLAZA_m_LoaderCallazaMenu(string callaza_a_sMenuName)
        {
            // The base version loads no menu. An override must return a menu whose UID is
            // CALLAZA_SAPMENU for add-on menu events to reach it.
            return null;
        }
        #endregion

        /// <summary>
        /// Object filling a CALLAZA form
        /// </summary>
        /// <param name="callaza_a_sFormName">Specific Class/Form name</param>
        /// <param name="callaza_a_ParentObject">The eventual class who call the callaza_p_Form</param>
        /// <returns>The CALLAZA_p_Form a CALLAZA form</returns>
        #region CALLAZA_m_GetCallazaForm
        
        private CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_GetCallazaForm(string callaza_a_sFormName, object callaza_a_ParentObject)
        {
            try
            {
                // The field is cleared first, so a failed lookup cannot leave the previous form in
                // it.
                callaza_i_clsForm = null;
                // The loading form is built here. Every other name depends on the override of
                // CALLAZA_m_LoaderCallazaForms.
                if (callaza_a_sFormName == "CALLAZA_LOAD")
                {
                    callaza_i_clsForm = new CALLAZA_LOAD(this, callaza_a_sFormName, callaza_a_ParentObject);
                }
                else callaza_i_clsForm = CALLAZA_m_LoaderCallazaForms(callaza_a_sFormName, callaza_a_ParentObject);
                if (callaza_i_clsForm != null)
                {
                    // Every wrapper except the one whose UID is CALLAZA_SAPFORM is bound to its
                    // client form here.
                    if (callaza_i_clsForm.CALLAZA_p_FormUID != "CALLAZA_SAPFORM") callaza_i_clsForm.CALLAZA_m_AssignSboForm();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (callaza_i_clsForm != null)
                {
                    // CALLAZA_m_LoadingEnd runs in finally, so a wrapper gets it even when binding
                    // threw, before the error passes on to the caller.
                    callaza_i_clsForm.CALLAZA_m_LoadingEnd();
                }
            }
            return callaza_i_clsForm;
        }
        #endregion
        #region CALLAZA_m_GetFormSelected
        /// <summary>
        /// Returns the callaza_a_clsForm which is current selected.
        /// </summary>
        /// <returns>The CALLAZA_p_Form is founded, otherwise Null</returns>
        private CALLAZA.Base.Form.CALLAZA_Form CALLAZA_m_GetFormSelected()
        {
            CALLAZA.Base.Form.CALLAZA_Form callaza_retVal = null;
            SAPbouiCOM.Forms callaza_a_sboForms = null;
            try
            {
                callaza_a_sboForms = callaza_i_sboApplication.Forms;
                // Works from the client's active form. A registered add-on form wins and becomes
                // the current add-on form. Otherwise a UID containing F_ maps to the SAP-form
                // wrapper, which may be null, and anything else gives null.
                string sActiveFormUID = callaza_a_sboForms.ActiveForm.UniqueID;

                if (callaza_i_htFormsCollection.ContainsKey(sActiveFormUID))
                {
                    callaza_i_clsCurrentFormCALLAZA = (CALLAZA.Base.Form.CALLAZA_Form)callaza_i_htFormsCollection[sActiveFormUID];
                    callaza_retVal = callaza_i_clsCurrentFormCALLAZA;
                }
                else if (sActiveFormUID.IndexOf("F_", 0) != -1) callaza_retVal = callaza_i_clsCurrentFormSAP;
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_retVal;
        }
        #endregion

        #region CALLAZA_m_GetSboFormSelected
        /// <summary>
        /// Returns the callaza_i_sboApplication selected callaza_a_clsForm
        /// </summary>
        /// <returns>The SAP selected form otherwise Null</returns>
        private SAPbouiCOM.Form CALLAZA_m_GetSboFormSelected()
        {
            SAPbouiCOM.Form retVal = null;
            SAPbouiCOM.Forms oForms = null;
            try
            {
                oForms = callaza_i_sboApplication.Forms;

                // Returns the first client form whose Selected flag is set, or null when none is
                // selected.
                foreach (SAPbouiCOM.Form callaza_a_sboForm in oForms)
                    if (callaza_a_sboForm.Selected == true)
                    {
                        retVal = callaza_a_sboForm;
                        break;
                    } 
            }
            catch (Exception e)
            {
                throw e;
            }

            return retVal;
        }
        #endregion

        #region CALLAZA_m_GetTempVariable
        
        public string CALLAZA_m_GetTempVariable()
        {
            string callaza_retVal = "";
            try
            {
                // An unset USERPROFILE gives an empty string, which makes forms and reports be
                // used from the install folders without per-user copies.
                callaza_retVal = System.Environment.GetEnvironmentVariable("USERPROFILE");
                if (callaza_retVal == null) callaza_retVal = "";
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_retVal;
        }
        #endregion

        #region CALLAZA_m_HandleUserForms
        
        public void CALLAZA_m_HandleUserForms(bool callaza_a_bInit)
        {
            try
            {
                if (callaza_a_bInit)
                {
                    if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp)) 
                        callaza_i_sFormsDirectoryPath = callaza_i_sUserProfileTemp + "\\" + callaza_i_sPrefixNamespace.Replace("_", "") + "\\" + callaza_i_sAddOnName + "\\" + callaza_i_sAddOnVersion.Replace(".", "_") + "\\" + callaza_i_sFormsDirectorySrc + "\\";
                    else callaza_i_sFormsDirectoryPath = callaza_i_sFormsDirectorySrcPath;
                }
                if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp))
                {
                    // Outside RELEASE mode, a first call deletes the whole copy folder, so changed
                    // source forms replace the old copies.
                    if (callaza_a_bInit && callaza_i_sApplicationMode != "RELEASE" && System.IO.Directory.Exists(callaza_i_sFormsDirectoryPath)) 
                        System.IO.Directory.Delete(callaza_i_sFormsDirectoryPath, true);
                    if (!System.IO.Directory.Exists(callaza_i_sFormsDirectoryPath)) System.IO.Directory.CreateDirectory(callaza_i_sFormsDirectoryPath);
                    string callaza_a_sFileDest;
                    // Copies every source file that is not yet in the target folder and keeps any
                    // copy already there. In RELEASE mode a copy is therefore refreshed only when
                    // its version folder is new.
                    string[] callaza_a_sFilesToCopy = System.IO.Directory.GetFiles(callaza_i_sFormsDirectorySrcPath);
                    foreach (string callaza_a_sFileToCopy in callaza_a_sFilesToCopy)
                    {
                        // The destination name is the full source path with the source folder
                        // removed, which leaves the file name; ...\Forms\EN\Order.srf gives
                        // Order.srf.
                        callaza_a_sFileDest = callaza_i_sFormsDirectoryPath + callaza_a_sFileToCopy.Replace(callaza_i_sFormsDirectorySrcPath, "");
                        if (!System.IO.File.Exists(callaza_a_sFileDest)) System.IO.File.Copy(callaza_a_sFileToCopy, callaza_a_sFileDest);
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region CALLAZA_m_DeleteUserForms
        
        public void CALLAZA_m_DeleteUserForms()
        {
            try
            {
                if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp))
                {
                    string callaza_a_sClassDirectory = callaza_i_sUserProfileTemp + "\\" + callaza_i_sPrefixNamespace.Replace("_", "") + "\\" + callaza_i_sAddOnName;
                    System.Collections.ArrayList callaza_a_clsToRemove = new System.Collections.ArrayList();
                    // Lists the folders under profile\prefix\add-on name. This throws when that
                    // folder does not exist, and every error in this method is dropped.
                    string[] callaza_a_sToRemove = System.IO.Directory.GetDirectories(callaza_a_sClassDirectory);
                    // Under the add-on folder, only the reports folder and the folder of the
                    // current version are kept. Form copies of every other version are deleted.
                    // Folders are compared by name, as GetDirectories joins with the platform's separator.
                    foreach (string callaza_a_sRemove in callaza_a_sToRemove) if (System.IO.Path.GetFileName(callaza_a_sRemove) != callaza_i_sReportsDirectorySrc && System.IO.Path.GetFileName(callaza_a_sRemove) != callaza_i_sAddOnVersion.Replace(".", "_")) callaza_a_clsToRemove.Add(callaza_a_sRemove);
                    if (callaza_a_clsToRemove.Count > 0)
                    {
                        foreach (string callaza_a_sRemove2 in callaza_a_clsToRemove) System.IO.Directory.Delete(callaza_a_sRemove2, true);
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region CALLAZA_m_HandleUserReports
        
        public void CALLAZA_m_HandleUserReports()
        {
            string rptUserDir = "";
            try
            {
                // The output folder comes from CALLAZA_m_GetNastavenia for U_CALLAZA_OUT. Any
                // error while reading it counts as no value.
                rptUserDir = CALLAZA_p_Bussiness.CALLAZA_m_GetNastavenia("U_CALLAZA_OUT");
            }
            catch {
            }
            try
            {
                // A configured folder gets a trailing backslash if it lacks one, so D:\Out becomes
                // D:\Out\. That folder is not created here.
                if (!string.IsNullOrEmpty(rptUserDir))
                    callaza_i_sReportsDirectoryPath = rptUserDir + (rptUserDir.Substring(rptUserDir.Length - 1, 1) == "\\" ? "" : "\\"); 
                else {
                    if (!string.IsNullOrEmpty(callaza_i_sUserProfileTemp)) {
                        // Otherwise reports go to a per-user folder shared by all versions, which
                        // CALLAZA_m_DeleteUserForms keeps, and the folder is created if missing.
                        // Without a profile the source folder is used.
                        callaza_i_sReportsDirectoryPath = callaza_i_sUserProfileTemp + "\\" + callaza_i_sPrefixNamespace.Replace("_", "") + "\\" +
                        callaza_i_sAddOnName + "\\" + callaza_i_sReportsDirectorySrc + "\\";
                        if (!System.IO.Directory.Exists(callaza_i_sReportsDirectoryPath)) System.IO.Directory.CreateDirectory(callaza_i_sReportsDirectoryPath);
                    } else callaza_i_sReportsDirectoryPath = callaza_i_sReportsDirectorySrcPath;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
        #endregion

        #region CALLAZA_m_GetClientNameEV
        /// <summary>
        /// Get client name.
        /// </summary>
        /// <returns>Client name.</returns>
        public string CALLAZA_m_GetClientNameEV()
        {
            string callaza_a_sClientName = "";
            try
            {
                // Returns an empty string when CLIENTNAME is not set.
                callaza_a_sClientName = System.Environment.GetEnvironmentVariable("CLIENTNAME");
                if (callaza_a_sClientName == null) callaza_a_sClientName = "";
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_a_sClientName;
        }
        #endregion

        #region CALLAZA_m_SetNextFormPositionInFile
        private int CALLAZA_p_DeskWidth
        {
            // The desktop size is read from the client each time, so it follows changes to the
            // client window.
            get { return CALLAZA_p_SboApplication.Desktop.Width; }
        }
        private int CALLAZA_p_DeskHeight
        {
            get { return CALLAZA_p_SboApplication.Desktop.Height; }
        }
        private int CALLAZA_p_StartX
        {
            // The search starts 8 pixels right of the right edge of form 169 and 16 pixels below
            // its top. That form must be open, or GetForm throws and placement gives up.
            get { return CALLAZA_p_SboApplication.Forms.GetForm("169", 0).Left + CALLAZA_p_SboApplication.Forms.GetForm("169", 0).Width + 8; }
        }
        private int CALLAZA_p_StartY
        {
            get { return CALLAZA_p_SboApplication.Forms.GetForm("169", 0).Top + 16; }
        }

        /// <summary>
        /// Returns the client position of the form at a given enumeration index of the collection,
        /// or (0,0) when the index is out of range. The enumerator starts over on every call, so
        /// checking all forms walks the table once per form.
        /// </summary>
        private System.Drawing.Point CALLAZA_m_FormPosition(int callaza_a_iIndex)
        {
            System.Drawing.Point callaza_a_clsPos = new System.Drawing.Point(0, 0);
            try
            {
                if (callaza_a_iIndex >= 0 && callaza_a_iIndex < CALLAZA_p_FormsCollection.Count)
                {
                    System.Collections.IDictionaryEnumerator htEnum = CALLAZA_p_FormsCollection.GetEnumerator();
                    for (int i = 0; i <= callaza_a_iIndex; i++) htEnum.MoveNext();
                    CALLAZA.Base.Form.CALLAZA_Form callaza_a_clsForm = (CALLAZA.Base.Form.CALLAZA_Form) htEnum.Value;
                    callaza_a_clsPos.X = callaza_a_clsForm.CALLAZA_p_SboForm.Left;
                    callaza_a_clsPos.Y = callaza_a_clsForm.CALLAZA_p_SboForm.Top;
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return callaza_a_clsPos;
        }
        /// <summary>
        /// A position is taken when some open form lies within the grid step on both axes. With a
        /// step of 32, (300,50) clashes with (320,70) but not with (340,50).
        /// </summary>
        private bool CALLAZA_m_FormPositionFree(System.Drawing.Point callaza_a_clsPos)
        {
            for (int i = 0; i < CALLAZA_p_FormsCollection.Count; i++)
            {
                System.Drawing.Point callaza_a_clsPos1 = CALLAZA_m_FormPosition(i);
                if (Math.Abs(callaza_a_clsPos1.X - callaza_a_clsPos.X) < callaza_i_iOffsetPosX && Math.Abs(callaza_a_clsPos1.Y - callaza_a_clsPos.Y) < callaza_i_iOffsetPosY) return false;
            }
            return true;
        }
        /// <summary>
        /// A position is valid when the form plus one grid step fits the desktop on both axes;
        /// desktop 1200, width 500 and X 680 fail, since 680+500+32 = 1212. callaza_a_bSize carries
        /// the same answer back to the caller's search.
        /// </summary>
        private bool CALLAZA_m_FormPositionValid(ref bool callaza_a_bSize, System.Drawing.Point callaza_a_clsPos, int callaza_a_iWidth, int callaza_a_iHeight)
        {
            if (callaza_a_clsPos.X + callaza_a_iWidth + callaza_i_iOffsetPosX > CALLAZA_p_DeskWidth) {
                callaza_a_bSize = false;
                return false;
            }
            if (callaza_a_clsPos.Y + callaza_a_iHeight + callaza_i_iOffsetPosY > CALLAZA_p_DeskHeight) {
                callaza_a_bSize = false;
                return false;
            }
            callaza_a_bSize = true;
            return true;
        }

        /// <summary>
        /// Chooses where a form will open and writes the position into its srf file before loading.
        /// CALLAZA_SAPFORM is skipped. Any error, such as a missing file or form 169 not being
        /// open, is dropped, and the form then opens at whatever position its file already holds.
        /// </summary>
        private void CALLAZA_m_SetNextFormPositionInFile(string callaza_a_sFormName, object callaza_a_clsParent)
        {
            try
            {
                switch (callaza_a_sFormName.ToUpper()) {
                    case "CALLAZA_SAPFORM":
                        return;
                    case "CALLAZA_LOAD":
                        // The loading form needs only its srf file, and every other form needs
                        // both the srf and the _ds.xml file. A missing file triggers a copy pass
                        // from the source folder.
                        if (!System.IO.File.Exists(CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + this.callaza_i_sFormSrfExtension)) CALLAZA_m_HandleUserForms(false);
                        break;
                    default:
                        if (!System.IO.File.Exists(CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + this.callaza_i_sFormSrfExtension) || !System.IO.File.Exists(CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + this.callaza_i_sFormDataSourceExtension)) CALLAZA_m_HandleUserForms(false);
                        break;
                }
                string sFormFile = CALLAZA_p_FormsDirectoryPath + callaza_a_sFormName + this.callaza_i_sFormSrfExtension;
                // The position is written into the srf file before the form is loaded from it.
                // That is why placement has to run before CALLAZA_m_GetCallazaForm.
                CALLAZA_FormFileSrf callaza_a_clsFormFile = new CALLAZA_FormFileSrf(sFormFile);
                switch (callaza_a_sFormName.ToUpper()) {
                    case "CALLAZA_LOAD":
                        //to center the loading form in the desktop
                        callaza_a_clsFormFile.Left = CALLAZA_p_SboApplication.Desktop.Width - callaza_a_clsFormFile.Width >> 1;
                        callaza_a_clsFormFile.Top = CALLAZA_p_SboApplication.Desktop.Height - callaza_a_clsFormFile.Height >> 1;
                        callaza_a_clsFormFile.Save();
                        break;
                    case "CALLAZA_FDHLP":
                        //to set the help form in the top right corner
                        callaza_a_clsFormFile.Left = CALLAZA_p_DeskWidth - callaza_a_clsFormFile.Width;
                        callaza_a_clsFormFile.Top = 0;
                        callaza_a_clsFormFile.Save();
                        break;
                    default:
                        // A parent is used only when it has a client form. The child opens half a
                        // grid step, 16 pixels, right of and below the parent. Any overshoot
                        // beyond the desktop edge minus a 64-pixel margin is subtracted: desktop
                        // 1200, parent left 700, width 500 give left 716 and overshoot
                        // 716+500+64-1200 = 80, so the new left is 636.
                        if ((callaza_a_clsParent != null) && ((CALLAZA.Base.Form.CALLAZA_Form) callaza_a_clsParent).CALLAZA_p_SboForm != null) {
                                // shifted from the parent form, kept inside the desktop
                                callaza_a_clsFormFile.Left = ((CALLAZA.Base.Form.CALLAZA_Form)callaza_a_clsParent).CALLAZA_p_SboForm.Left + callaza_i_iOffsetPosX/2;
                                callaza_a_clsFormFile.Top = ((CALLAZA.Base.Form.CALLAZA_Form)callaza_a_clsParent).CALLAZA_p_SboForm.Top + callaza_i_iOffsetPosY/2;
                                int d = callaza_a_clsFormFile.Left + callaza_a_clsFormFile.Width + 64 - CALLAZA_p_DeskWidth;
                                if (d > 0) {
                                    callaza_a_clsFormFile.Left -= d;
                                }
                                d = callaza_a_clsFormFile.Top + callaza_a_clsFormFile.Height + 64 - CALLAZA_p_DeskHeight;
                                if (d > 0) {
                                    callaza_a_clsFormFile.Top -= d;
                                }
                                // The form is saved as not visible, so showing it is left to the
                                // code that loads it.
                                callaza_a_clsFormFile.Visible = false;
                                callaza_a_clsFormFile.Save();
                                break;
                        } else {
                            //no clevere position
                            System.Drawing.Point callaza_a_clsPos = new System.Drawing.Point(CALLAZA_p_StartX, CALLAZA_p_StartY);
                            // Without a parent, slots are tried from the start point. While a slot
                            // does not fit the desktop, the search moves to a new row one step
                            // lower at the start X. While a slot fits but is taken, it moves one
                            // step diagonally, so a taken start (300,50) leads next to (332,82).
                            int iCt = 0;
                            int iMax = 128;
                            bool bHoriz = false;
                            int iLine = 0;
                            while ((!CALLAZA_m_FormPositionValid(ref bHoriz, callaza_a_clsPos, callaza_a_clsFormFile.Width, callaza_a_clsFormFile.Height)) || (!CALLAZA_m_FormPositionFree(callaza_a_clsPos))) {
                                iCt++;
                                // After 128 tries the search stops and the form opens at the start
                                // point, even if that spot is already covered.
                                if (iCt >= iMax) {
                                    callaza_a_clsPos.X = CALLAZA_p_StartX;
                                    callaza_a_clsPos.Y = CALLAZA_p_StartY;
                                    break;
                                }
                                if (!bHoriz) {
                                    iLine++;
                                    callaza_a_clsPos.X = CALLAZA_p_StartX;
                                    callaza_a_clsPos.Y = CALLAZA_p_StartY + callaza_i_iOffsetPosY * iLine;
                                } else {
                                    callaza_a_clsPos.X += callaza_i_iOffsetPosX;
                                    callaza_a_clsPos.Y += callaza_i_iOffsetPosY;
                                }
                            }
                            callaza_a_clsFormFile.Left = callaza_a_clsPos.X;
                            callaza_a_clsFormFile.Top = callaza_a_clsPos.Y;
                            callaza_a_clsFormFile.Visible = false;
                            callaza_a_clsFormFile.Save();
                        }
                        break;
                }

            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region CALLAZA_m_GetSapApplication
        /// <summary>
        /// Gets SAP Business callaza_i_sboApplication object.
        /// </summary>
        /// <param name="callaza_a_sboApplication">out callaza_i_sboApplication object</param>
        private void CALLAZA_m_GetSapApplication(out SAPbouiCOM.Application callaza_a_sboApplication)
        {
            // Connects to the running client with the connection string passed as command-line
            // argument 1, the one after the program path, and takes its application object. The
            // helper API object is released whatever happens, and a missing argument throws like
            // any other failure.
            SAPbouiCOM.SboGuiApi sboGuiApi = new SAPbouiCOM.SboGuiApiClass();
            try { 
                sboGuiApi.Connect(Environment.GetCommandLineArgs()[1]);
                callaza_a_sboApplication = sboGuiApi.GetApplication(-1);
            } catch (Exception e) {
                callaza_a_sboApplication = null;
                throw e;
            } finally {
                if (System.Runtime.InteropServices.Marshal.IsComObject(sboGuiApi)) System.Runtime.InteropServices.Marshal.ReleaseComObject(sboGuiApi);
                sboGuiApi = null;
            }
        }
        #endregion

        #region EVENTS
        #region CALLAZA_m_Application_AppEvent
        /// <summary>
        /// SAP Business Application Event Handler.
        /// </summary>
        /// <param name="pVal">EventArguments callaza_i_sboApplication event.</param>
        private void CALLAZA_m_Application_AppEvent(SAPbouiCOM.BoAppEventTypes pVal)
        {
            try
            {
                // Company change, server termination and shutdown go to empty virtual hooks; only
                // a language change does something in this class. Errors are shown with their
                // stack trace and rethrown to the client.
                switch (pVal)
                {
                    case SAPbouiCOM.BoAppEventTypes.aet_CompanyChanged:
                        CALLAZA_m_CompanyChanged();
                        break;
                    case SAPbouiCOM.BoAppEventTypes.aet_LanguageChanged:
                        CALLAZA_m_LanguageChanged();
                        break;
                    case SAPbouiCOM.BoAppEventTypes.aet_ServerTerminition:
                        CALLAZA_m_ServerTerminition();
                        break;
                    case SAPbouiCOM.BoAppEventTypes.aet_ShutDown:
                        CALLAZA_m_ShutDown();
                        break;
                }
            }
            catch (Exception e)
            {
                System.Windows.Forms.MessageBox.Show(e.Message + " :: TRACE_CALLAZA :: " + e.StackTrace);
                throw e;
            }
        }
        #endregion

        #region CALLAZA_m_Application_MenuEvent
        private void CALLAZA_m_Application_MenuEvent(ref SAPbouiCOM.MenuEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // In DEBUGDF mode every menu event is shown and written as one tab-separated row.
                // Columns that do not apply to menu events are padded blank so the rows line up
                // with item-event rows. CALLAZA_p_LogDEBUGDF must be set in this mode.
                if (CALLAZA_p_ApplicationMode.ToUpper() == "DEBUGDF")
                {
                    // The UID is also shown on the status bar through the shared message, which
                    // that call clears again.
                    CALLAZA_p_Message = "MenuUID" + " " + "{" + pVal.MenuUID + "}";
                    CALLAZA_m_SetStatusBarMessage(SAPbouiCOM.BoMessageTime.bmt_Short, SAPbouiCOM.BoStatusBarMessageType.smt_Success);

                    // Il vient de cliquer sur menu dans DDF
                    if (pVal.MenuUID == "523") CALLAZA_p_LogDEBUGDF.WriteLine(
                        System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t" +    //DateTime
                        "Start Action".PadRight(16) + "\t" +            //Action
                        "".PadRight(20, '.')                            //Begin
                    );

                    // Trace rows are a timestamp followed by fixed-width tab-separated columns:
                    // Menu Event, <et_MENU_CLICK>, BeforeAction, blank item-event columns, and the
                    // menu UID last. Flush writes each row at once, so the file is current while
                    // the client runs.
                    string sLine = System.DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo) + "\t";

                    // === "Menu Event"
                    sLine = sLine + "Menu Event".PadRight(16) + "\t";

                    // === "<et_MENU_CLICK>"
                    sLine = sLine + "<et_MENU_CLICK>".PadRight(20) + "\t";

                    // === BeforeAction
                    sLine = sLine + pVal.BeforeAction.ToString().PadRight(5) + "\t";

                    // === "ActionSuccess"
                    sLine = sLine + "".PadRight(5) + "\t";

                    // === "FormTypeEx"
                    sLine = sLine + "".PadRight(20) + "\t";

                    // === "FormActiveItem"
                    sLine = sLine + "".PadRight(2) + "\t";

                    // === "FormMode"
                    sLine = sLine + "".PadRight(10) + "\t";

                    //"LastEntryInt1"
                    sLine = sLine + "".PadRight(10) + "\t";

                    //"CharPressed"
                    sLine = sLine + "".PadRight(3) + "\t";

                    sLine = sLine + pVal.MenuUID;

                    // === Write to the debug log
                    CALLAZA_p_LogDEBUGDF.WriteLine(sLine);
                    CALLAZA_p_LogDEBUGDF.Flush();
                }

                // Toolbar UIDs go to the selected wrapper's toolbar handler, window-menu UIDs go
                // to its system-menu handler together with the selected client form, and every
                // other UID goes to the menu stored as CALLAZA_SAPMENU. With no matching wrapper,
                // BubbleEvent is true and the client handles the event alone.
                switch (pVal.MenuUID)
                {
                    //**************/
                    // ToolBar menu 
                    //**************/
                    case "1281":
                    case "1282":
                    case "1288":
                    case "1289":
                    case "1290":
                    case "1291":
                        // A form that is neither stored in the collection nor has F_ in its UID
                        // gives null here, and the event bubbles unchanged.
                        callaza_i_clsCurrentForm = CALLAZA_m_GetFormSelected();
                        if (callaza_i_clsCurrentForm != null)
                            callaza_i_clsCurrentForm.CALLAZA_m_HandleToolBarEvent(ref pVal, out BubbleEvent);
                        else
                            BubbleEvent = true;
                        break;

                    //********************/
                    // Main Window menu 
                    //********************/
                    case "1287":
                    case "1292":
                    case "1293":
                    case "1294":
                    case "CALLAZA_1287":
                    case "CALLAZA_1292":
                    case "CALLAZA_1293":
                    case "CALLAZA_1294":
                    case "1283":
                    case "1284":
                    case "1285":
                    case "1286":
                    case "1295":
                    case "1296":
                    case "1299":
                        callaza_i_clsCurrentForm = CALLAZA_m_GetFormSelected();
                        SAPbouiCOM.Form sboForm = CALLAZA_m_GetSboFormSelected();

                        // Both the wrapper and a selected client form are required. The client
                        // form is passed to the handler by reference.
                        if (callaza_i_clsCurrentForm != null && sboForm != null)
                            callaza_i_clsCurrentForm.CALLAZA_m_HandleSysMenuEvent(ref sboForm, ref pVal, out BubbleEvent);
                        else
                            BubbleEvent = true;
                        break;

                    // *********************/
                    // CALLAZA_SAPMENU callaza_i_sboApplication Menu AddOn
                    // *********************/
                    default:
                        // Add-on menu events are handled only by the menu stored under the key
                        // CALLAZA_SAPMENU. Without it, every such event bubbles untouched.
                        if (callaza_i_htMenuCollection.ContainsKey("CALLAZA_SAPMENU"))
                        {
                            callaza_i_clsCurrentMenu = (CALLAZA.Base.Menu.CALLAZA_Menu)callaza_i_htMenuCollection["CALLAZA_SAPMENU"];
                            callaza_i_clsCurrentMenu.CALLAZA_m_HandleMenuEvent(ref pVal, out BubbleEvent);
                        }
                        else
                            BubbleEvent = true;
                        break;
                }
            }
            catch (Exception e)
            {
                // An error cancels the event, is shown, and is rethrown to the client. The item,
                // form-data and right-click handlers show their errors without rethrowing.
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(e.Message + " :: TRACE_CALLAZA :: " + e.StackTrace);
                throw e;
            }
        }
        #endregion

        #region CALLAZA_m_Application_ItemEvent
        /// <summary>
        /// SAP Business callaza_i_sboApplication Item Event Handler.
        /// </summary>
        /// <param name="sFormUID">Business callaza_a_sboForm identifier in which the event was rised.</param>
        /// <param name="pVal">EventArguments callaza_i_sboApplication event.</param>
        /// <param name="BubbleEvent">true=if successfull,false=othwewise</param>
        private void CALLAZA_m_Application_ItemEvent(string sFormUID, ref SAPbouiCOM.ItemEvent pVal, out bool BubbleEvent)
        {
            try
            {
                // Stored add-on forms are handled first and become the current form. A modal
                // wrapper can swallow the event by returning true from CALLAZA_m_ModalEvent, and
                // the client then gets BubbleEvent false.
                if (callaza_i_htFormsCollection.ContainsKey(pVal.FormUID))
                {
                    callaza_i_clsCurrentFormCALLAZA = (CALLAZA.Base.Form.CALLAZA_Form)callaza_i_htFormsCollection[pVal.FormUID];                    
                    callaza_i_clsCurrentForm = callaza_i_clsCurrentFormCALLAZA;
                    if (callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_ModalEvent(ref pVal))
                    {
                        BubbleEvent = false;
                        return;
                    }
                    // After the close has happened, the wrapper releases its modal state and is
                    // removed from the collection under sFormUID. It still receives this last
                    // close event below.
                    if (pVal.EventType == SAPbouiCOM.BoEventTypes.et_FORM_CLOSE)
                    {
                        if (pVal.Before_Action == false)
                        {
                            if (sFormUID.ToUpper() != "CALLAZA_SAPFORM")
                            {
                                callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_ModalClose();
                                CALLAZA_p_FormsCollection.Remove(sFormUID);
                            }
                        }
                    }
                    // Every event of a stored form, including the final close, reaches the
                    // wrapper's CALLAZA_m_HandleFormEvent, which sets BubbleEvent.
                    callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_HandleFormEvent(ref pVal, out BubbleEvent);
                }
                else if (callaza_i_clsCurrentFormSAP != null && pVal.FormUID.ToUpper().IndexOf("F_") != -1)
                {
                    // Other forms whose UID contains F_ go to the SAP-form wrapper if one exists,
                    // and everything else bubbles untouched. That wrapper becomes the current form
                    // only after it has handled the event.
                    callaza_i_clsCurrentFormSAP.CALLAZA_m_HandleFormEvent(ref pVal, out BubbleEvent);
                    callaza_i_clsCurrentForm = callaza_i_clsCurrentFormSAP;
                }
                else BubbleEvent = true;
            }
            catch (Exception e)
            {
                // Errors cancel the event and are shown with their stack trace, but are not
                // rethrown.
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(e.Message + " :: TRACE_CALLAZA :: " + e.StackTrace);
            }
        }
        #endregion

        #region CALLAZA_m_Application_FormDataEvent
        /// <summary>
        /// SAP Business callaza_i_sboApplication Form Data Event Handler.
        /// </summary>
        /// <param name="BusinessObjectInfo">Event arguments callaza_i_sboApplication Form Data Event.</param>
        /// <remarks>
        /// This event will be triggered when a business objec is added, 
        /// updated , or removed in <b>DI Server</b>
        /// </remarks>
        private void CALLAZA_m_Application_FormDataEvent(ref SAPbouiCOM.BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent)
        {
            try
            {
                // Same routing as for item events, but without the modal and close handling.
                if (callaza_i_htFormsCollection.ContainsKey(BusinessObjectInfo.FormUID))
                {
                    callaza_i_clsCurrentFormCALLAZA = (CALLAZA.Base.Form.CALLAZA_Form)callaza_i_htFormsCollection[BusinessObjectInfo.FormUID];                    
                    callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_HandleFormDataEvent(ref BusinessObjectInfo, out BubbleEvent);
                }
                else if (callaza_i_clsCurrentFormSAP != null && BusinessObjectInfo.FormUID.ToUpper().IndexOf("F_") != -1)
                    callaza_i_clsCurrentFormSAP.CALLAZA_m_HandleFormDataEvent(ref BusinessObjectInfo, out BubbleEvent);
                else
                    BubbleEvent = true;
            }
            catch (Exception e)
            {
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(e.Message + " :: TRACE_CALLAZA :: " + e.StackTrace);
            }
        }
        #endregion

        #region CALLAZA_m_Application_RightClickEvent
        /// <summary>
        /// SAP Business callaza_i_sboApplication Right Click Event Handler.
        /// </summary>
        /// <param name="ContextMenuInfo">Event arguments callaza_i_sboApplication Right Click Event.</param>
        /// <param name="BubbleEvent">true=if successfull,false=othwewise</param>
        private void CALLAZA_m_Application_RightClickEvent(ref SAPbouiCOM.ContextMenuInfo ContextMenuInfo, out bool BubbleEvent)
        {
            try
            {
                // Unlike the item and form-data handlers, unstored forms go to the SAP-form
                // wrapper without the F_ check, so it receives right-clicks from every other
                // client form.
                if (callaza_i_htFormsCollection.ContainsKey(ContextMenuInfo.FormUID))
                {
                    callaza_i_clsCurrentFormCALLAZA = (CALLAZA.Base.Form.CALLAZA_Form)callaza_i_htFormsCollection[ContextMenuInfo.FormUID];                    
                    callaza_i_clsCurrentFormCALLAZA.CALLAZA_m_HandleRightClickEvent(ref ContextMenuInfo, out BubbleEvent);
                }
                else if (callaza_i_clsCurrentFormSAP != null)
                    callaza_i_clsCurrentFormSAP.CALLAZA_m_HandleRightClickEvent(ref ContextMenuInfo, out BubbleEvent);
                else
                    BubbleEvent = true;
            }
            catch (Exception e)
            {
                BubbleEvent = false;
                System.Windows.Forms.MessageBox.Show(e.Message + " :: TRACE_CALLAZA :: " + e.StackTrace);
            }
        }
        #endregion
        #endregion
        
        #region FILEDIALOG
        #region CALLAZA_m_FileDialog
        private void CALLAZA_m_FileDialog()
        {
            // Runs on whichever thread the public method chose. A host form is shown and selected
            // so the dialog opens in front. The chosen name is read whether the user confirmed or
            // cancelled, and the host form is closed and disposed afterwards.
            CALLAZA.Base.BaseForm.ValbeZaForm callaza_a_clsForm = new CALLAZA.Base.BaseForm.ValbeZaForm();
            callaza_a_clsForm.Show();
            callaza_a_clsForm.CALLAZA_p_OpenFileDialog.InitialDirectory = callaza_i_sOpenFileDialogInitialDirectory;
            callaza_a_clsForm.CALLAZA_p_OpenFileDialog.Filter = callaza_i_sOpenFileDialogFilter;
            callaza_a_clsForm.ShowInTaskbar = true;
            callaza_a_clsForm.Name = CALLAZA_p_AddOnName;
            callaza_a_clsForm.Text = CALLAZA_p_AddOnName;
            callaza_a_clsForm.Select();
            callaza_a_clsForm.CALLAZA_p_OpenFileDialog.ShowDialog();
            callaza_i_sOpenFileName = callaza_a_clsForm.CALLAZA_p_OpenFileDialog.FileName;
            callaza_a_clsForm.CALLAZA_p_OpenFileDialog.Dispose();
            callaza_a_clsForm.Close();
            callaza_a_clsForm.Dispose();
            callaza_a_clsForm = null;
            GC.Collect();
        }
        #endregion

        #region CALLAZA_m_SaveDialog
        private void CALLAZA_m_SaveDialog()
        {
            CALLAZA.Base.BaseForm.ValbeZaForm callaza_a_clsForm = null;
            System.IO.Stream callaza_a_clsTempStream = null;
            try
            {
                // The host form carries the text to save. With OverwritePrompt off, an existing
                // file is replaced without asking. OpenFile on the save dialog creates or empties
                // the chosen file, and closing the writer also closes that stream.
                callaza_a_clsForm = new CALLAZA.Base.BaseForm.ValbeZaForm();
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.InitialDirectory = callaza_i_sSaveFileDialogInitialDirectory;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.FileName = callaza_i_sSaveFileName;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.Filter = callaza_i_sSaveFileDialogFilter;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.RestoreDirectory = true;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.OverwritePrompt = false;
                callaza_a_clsForm.CALLAZA_p_StringToSave = callaza_i_sStringToSave;
                callaza_a_clsForm.Show();
                callaza_a_clsForm.ShowInTaskbar = true;
                callaza_a_clsForm.Name = CALLAZA_p_AddOnName;
                callaza_a_clsForm.Text = CALLAZA_p_AddOnName;

                callaza_a_clsForm.Select();
                if (callaza_a_clsForm.CALLAZA_p_SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    if ((callaza_a_clsTempStream = callaza_a_clsForm.CALLAZA_p_SaveFileDialog.OpenFile()) != null)
                    {
                        System.IO.StreamWriter callaza_a_clsWriter;
                        if (callaza_i_Encoding != null) callaza_a_clsWriter = new System.IO.StreamWriter(callaza_a_clsTempStream, callaza_i_Encoding);
                        else callaza_a_clsWriter = new System.IO.StreamWriter(callaza_a_clsTempStream);
                        callaza_a_clsWriter.Write(callaza_a_clsForm.CALLAZA_p_StringToSave);
                        callaza_a_clsWriter.Close();
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (callaza_a_clsTempStream != null) callaza_a_clsTempStream.Close();
                if (callaza_a_clsForm != null)
                {
                    callaza_a_clsForm.CALLAZA_p_SaveFileDialog.Dispose();
                    callaza_a_clsForm.Close();
                    callaza_a_clsForm.Dispose();
                    callaza_a_clsForm = null;
                }
                GC.Collect();
            }
        }
        #endregion

        #region CALLAZA_m_SetFDialog
        private void CALLAZA_m_SetFDialog()
        {
            CALLAZA.Base.BaseForm.ValbeZaForm callaza_a_clsForm = null;
            System.IO.Stream callaza_a_clsTempStream = null;
            try
            {
                // Same set-up as CALLAZA_m_SaveDialog, but only the chosen name is kept, through
                // callaza_i_sSaveFileName.
                callaza_a_clsForm = new CALLAZA.Base.BaseForm.ValbeZaForm();
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.InitialDirectory = callaza_i_sSaveFileDialogInitialDirectory;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.FileName = callaza_i_sSaveFileName;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.Filter = callaza_i_sSaveFileDialogFilter;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.RestoreDirectory = true;
                callaza_a_clsForm.CALLAZA_p_SaveFileDialog.OverwritePrompt = false;
                callaza_a_clsForm.Show();
                callaza_a_clsForm.ShowInTaskbar = true;
                callaza_a_clsForm.Name = CALLAZA_p_AddOnName;
                callaza_a_clsForm.Text = CALLAZA_p_AddOnName;
                callaza_a_clsForm.Select();
                if (callaza_a_clsForm.CALLAZA_p_SaveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // Only the name is needed: the file is neither created nor emptied.
                    callaza_i_sSaveFileName = callaza_a_clsForm.CALLAZA_p_SaveFileDialog.FileName;
                }
                else
                    callaza_i_sSaveFileName = "";
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (callaza_a_clsTempStream != null) callaza_a_clsTempStream.Close();
                if (callaza_a_clsForm != null)
                {
                    callaza_a_clsForm.CALLAZA_p_SaveFileDialog.Dispose();
                    callaza_a_clsForm.Close();
                    callaza_a_clsForm.Dispose();
                    callaza_a_clsForm = null;
                }
                GC.Collect();
            }
        }
        #endregion
        
        #region CALLAZA_m_FolderDialog
        private void CALLAZA_m_FolderDialog()
        {
            CALLAZA.Base.BaseForm.ValbeZaForm callaza_a_clsForm = new CALLAZA.Base.BaseForm.ValbeZaForm();
            callaza_a_clsForm.Show();
            // Only the description and root folder are set. The selected path is read whatever the
            // dialog returned.
            callaza_a_clsForm.CALLAZA_p_FolderBrowserDialog.Description = callaza_i_sDescription;
            callaza_a_clsForm.CALLAZA_p_FolderBrowserDialog.RootFolder = callaza_i_enumFolderBrowserDialogRootFolder;
            callaza_a_clsForm.ShowInTaskbar = true;
            callaza_a_clsForm.Name = CALLAZA_p_AddOnName;
            callaza_a_clsForm.Text = CALLAZA_p_AddOnName;
            callaza_a_clsForm.Select();
            callaza_a_clsForm.CALLAZA_p_FolderBrowserDialog.ShowDialog();            
            callaza_i_sSelectedPath = callaza_a_clsForm.CALLAZA_p_FolderBrowserDialog.SelectedPath;
            callaza_a_clsForm.CALLAZA_p_FolderBrowserDialog.Dispose();
            callaza_a_clsForm.Close();
            callaza_a_clsForm.Dispose();
            callaza_a_clsForm = null;
            GC.Collect();
        }
        #endregion

        #region CALLAZA_m_PrintDialog 
        private void CALLAZA_m_PrintDialog()
        {
            CALLAZA.Base.BaseForm.ValbeZaForm callaza_a_clsForm = new CALLAZA.Base.BaseForm.ValbeZaForm();
            callaza_a_clsForm.Show();
            // A new PrinterSettings starts the dialog on the default printer.
            callaza_a_clsForm.CALLAZA_p_PrintDialog.PrinterSettings = new System.Drawing.Printing.PrinterSettings();
            callaza_a_clsForm.ShowInTaskbar = true;
            callaza_a_clsForm.Name = CALLAZA_p_AddOnName;
            callaza_a_clsForm.Text = CALLAZA_p_AddOnName;
            callaza_a_clsForm.Select();
            if (callaza_a_clsForm.CALLAZA_p_PrintDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                callaza_i_sPrinterName = callaza_a_clsForm.CALLAZA_p_PrintDialog.PrinterSettings.PrinterName;
            else
                callaza_i_sPrinterName = "";            
            callaza_a_clsForm.CALLAZA_p_PrintDialog.Dispose();
            callaza_a_clsForm.Close();
            callaza_a_clsForm.Dispose();
            callaza_a_clsForm = null;
            GC.Collect();
        }
        #endregion
        #endregion
    }
}
