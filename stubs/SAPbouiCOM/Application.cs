// Stand-in for the SAP Business One UI API (see README, "Host stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

namespace SAPbouiCOM
{
    #region connection

    public interface SboGuiApi
    {
        void Connect(string sConnectionString);
        Application GetApplication(int ConnectionID = -1);
    }

    /// <summary>Connects an add-on to the running client (any non-empty connection string).</summary>
    public class SboGuiApiClass : SboGuiApi
    {
        private bool connected;

        public void Connect(string sConnectionString)
        {
            if (string.IsNullOrEmpty(sConnectionString)) throw new Exception("Connection - The connection string is empty");
            if (Application.Running == null) throw new Exception("Connection - No running client");
            connected = true;
        }

        public Application GetApplication(int ConnectionID = -1)
        {
            if (!connected) throw new Exception("Connection - Not connected");
            return Application.Running;
        }
    }

    public interface ICompany
    {
        string Name { get; }
        string DatabaseName { get; }
        string UserName { get; }
        string GetConnectionContext(string bstrCookie);
        object GetDICompany();
    }

    /// <summary>The company the client is logged in to.</summary>
    public class Company : ICompany
    {
        private readonly SAPbobsCOM.SboDatabase db;
        private SAPbobsCOM.Company di;

        internal Company(SAPbobsCOM.SboDatabase db, string userName) { this.db = db; UserName = userName ?? ""; }

        public string Name { get { return db.CompanyName; } }
        public string DatabaseName { get { return db.CompanyDB; } }
        public string UserName { get; private set; }

        /// <summary>The context a DI company logs in with: "cookie;companyDB;userName".</summary>
        public string GetConnectionContext(string bstrCookie) { return bstrCookie + ";" + db.CompanyDB + ";" + UserName; }

        /// <summary>The client's own DI company, connected to the same database (the same object each time).</summary>
        public object GetDICompany()
        {
            if (di == null)
            {
                var c = new SAPbobsCOM.Company { CompanyDB = db.CompanyDB, UserName = UserName };
                if (c.Connect() != 0) throw new Exception("Company - Could not connect the DI company [" + db.CompanyDB + "]");
                di = c;
            }
            return di;
        }
    }

    #endregion

    public class Desktop
    {
        public int Width { get; set; }
        public int Height { get; set; }
    }

    /// <summary>The status bar; it keeps the last text shown.</summary>
    public class StatusBar
    {
        public string LastText { get; internal set; } = "";

        /// <summary>
        /// Seconds and Type are ignored here and only the text is kept, whereas the client's status
        /// bar shows the message for that long and in that style.
        /// </summary>
        public void SetText(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, BoStatusBarMessageType Type = BoStatusBarMessageType.smt_Error)
        {
            LastText = Text ?? "";
        }
    }

    /// <summary>
    /// The running client. The host creates it with Start, sets what the user's client would show
    /// (desktop, installation, system and hardware numbers, message box answer) and acts as the
    /// user through ActivateMenuItem, Form.Close, ChangeLanguage and the Raise* members.
    /// </summary>
    public class Application
    {
        private int systemFormCounter;

        #region host set-up

        /// <summary>The running client (null before Start).</summary>
        public static Application Running { get; private set; }

        /// <summary>Creates the running client (replacing any earlier one) on a company database.</summary>
        public static Application Start(SAPbobsCOM.SboDatabase db, string userName, BoLanguages language)
        {
            if (db == null) throw new ArgumentNullException("db");
            Running = new Application(db, userName, language);
            return Running;
        }

        private Application(SAPbobsCOM.SboDatabase db, string userName, BoLanguages language)
        {
            Database = db;
            Language = language;
            Company = new Company(db, userName);
            // The desktop size is a fixed 1024 by 768 in this stub, while the client reports the
            // real size of its desktop.
            Desktop = new Desktop { Width = 1024, Height = 768 };
            StatusBar = new StatusBar();
            Forms = new Forms();
            Menus = new Menus();
            InstallationNumber = "";
            SystemNumber = "";
            HardwareKey = "";
            MessageBoxAnswer = 1;
            LastMessageBoxText = "";
            Menus.List.Add(new MenuItem("43520", "Modules", BoMenuType.mt_POPUP));
            Form main = NewSystemForm("169", "Main Menu");
            main.Left = 0;
            main.Top = 0;
            main.Width = 280;
            main.Height = 560;
            main.Visible = true;
        }

