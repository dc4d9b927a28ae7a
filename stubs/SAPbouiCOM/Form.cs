// Stand-in for the SAP Business One UI API (see README, "Host stand-ins").
using System;
using System.Collections;
using System.Collections.Generic;

namespace SAPbouiCOM
{
    /// <summary>An open form of the running client.</summary>
    public class Form
    {
        internal readonly Application App;
        private bool visible;

        internal Form(Application app, string uid, string typeEx)
        {
            App = app;
            UniqueID = uid;
            TypeEx = typeEx ?? "";
            Title = "";
            Mode = BoFormMode.fm_OK_MODE;
            Items = new Items();
            DataSources = new DataSources(this);
        }

        public string UniqueID { get; private set; }
        public string TypeEx { get; private set; }
        /// <summary>The form type as a number (0 when TypeEx is not numeric).</summary>
        public int Type { get { int t; return int.TryParse(TypeEx, out t) ? t : 0; } }
        /// <summary>The instance number among the open forms of this type (from 1).</summary>
        public int TypeCount { get; internal set; }
        public string Title { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public BoFormMode Mode { get; set; }
        public Items Items { get; private set; }
        public DataSources DataSources { get; private set; }

        /// <summary>Showing a form selects it; hiding the selected form gives the selection back.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (value) App.Forms.Active = this;
                else if (App.Forms.Active == this) App.Forms.Active = null;
            }
        }

        public bool Selected { get { return App.Forms.ActiveForm == this; } }

        public void Select() { App.Forms.Active = this; }


        public void Update() { }

        /// <summary>Raises et_FORM_CLOSE before (BubbleEvent false keeps the form) and after, then removes the form.</summary>
        public void Close()
        {
            if (!App.Forms.Contains(this)) throw new Exception("Form - Invalid Form [" + UniqueID + "]");
            // Only et_FORM_CLOSE is raised before the form is removed here; the client also raises
            // et_FORM_UNLOAD when a form closes.
            if (!App.RaiseItemEvent(UniqueID, CloseEvent(true))) return;
            App.RaiseItemEvent(UniqueID, CloseEvent(false));
            App.Forms.Remove(this);
        }

