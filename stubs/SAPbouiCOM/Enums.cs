// Stand-in for the SAP Business One UI API (see README, "Host stand-ins").
namespace SAPbouiCOM
{
    /// <summary>User interface languages (the SDK's numbers).</summary>
    public enum BoLanguages
    {
        ln_Hebrew = 1, ln_Spanish_Ar = 2, ln_English = 3, ln_Polish = 5, ln_English_Sg = 6, ln_Spanish_Pa = 7,
        ln_English_Gb = 8, ln_German = 9, ln_Serbian = 10, ln_Danish = 11, ln_Norwegian = 12, ln_Italian = 13,
        ln_Hungarian = 14, ln_Chinese = 15, ln_Dutch = 16, ln_Finnish = 17, ln_Greek = 18, ln_Portuguese = 19,
        ln_Swedish = 20, ln_English_Cy = 21, ln_French = 22, ln_Spanish = 23, ln_Russian = 24, ln_Spanish_La = 25,
        ln_Czech_Cz = 26, ln_Slovak_Sk = 27, ln_Korean_Kr = 28, ln_Portuguese_Br = 29, ln_Japanese_Jp = 30,
        ln_Turkish_Tr = 31, ln_Ukrainian = 33, ln_TrdtnlChinese_Hk = 35
    }

    /// <summary>Form item and column types (the SDK's numbers, also used in .srf files).</summary>
    public enum BoFormItemTypes
    {
        it_BUTTON = 4, it_STATIC = 8, it_EDIT = 16, it_FOLDER = 99, it_RECTANGLE = 100, it_ACTIVE_X = 102,
        it_PANE_COMBO_BOX = 104, it_COMBO_BOX = 113, it_LINKED_BUTTON = 116, it_PICTURE = 117, it_EXTEDIT = 118,
        it_CHECK_BOX = 121, it_OPTION_BUTTON = 122, it_MATRIX = 127, it_GRID = 128
    }

    /// <summary>User data source types (the SDK's numbers, also used in .srf files).</summary>
    public enum BoDataType
    {
        dt_LONG_NUMBER = 0, dt_SHORT_NUMBER = 1, dt_QUANTITY = 2, dt_PRICE = 3, dt_RATE = 4, dt_MEASURE = 5,
        dt_SUM = 6, dt_PERCENT = 7, dt_LONG_TEXT = 8, dt_SHORT_TEXT = 9, dt_DATE = 10
    }

    /// <summary>Field types of a DB data source.</summary>
    public enum BoFieldsType { ft_NotDefined = 0, ft_AlphaNumeric = 1, ft_Integer = 2, ft_Text = 3, ft_Date = 4, ft_Float = 5 }

    /// <summary>Form modes.</summary>
    public enum BoFormMode { fm_FIND_MODE = 0, fm_OK_MODE = 1, fm_UPDATE_MODE = 2, fm_ADD_MODE = 3, fm_VIEW_MODE = 4, fm_PRINT_MODE = 5 }

    /// <summary>Item, form-data and right-click event types.</summary>
    public enum BoEventTypes
    {
        et_ALL_EVENTS = 0, et_ITEM_PRESSED = 1, et_KEY_DOWN = 2, et_GOT_FOCUS = 3, et_LOST_FOCUS = 4,
        et_COMBO_SELECT = 5, et_CLICK = 6, et_DOUBLE_CLICK = 7, et_MATRIX_LINK_PRESSED = 8,
        et_MATRIX_COLLAPSE_PRESSED = 9, et_VALIDATE = 10, et_MATRIX_LOAD = 11, et_DATASOURCE_LOAD = 12,
        et_FORM_LOAD = 16, et_FORM_UNLOAD = 17, et_FORM_ACTIVATE = 18, et_FORM_DEACTIVATE = 19,
        et_FORM_CLOSE = 20, et_FORM_RESIZE = 21, et_FORM_KEY_DOWN = 22, et_FORM_MENU_HILIGHT = 23,
        et_PRINT = 24, et_PRINT_DATA = 25, et_EDIT_REPORT = 26, et_CHOOSE_FROM_LIST = 27, et_RIGHT_CLICK = 28,
        et_MENU_CLICK = 32, et_FORM_DATA_ADD = 33, et_FORM_DATA_UPDATE = 34, et_FORM_DATA_DELETE = 35,
        et_FORM_DATA_LOAD = 36
    }

    /// <summary>Application event types (the SDK's spelling).</summary>
    public enum BoAppEventTypes { aet_ShutDown = 64, aet_CompanyChanged = 65, aet_LanguageChanged = 66, aet_ServerTerminition = 67 }

    /// <summary>Matrix selection modes.</summary>
    public enum BoMatrixSelect { ms_None = 0, ms_Auto = 1, ms_Single = 2, ms_NotSupported = 3 }

    /// <summary>Order of GetNextSelectedRow.</summary>
    public enum BoOrderType { ot_SelectionOrder = 0, ot_RowOrder = 1 }

    /// <summary>How long a status bar message stays.</summary>
    public enum BoMessageTime { bmt_Short = 5, bmt_Medium = 20, bmt_Long = 50 }

    /// <summary>Colour and image of a status bar message.</summary>
    public enum BoStatusBarMessageType { smt_None = -1, smt_Warning = 1, smt_Error = 2, smt_Success = 3 }

    /// <summary>Menu entry kinds (the Type attribute of menu XML).</summary>
    public enum BoMenuType { mt_STRING = 1, mt_POPUP = 2, mt_SEPERATOR = 3 }

    /// <summary>How ComboBox.Select finds the value.</summary>
    public enum BoSearchKey { psk_ByValue = 0, psk_ByDescription = 1, psk_Index = 2 }

    #region event delegates and arguments

    public delegate void _IApplicationEvents_AppEventEventHandler(BoAppEventTypes EventType);
    public delegate void _IApplicationEvents_MenuEventEventHandler(ref MenuEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_ItemEventEventHandler(string FormUID, ref ItemEvent pVal, out bool BubbleEvent);
    public delegate void _IApplicationEvents_FormDataEventEventHandler(ref BusinessObjectInfo BusinessObjectInfo, out bool BubbleEvent);
    public delegate void _IApplicationEvents_RightClickEventEventHandler(ref ContextMenuInfo eventInfo, out bool BubbleEvent);

    /// <summary>Menu event arguments; the host sets them when it acts.</summary>
    public class MenuEvent
    {
        public string MenuUID { get; set; }
        public bool BeforeAction { get; set; }
    }

    /// <summary>Item event arguments; the host sets them when it acts.</summary>
    public class ItemEvent
    {
        public string FormUID { get; set; }
        public string ItemUID { get; set; }
        public BoEventTypes EventType { get; set; }
        public bool BeforeAction { get; set; }
        public bool Before_Action { get { return BeforeAction; } set { BeforeAction = value; } }
    }

    /// <summary>Form data event arguments; the host sets them when it acts.</summary>
    public class BusinessObjectInfo
    {
        public string FormUID { get; set; }
        public BoEventTypes EventType { get; set; }
    }

    /// <summary>Right-click event arguments; the host sets them when it acts.</summary>
    public class ContextMenuInfo
    {
        public string FormUID { get; set; }
        public string ItemUID { get; set; }
    }

    #endregion
}