        internal SAPbobsCOM.SboDatabase Database { get; private set; }

        /// <summary>Shown by the About form (items 69, 77 and 79).</summary>
        public string InstallationNumber { get; set; }
        public string SystemNumber { get; set; }
        public string HardwareKey { get; set; }

        /// <summary>The button (1-3) the user will press in the next message boxes.</summary>
        public int MessageBoxAnswer { get; set; }
        public string LastMessageBoxText { get; private set; }

        #endregion

        #region client members

        public Company Company { get; private set; }
        public BoLanguages Language { get; private set; }
        public Desktop Desktop { get; private set; }
        public StatusBar StatusBar { get; private set; }
        public Forms Forms { get; private set; }
        public Menus Menus { get; private set; }

        public event _IApplicationEvents_AppEventEventHandler AppEvent;
        public event _IApplicationEvents_MenuEventEventHandler MenuEvent;
        public event _IApplicationEvents_ItemEventEventHandler ItemEvent;
        public event _IApplicationEvents_FormDataEventEventHandler FormDataEvent;
        public event _IApplicationEvents_RightClickEventEventHandler RightClickEvent;

        /// <summary>Records the text and returns the button the host chose (MessageBoxAnswer).</summary>
        public int MessageBox(string Text, int DefaultBtn = 1, string Btn1Caption = "Ok", string Btn2Caption = "", string Btn3Caption = "")
        {
            // DefaultBtn and the three captions are ignored here, and nothing is shown; the client
            // displays a modal box with those buttons and returns the one the user presses.
            LastMessageBoxText = Text ?? "";
            return MessageBoxAnswer;
        }

        public void SetStatusBarMessage(string Text, BoMessageTime Seconds = BoMessageTime.bmt_Medium, bool IsError = true)
        {
            // Seconds and IsError are ignored in this stub; the client uses them to choose how
            // long, and in which style, the message stays on the status bar.
            StatusBar.LastText = Text ?? "";
        }

        /// <summary>Raises MenuEvent before (BubbleEvent false cancels) and after; "257" opens the About form.</summary>
        public void ActivateMenuItem(string MenuUID)
        {
            if (!RaiseMenuEvent(new SAPbouiCOM.MenuEvent { MenuUID = MenuUID, BeforeAction = true })) return;
            // In this stub only this entry does anything between the two events; in the client,
            // activating any menu entry performs that entry's own action.
            if (MenuUID == "257") OpenAbout();
            RaiseMenuEvent(new SAPbouiCOM.MenuEvent { MenuUID = MenuUID, BeforeAction = false });
        }

        /// <summary>Adds forms from .srf XML, and adds or removes menus from menu XML.</summary>
        public void LoadBatchActions(ref string XmlStr)
        {
            var doc = new XmlDocument();
            doc.LoadXml(XmlStr);
            foreach (XmlElement action in doc.DocumentElement.SelectNodes("forms/action|Forms/action"))
            {
                // Only add actions for forms are accepted here, and any other type throws; the
                // client's batch loading also accepts other form actions, such as update.
                if (Attr(action, "type") != "add") throw new Exception("Batch - Unsupported form action [" + Attr(action, "type") + "]");
                foreach (XmlElement f in action.SelectNodes("form")) LoadForm(f);
            }
            foreach (XmlElement action in doc.DocumentElement.SelectNodes("Menus/action|menus/action")) LoadMenus(action, null);
        }

        #endregion

        #region host acting as the user

        /// <summary>Raises an item event; returns BubbleEvent.</summary>
        public bool RaiseItemEvent(string formUID, SAPbouiCOM.ItemEvent pVal)
        {
            bool bubble = true;
            if (ItemEvent != null)
                foreach (_IApplicationEvents_ItemEventEventHandler h in ItemEvent.GetInvocationList()) { bool b; h(formUID, ref pVal, out b); bubble &= b; }
            return bubble;
        }