        private ItemEvent CloseEvent(bool before)
        {
            return new ItemEvent
            {
                FormUID = UniqueID, ItemUID = "", EventType = BoEventTypes.et_FORM_CLOSE, BeforeAction = before
            };
        }
    }

    /// <summary>The items of a form, by UniqueID or 0-based index.</summary>
    public class Items : IEnumerable
    {
        internal readonly List<Item> List = new List<Item>();

        public int Count { get { return List.Count; } }

        public Item Item(object Index)
        {
            if (Index is int) return List[(int)Index];
            foreach (Item i in List) if (i.UniqueID == Convert.ToString(Index)) return i;
            throw new Exception("Item - Invalid item [" + Index + "]");
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    /// <summary>One form item; Specific depends on its type.</summary>
    public class Item
    {
        internal Item(Form form, string uid, BoFormItemTypes type)
        {
            UniqueID = uid;
            Type = type;
            Visible = true;
            Enabled = true;
            switch (type)
            {
                case BoFormItemTypes.it_EDIT:
                case BoFormItemTypes.it_EXTEDIT: Specific = new EditText(new Slot(form)); break;
                case BoFormItemTypes.it_STATIC: Specific = new StaticText(); break;
                case BoFormItemTypes.it_BUTTON: Specific = new Button(); break;
                case BoFormItemTypes.it_LINKED_BUTTON: Specific = new LinkedButton(); break;
                case BoFormItemTypes.it_CHECK_BOX: Specific = new CheckBox(new Slot(form), "Y", "N"); break;
                case BoFormItemTypes.it_FOLDER: Specific = new Folder(); break;
                case BoFormItemTypes.it_COMBO_BOX: Specific = new ComboBox(new Slot(form), new ValidValues()); break;
                case BoFormItemTypes.it_MATRIX: Specific = new Matrix(form); break;
            }
        }

        public string UniqueID { get; private set; }
        public BoFormItemTypes Type { get; private set; }
        public object Specific { get; private set; }
        public bool Visible { get; set; }
        public bool Enabled { get; set; }
        public int Left { get; set; }
        public int Top { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public void Update() { }

        public void Refresh() { }
    }

    #region data binding

    /// <summary>What an item or column is bound to: a user data source (empty TableName) or a DB data source.</summary>
    public class DataBind
    {
        private readonly Form form;

        internal DataBind(Form form) { this.form = form; TableName = ""; Alias = ""; }

        public bool DataBound { get; private set; }
        public string TableName { get; private set; }
        public string Alias { get; private set; }

        public void SetBound(bool Bound, string TableName = "", string Alias = "")
        {
            if (Bound && string.IsNullOrEmpty(TableName)) form.DataSources.UserDataSources.Item(Alias);
            else if (Bound) form.DataSources.DBDataSources.Item(TableName).Fields.Item(Alias);
            DataBound = Bound;
            this.TableName = Bound ? TableName ?? "" : "";
            this.Alias = Bound ? Alias ?? "" : "";
        }

        /// <summary>The bound user data source, or null.</summary>
        internal UserDataSource Source
        {
            get { return DataBound && TableName == "" ? form.DataSources.UserDataSources.Item(Alias) : null; }
        }
    }

    /// <summary>Where a control keeps its value: a matrix cell, its bound user data source, or itself.</summary>
    internal sealed class Slot
    {
        internal readonly DataBind Bind;
        private readonly Func<string> getter;
        private readonly Action<string> setter;
        private string own = "";

        internal Slot(Form form) { Bind = new DataBind(form); }

        internal Slot(DataBind bind, Func<string> getter, Action<string> setter)
        {
            Bind = bind;
            this.getter = getter;
            this.setter = setter;
        }

        internal string Get()
        {
            if (getter != null) return getter();
            UserDataSource u = Bind.Source;
            return u != null ? u.ValueEx : own;
        }

        internal void Set(string value)
        {
            value = value ?? "";
            if (setter != null) { setter(value); return; }
            UserDataSource u = Bind.Source;
            if (u != null) u.ValueEx = value; else own = value;
        }
    }

    #endregion

    #region item specifics

    public class EditText
    {
        private readonly Slot slot;

        internal EditText(Slot slot) { this.slot = slot; }

        public string Value { get { return slot.Get(); } set { slot.Set(value); } }
        public string String { get { return slot.Get(); } set { slot.Set(value); } }
        public DataBind DataBind { get { return slot.Bind; } }
    }

    public class StaticText
    {
        public string Caption { get; set; } = "";
    }

    public class Button
    {
        public string Caption { get; set; } = "";
    }

    /// <summary>The link arrow item; it holds no value of its own.</summary>
    public class LinkedButton
    {
    }

    public class CheckBox
    {
        private readonly Slot slot;

        internal CheckBox(Slot slot, string valOn, string valOff) { this.slot = slot; ValOn = valOn; ValOff = valOff; }

        public string Caption { get; set; } = "";
        public string ValOn { get; set; }
        public string ValOff { get; set; }
        public bool Checked { get { return slot.Get() == ValOn; } set { slot.Set(value ? ValOn : ValOff); } }
        public DataBind DataBind { get { return slot.Bind; } }
    }

    public class Folder
    {
        public string Caption { get; set; } = "";
        public bool Selected { get; private set; }

        /// <summary>
        /// Selected is only ever set to true in this stub; in the client, selecting another folder
        /// of the same group deselects this one.
        /// </summary>
        public void Select() { Selected = true; }
    }

    public class ComboBox
    {
        private readonly Slot slot;

        internal ComboBox(Slot slot, ValidValues validValues) { this.slot = slot; ValidValues = validValues; }

        public ValidValues ValidValues { get; private set; }
        public DataBind DataBind { get { return slot.Bind; } }
        public string Value { get { return slot.Get(); } }

        /// <summary>The valid value equal to the current value, or null when none is selected.</summary>
        public ValidValue Selected
        {
            get
            {
                string v = slot.Get();
                foreach (ValidValue x in ValidValues.List) if (x.Value == v) return x;
                return null;
            }
        }

        /// <summary>Selects by value (then description), by description (then value) or by 0-based index.</summary>
        public void Select(object Index, BoSearchKey SearchKey = BoSearchKey.psk_ByValue)
        {
            ValidValue found = null;
            if (SearchKey == BoSearchKey.psk_Index || Index is int)
            {
                int i = Convert.ToInt32(Index);
                if (i < 0 || i >= ValidValues.Count) throw new Exception("ComboBox - Invalid index [" + Index + "]");
                found = ValidValues.List[i];
            }
            else
            {
                string key = Convert.ToString(Index);
                bool byDescr = SearchKey == BoSearchKey.psk_ByDescription;
                foreach (ValidValue x in ValidValues.List) if ((byDescr ? x.Description : x.Value) == key) { found = x; break; }
                if (found == null)
                    foreach (ValidValue x in ValidValues.List) if ((byDescr ? x.Value : x.Description) == key) { found = x; break; }
                if (found == null) throw new Exception("ComboBox - Value not found [" + key + "]");
            }
            slot.Set(found.Value);
        }
    }

    public class ValidValues : IEnumerable
    {
        internal readonly List<ValidValue> List = new List<ValidValue>();

        public int Count { get { return List.Count; } }

        public ValidValue Add(string Value, string Description)
        {
            foreach (ValidValue x in List) if (x.Value == Value) throw new Exception("Valid Values - Value already exists [" + Value + "]");
            var v = new ValidValue { Value = Value ?? "", Description = Description ?? "" };
            List.Add(v);
            return v;
        }

        public ValidValue Item(object Index)
        {
            if (Index is int) return List[(int)Index];
            foreach (ValidValue x in List) if (x.Value == Convert.ToString(Index)) return x;
            throw new Exception("Valid Values - Value not found [" + Index + "]");
        }

        public IEnumerator GetEnumerator() { return List.GetEnumerator(); }
    }

    public class ValidValue
    {
        public string Value { get; internal set; }
        public string Description { get; internal set; }
    }

    #endregion

    #region data sources

    public class DataSources
    {
        internal DataSources(Form form)
        {
            UserDataSources = new UserDataSources();
            DBDataSources = new DBDataSources(form);
        }

        public UserDataSources UserDataSources { get; private set; }
        public DBDataSources DBDataSources { get; private set; }
    }

    public class UserDataSources : IEnumerable
    {
        private readonly List<UserDataSource> list = new List<UserDataSource>();

        public int Count { get { return list.Count; } }

        public UserDataSource Add(string UID, BoDataType DataType, int Length = 10)
        {
            foreach (UserDataSource u in list) if (u.UID == UID) throw new Exception("Data Source - Already exists [" + UID + "]");
            var n = new UserDataSource { UID = UID, DataType = DataType, Length = Length };
            list.Add(n);
            return n;
        }

        public UserDataSource Item(object Index)
        {
            if (Index is int) return list[(int)Index];
            foreach (UserDataSource u in list) if (u.UID == Convert.ToString(Index)) return u;
            throw new Exception("Data Source - Alias not found [" + Index + "]");
        }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>A form-level value; Value and ValueEx are the same text.</summary>
    public class UserDataSource
    {
        private string value = "";

        public string UID { get; internal set; }
        public BoDataType DataType { get; internal set; }
        public int Length { get; internal set; }
        public string Value { get { return value; } set { this.value = value ?? ""; } }
        public string ValueEx { get { return value; } set { this.value = value ?? ""; } }
    }

    public class DBDataSources : IEnumerable
    {
        private readonly Form form;
        private readonly List<DBDataSource> list = new List<DBDataSource>();

        internal DBDataSources(Form form) { this.form = form; }

        public int Count { get { return list.Count; } }

        public DBDataSource Add(string TableName)
        {
            foreach (DBDataSource d in list) if (d.TableName == TableName) throw new Exception("Data Source - Already exists [" + TableName + "]");
            var n = new DBDataSource(form.App, TableName);
            list.Add(n);
            return n;
        }

        public DBDataSource Item(object Index)
        {
            if (Index is int) return list[(int)Index];
            foreach (DBDataSource d in list) if (d.TableName == Convert.ToString(Index)) return d;
            throw new Exception("Data Source - Table not found [" + Index + "]");
        }

        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>A table of the company database; its fields' types come from that database.</summary>
    public class DBDataSource
    {
        internal DBDataSource(Application app, string tableName)
        {
            TableName = tableName;
            Fields = new Fields(app, tableName);
        }

        public string TableName { get; private set; }
        public Fields Fields { get; private set; }
    }

    public class Fields
    {
        private readonly Application app;
        private readonly string table;

        internal Fields(Application app, string table) { this.app = app; this.table = table; }

        /// <summary>The field of that alias: its type from CUFD (user fields), else from the column's type.</summary>
        public Field Item(object Index)
        {
            System.Data.DataTable t = app.Database.Data.Tables[table];
            string alias = Convert.ToString(Index);
            if (t == null || !t.Columns.Contains(alias)) throw new Exception("Data Source - Alias not found [" + table + "." + alias + "]");
            BoFieldsType type = BoFieldsType.ft_NotDefined;
            System.Data.DataTable cufd = app.Database.Data.Tables["CUFD"];
            if (cufd != null && alias.StartsWith("U_"))
                foreach (System.Data.DataRow r in cufd.Rows)
                {
                    string id = Convert.ToString(r["TableID"]);
                    if ((id == table || "@" + id == table) && Convert.ToString(r["AliasID"]) == alias.Substring(2))
                        switch (Convert.ToString(r["TypeID"]))
                        {
                            case "A": type = BoFieldsType.ft_AlphaNumeric; break;
                            case "M": type = BoFieldsType.ft_Text; break;
                            case "N": type = BoFieldsType.ft_Integer; break;
                            case "D": type = BoFieldsType.ft_Date; break;
                            case "B": type = BoFieldsType.ft_Float; break;
                        }
                }
            if (type == BoFieldsType.ft_NotDefined)
            {
                Type c = t.Columns[alias].DataType;
                if (c == typeof(string)) type = BoFieldsType.ft_AlphaNumeric;
                else if (c == typeof(DateTime)) type = BoFieldsType.ft_Date;
                else if (c == typeof(int) || c == typeof(short) || c == typeof(long)) type = BoFieldsType.ft_Integer;
                else type = BoFieldsType.ft_Float;
            }
            return new Field { Name = alias, Type = type };
        }
    }

    public class Field
    {
        public string Name { get; internal set; }
        public BoFieldsType Type { get; internal set; }
    }

    #endregion
}