        public bool RaiseFormDataEvent(BusinessObjectInfo info)
        {
            bool bubble = true;
            if (FormDataEvent != null)
                foreach (_IApplicationEvents_FormDataEventEventHandler h in FormDataEvent.GetInvocationList()) { bool b; h(ref info, out b); bubble &= b; }
            return bubble;
        }

        public bool RaiseRightClickEvent(ContextMenuInfo info)
        {
            bool bubble = true;
            if (RightClickEvent != null)
                foreach (_IApplicationEvents_RightClickEventEventHandler h in RightClickEvent.GetInvocationList()) { bool b; h(ref info, out b); bubble &= b; }
            return bubble;
        }

        public void RaiseAppEvent(BoAppEventTypes eventType)
        {
            if (AppEvent != null) AppEvent(eventType);
        }

        /// <summary>Sets Language, then raises aet_LanguageChanged.</summary>
        public void ChangeLanguage(BoLanguages language)
        {
            Language = language;
            RaiseAppEvent(BoAppEventTypes.aet_LanguageChanged);
        }

        private bool RaiseMenuEvent(SAPbouiCOM.MenuEvent pVal)
        {
            bool bubble = true;
            if (MenuEvent != null)
                foreach (_IApplicationEvents_MenuEventEventHandler h in MenuEvent.GetInvocationList()) { bool b; h(ref pVal, out b); bubble &= b; }
            return bubble;
        }

        #endregion

        #region client forms

        private Form NewSystemForm(string type, string title)
        {
            var f = new Form(this, "F_" + (++systemFormCounter), type) { Title = title };
            Forms.Add(f);
            return f;
        }

        /// <summary>Opens (or selects) the About form showing the host's numbers.</summary>
        private void OpenAbout()
        {
            Form about = null;
            foreach (Form f in Forms.List) if (f.TypeEx == "999999") about = f;
            if (about == null)
            {
                about = NewSystemForm("999999", "About");
                foreach (string uid in new[] { "69", "77", "79" }) about.Items.List.Add(new Item(about, uid, BoFormItemTypes.it_EDIT));
            }
            ((EditText)about.Items.Item("69").Specific).Value = InstallationNumber;
            ((EditText)about.Items.Item("77").Specific).Value = SystemNumber;
            ((EditText)about.Items.Item("79").Specific).Value = HardwareKey;
            about.Visible = true;
        }

        #endregion

        #region batch loading

        private static string Attr(XmlElement e, string name, string def = "")
        {
            return e.HasAttribute(name) ? e.GetAttribute(name) : def;
        }

        private static int IntAttr(XmlElement e, string name, int def = 0)
        {
            int v;
            return int.TryParse(Attr(e, name), out v) ? v : def;
        }

        private void LoadForm(XmlElement f)
        {
            string uid = Attr(f, "uid");
            if (uid == "") throw new Exception("Form - Missing uid");
            if (Forms.Find(uid) != null) throw new Exception("Form - Already exists [" + uid + "]");
            var form = new Form(this, uid, Attr(f, "FormType", Attr(f, "appformnumber")))
            {
                Title = Attr(f, "title"), Left = IntAttr(f, "left"), Top = IntAttr(f, "top"), Width = IntAttr(f, "width"), Height = IntAttr(f, "height")
            };
            foreach (XmlElement d in f.SelectNodes("datasources/userdatasources/action[@type='add']/datasource"))
                form.DataSources.UserDataSources.Add(Attr(d, "uid"), (BoDataType)IntAttr(d, "type"), IntAttr(d, "size", 10));
            foreach (XmlElement d in f.SelectNodes("datasources/dbdatasources/action[@type='add']/datasource"))
                form.DataSources.DBDataSources.Add(Attr(d, "tablename"));
            foreach (XmlElement i in f.SelectNodes("items/action[@type='add']/item"))
            {
                string iuid = Attr(i, "uid");
                foreach (Item x in form.Items.List) if (x.UniqueID == iuid) throw new Exception("Item - Already exists [" + iuid + "]");
                var item = new Item(form, iuid, (BoFormItemTypes)IntAttr(i, "type"))
                {
                    Left = IntAttr(i, "left"), Top = IntAttr(i, "top"), Width = IntAttr(i, "width"), Height = IntAttr(i, "height"),
                    Visible = Attr(i, "visible", "1") != "0", Enabled = Attr(i, "enabled", "1") != "0"
                };
                XmlElement sp = i["specific"];
                if (sp != null) LoadSpecific(item.Specific, sp);
                form.Items.List.Add(item);
            }
            Forms.Add(form);
            form.Visible = Attr(f, "visible", "1") != "0";
        }

        private static void LoadSpecific(object spec, XmlElement sp)
        {
            string caption = Attr(sp, "caption");
            DataBind bind = null;
            if (spec is EditText) bind = ((EditText)spec).DataBind;
            else if (spec is StaticText) ((StaticText)spec).Caption = caption;
            else if (spec is Button) ((Button)spec).Caption = caption;
            else if (spec is Folder) ((Folder)spec).Caption = caption;
            else if (spec is CheckBox)
            {
                var c = (CheckBox)spec;
                c.Caption = caption;
                c.ValOn = Attr(sp, "val_on", c.ValOn);
                c.ValOff = Attr(sp, "val_off", c.ValOff);
                bind = c.DataBind;
            }
            else if (spec is ComboBox)
            {
                LoadValidValues(((ComboBox)spec).ValidValues, sp);
                bind = ((ComboBox)spec).DataBind;
            }
            else if (spec is Matrix)
            {
                var m = (Matrix)spec;
                if (sp.HasAttribute("SelectionMode")) m.SelectionMode = (BoMatrixSelect)IntAttr(sp, "SelectionMode");
                foreach (XmlElement ce in sp.SelectNodes("columns/action[@type='add']/column"))
                {
                    Column c = m.Columns.Add(Attr(ce, "uid"), (BoFormItemTypes)IntAttr(ce, "type"));
                    c.Title = Attr(ce, "title");
                    c.Description = Attr(ce, "description");
                    c.Visible = Attr(ce, "visible", "1") != "0";
                    c.Editable = Attr(ce, "editable", "1") != "0";
                    c.Width = IntAttr(ce, "width");
                    c.ValOn = Attr(ce, "val_on", c.ValOn);
                    c.ValOff = Attr(ce, "val_off", c.ValOff);
                    LoadValidValues(c.ValidValues, ce);
                    LoadBind(c.DataBind, ce["databind"]);
                }
            }
            if (bind != null) LoadBind(bind, sp["databind"]);
        }

        private static void LoadValidValues(ValidValues values, XmlElement owner)
        {
            foreach (XmlElement v in owner.SelectNodes("ValidValues/action[@type='add']/ValidValue"))
                values.Add(Attr(v, "value"), Attr(v, "description"));
        }

        private static void LoadBind(DataBind bind, XmlElement e)
        {
            if (e != null && Attr(e, "databound") == "1") bind.SetBound(true, Attr(e, "table"), Attr(e, "alias"));
        }

        /// <summary>One add or remove action of menu XML; nested Menus add to their enclosing menu.</summary>
        private void LoadMenus(XmlElement action, MenuItem parent)
        {
            string type = Attr(action, "type");
            if (type != "add" && type != "remove") throw new Exception("Batch - Unsupported menu action [" + type + "]");
            foreach (XmlElement m in action.SelectNodes("Menu"))
            {
                string uid = Attr(m, "UniqueID");
                if (type == "remove") { Menus.RemoveEx(uid); continue; }
                if (Menus.Find(uid) != null) throw new Exception("Menu - Already exists [" + uid + "]");
                string fatherUID = Attr(m, "FatherUID", parent != null ? parent.UID : "");
                MenuItem father = Menus.Find(fatherUID);
                if (father == null) throw new Exception("Menu - Father not found [" + fatherUID + "]");
                var item = new MenuItem(uid, Attr(m, "String"), (BoMenuType)IntAttr(m, "Type", 1))
                {
                    Enabled = Attr(m, "Enabled", "1") != "0", Checked = Attr(m, "Checked", "0") == "1"
                };
                int pos = IntAttr(m, "Position", -1);
                List<MenuItem> list = father.SubMenus.List;
                if (pos < 0 || pos > list.Count) list.Add(item); else list.Insert(pos, item);
                foreach (XmlElement sub in m.SelectNodes("Menus/action")) LoadMenus(sub, item);
            }
        }

        #endregion
    }

    /// <summary>The open forms, in opening order (the main menu first).</summary>
    public class Forms : IEnumerable
    {
        internal readonly List<Form> List = new List<Form>();
        internal Form Active;

        public int Count { get { return List.Count; } }

        /// <summary>The selected form, else the last visible one.</summary>
        public Form ActiveForm
        {
            get
            {
                if (Active != null && List.Contains(Active)) return Active;
                for (int i = List.Count - 1; i >= 0; i--) if (List[i].Visible) return List[i];
                throw new Exception("Form - No active form");
            }
        }

        /// <summary>By UniqueID or 0-based index.</summary>
        public Form Item(object Index)
        {
            if (Index is int) return List[(int)Index];
            Form f = Find(Convert.ToString(Index));
            if (f == null) throw new Exception("Form - Invalid Form [" + Index + "]");
            return f;
        }

        /// <summary>The form of that type with that TypeCount; 0 gives the first open one of the type.</summary>
        public Form GetForm(string Type, int Count)
        {
            foreach (Form f in List) if (f.TypeEx == Type && (Count == 0 || f.TypeCount == Count)) return f;
            throw new Exception("Form - Invalid Form [" + Type + ", " + Count + "]");
        }

        public Form GetFormByTypeAndCount(int Type, int Count) { return GetForm(Type.ToString(), Count); }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        internal Form Find(string uid)
        {
            foreach (Form f in List) if (f.UniqueID == uid) return f;
            return null;
        }

        internal bool Contains(Form f) { return List.Contains(f); }

        internal void Add(Form f)
        {
            int n = 1;
            while (List.Exists(x => x.TypeEx == f.TypeEx && x.TypeCount == n)) n++;
            f.TypeCount = n;
            List.Add(f);
        }

        internal void Remove(Form f)
        {
            List.Remove(f);
            if (Active == f) Active = null;
        }
    }

    /// <summary>Menu entries; Exists, Item and RemoveEx search the whole tree below.</summary>
    public class Menus : IEnumerable
    {
        internal readonly List<MenuItem> List = new List<MenuItem>();

        public int Count { get { return List.Count; } }

        public bool Exists(string UniqueID) { return Find(UniqueID) != null; }

        public MenuItem Item(object Index)
        {
            if (Index is int) return List[(int)Index];
            MenuItem m = Find(Convert.ToString(Index));
            if (m == null) throw new Exception("Menu - Not found [" + Index + "]");
            return m;
        }

        public void RemoveEx(string UniqueID)
        {
            if (!Remove(UniqueID)) throw new Exception("Menu - Not found [" + UniqueID + "]");
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }

        internal MenuItem Find(string uid)
        {
            foreach (MenuItem m in List)
            {
                if (m.UID == uid) return m;
                MenuItem s = m.SubMenus.Find(uid);
                if (s != null) return s;
            }
            return null;
        }

        private bool Remove(string uid)
        {
            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].UID == uid) { List.RemoveAt(i); return true; }
                if (List[i].SubMenus.Remove(uid)) return true;
            }
            return false;
        }
    }

    public class MenuItem
    {
        internal MenuItem(string uid, string text, BoMenuType type)
        {
            UID = uid;
            String = text ?? "";
            Type = type;
            Enabled = true;
            SubMenus = new Menus();
        }

        public string UID { get; private set; }
        public string String { get; set; }
        public BoMenuType Type { get; private set; }
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public Menus SubMenus { get; private set; }
    }
}
