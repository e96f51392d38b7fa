// Stand-in for the web half of the platform Ixlelin.Framework, which can't be had: the action, the
// screen status, the shared tab values, the fields, lookup, grid and toolbar, and a Window that
// renders them as one plain HTML form on Mono's own System.Web. Also the sign-in stand-in
// (XLiveManagement), which only reads the user of a live block from the table ZZLIVE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using Dot.StreamObject;
using Dot.StreamObject.Extension;
using Ixlelin.Framework.Business;
using Ixlelin.Entity.Resolver;
using Ixlelin.Framework.Export;
using Ixlelin.Framework.Util;

namespace Ixlelin.Framework.View
{
    /// <summary>Splits "a|b" into pieces, each (Base64-decoded when asked) "name=value".</summary>
    public class Spliter
    {
        private string _Text;
        private VContexts _Values = new VContexts();
        public char Separator = '|';
        public char Separatorb = '=';
        public bool DecodeBase64;

        public Spliter(string text)
        {
            _Text = text ?? "";
        }

        public void Split()
        {
            foreach (string piece in _Text.Split(new[] { Separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                string pair = DecodeBase64 ? Encoding.UTF8.GetString(Convert.FromBase64String(piece)) : piece;
                int at = pair.IndexOf(Separatorb);
                if (at > 0) _Values[pair.Substring(0, at)] = pair.Substring(at + 1);
            }
        }

        public string this[string name]
        {
            get { return _Values[name]; }
        }
    }
}

namespace Ixlelin.Framework.UI
{
    /// <summary>The sign-in stand-in: the user (LOGON_ID, LOGON_LANG) of a live block, from ZZLIVE.</summary>
    public class XLiveManagement
    {
        private static XLiveManagement _Instance = new XLiveManagement();
        public string DbName = "";

        public static XLiveManagement getInstance() { return _Instance; }

        public VContexts this[string liveBlock]
        {
            get
            {
                StreamContext context = new StreamContext(DbName);
                try
                {
                    List<Dictionary<string, object>> rows = context.Rows("SELECT LOGON_ID, LOGON_LANG FROM ZZLIVE WHERE LIVE_BLOCK = @p0", liveBlock);
                    return rows.Count > 0 ? new VContexts(rows[0]) : new VContexts();
                }
                finally { context.Close(); }
            }
        }
    }

    /// <summary>Hands a request's event to its handler.</summary>
    public class BaseAction
    {
        public StreamContext Trans;
        public string DbName = "";
        public string ZZEventArgs = "";
        public string ZZVIEW_STATUS_CODE = "";

        public virtual void OnInit(HttpContext context) { }
        public virtual void Render(HtmlTextWriter writer) { }
        public virtual void OnRetrieve(string cDefined_Code) { }
        public virtual void OnDefault() { }
        public virtual void OnUpdate() { }
        public virtual void OnAddNew() { }
        public virtual void OnDelete() { }
        public virtual void OnUserDef(string cAction_Code, string cDefined_Code) { }

        public virtual void Process()
        {
            switch (ZZEventArgs)
            {
                case "ADDNEW": OnAddNew(); break;
                case "UPDATE": OnUpdate(); break;
                case "DELETE": OnDelete(); break;
                case "DEFAULT": OnDefault(); break;
                case "SAVE":
                    if (ZZVIEW_STATUS_CODE == "ADDNEW") OnAddNew();
                    else if (ZZVIEW_STATUS_CODE == "UPDATE") OnUpdate();
                    break;
                default:
                    int colon = ZZEventArgs.IndexOf(':');
                    if (colon > 0) OnUserDef(ZZEventArgs.Substring(0, colon), ZZEventArgs.Substring(colon + 1));
                    else OnRetrieve(ZZEventArgs);
                    break;
            }
        }
    }

    /// <summary>The screen status fields of a request; all but the events are posted back by Window.</summary>
    public class XStatus : VContexts
    {
        public void OnInit(HttpContext context)
        {
            foreach (string name in new[] { "ZZLiveBlock", "ZZEventArgs", "ZZEventStatus", "ZZEventStage", "ZZEventOpts",
                "ZZVIEW_STATUS_CODE", "ZZVIEW_STAGEU_CODE", "LOGON_LANG", "IsPostBack" })
                this[name] = context.Request[name] ?? "";
        }
    }

    /// <summary>Values shared by the tabs of one screen.</summary>
    public class WebPanels
    {
        private Dictionary<string, object> _Values = new Dictionary<string, object>();

        public string this[string uid, string key]
        {
            get { object value; return _Values.TryGetValue(uid + "/" + key, out value) ? value as string ?? "" : ""; }
            set { _Values[uid + "/" + key] = value; }
        }

        public void setValue(string uid, string key, VContexts value) { _Values[uid + "/" + key] = value; }

        public VContexts getVContexts(string uid, string key)
        {
            object value;
            return _Values.TryGetValue(uid + "/" + key, out value) ? value as VContexts ?? new VContexts() : new VContexts();
        }
    }

    /// <summary>The WebPanels kept in the browser's session; the order tab's number comes in as XPO_NO.</summary>
    public class dbTab : BLogic
    {
        public WebPanels Panels;

        public void Create()
        {
            HttpContext context = HttpContext.Current;
            Panels = (context == null || context.Session == null ? null : context.Session["WebPanels"] as WebPanels) ?? new WebPanels();
            if (context != null && context.Session != null) context.Session["WebPanels"] = Panels;
            if (context != null && context.Request["XPO_NO"] != null) Panels["UID02808A", "XPO_NO"] = context.Request["XPO_NO"];
        }
    }

    public class ZZCaptions
    {
        private VContexts _Captions = new VContexts();
        public string DbName = "";

        public void LoadCaption()
        {
            StreamContext context = new StreamContext(DbName);
            try
            {
                foreach (VContexts row in context.Rows("SELECT * FROM ZZCAPTION").Select(r => new VContexts(r)))
                    _Captions[row["UID_CODE"] + "/" + row["LABEL_ID"]] = row["CAPTION"];
            }
            finally { context.Close(); }
        }

        public string Caption(string uid, string label)
        {
            string caption = _Captions[uid + "/" + label];
            return caption == "" ? label : caption;
        }
    }

    /// <summary>A field. STATUS_CODE "" is editable always, a list only in those view statuses, "HIDDEN" hidden.</summary>
    public class AComponent
    {
        public string Name = "";
        public string Caption = "";
        public string Text = "";
        public string STATUS_CODE = "";
        public string OnBlurEvents = "";
        public bool Compulsory;
        public int Length;
        public int Height;
        public int Decimal_Point;
        public int COLSPAN;
        public int ROWSPAN;
        public int Index;
        public bool NEW_LINE;
        public bool NEW_CELL;
        public bool LINE_REVEAL;

        protected virtual string InputType { get { return "text"; } }
        protected virtual string Shown { get { return Text; } }

        public virtual string Html(string viewStatus)
        {
            if (STATUS_CODE == "HIDDEN") return Window.Hidden(Name, Text);
            bool editable = STATUS_CODE == "" || STATUS_CODE.Split(',').Contains(viewStatus);
            return "<label>" + HttpUtility.HtmlEncode(Caption) + (Compulsory ? " *" : "") + " " + Input(editable) + "</label>";
        }

        protected virtual string Input(bool editable)
        {
            return "<input type=\"" + InputType + "\" name=\"" + Name + "\" value=\"" + HttpUtility.HtmlAttributeEncode(Shown) + "\""
                + (Length > 0 ? " maxlength=\"" + Length + "\"" : "") + (editable ? "" : " readonly") + ">";
        }
    }

    public class WebTextBox : AComponent { }

    public class WebFloatBox : AComponent
    {
        protected override string Shown
        {
            get
            {
                decimal value;
                return decimal.TryParse(Text, NumberStyles.Number, CultureInfo.InvariantCulture, out value)
                    ? value.ToString("F" + Decimal_Point, CultureInfo.InvariantCulture) : Text;
            }
        }
    }

    public class WebDateBox : AComponent
    {
        protected override string InputType { get { return "date"; } }
    }

    public class WebCheckBox : AComponent
    {
        protected override string Input(bool editable)
        {
            return "<input type=\"checkbox\" name=\"" + Name + "\" value=\"Y\"" + (VContexts.IsTrue(Text) ? " checked" : "") + (editable ? "" : " disabled") + ">";
        }
    }

    public class WebCaption : AComponent
    {
        protected override string Input(bool editable)
        {
            return "<span id=\"" + Name + "\">" + HttpUtility.HtmlEncode(Text) + "</span>";
        }
    }

    public class WebHideBox : AComponent { }

    public class XForm
    {
        public string UID_CODE = "";
        public string DbName = "";
        public List<AComponent> Objects = new List<AComponent>();
        public List<AComponent> AuthObjects = new List<AComponent>();

        public void AddObject(AComponent component) { Objects.Add(component); }
        public void AuthObject(AComponent component) { AuthObjects.Add(component); }
        public void AddXDepend(List<string> depends) { }
    }

    public class XOption : BLogic { }

    public class XDepend : BLogic
    {
        public List<string> Depends = new List<string>();
        public void Process() { }
    }

    /// <summary>The screen's user-defined fields (ZZCDF rows), in ORDINAL order.</summary>
    public class ZZCDF : BLogic
    {
        public List<VContexts> ZZCDFS = new List<VContexts>();

        public void Process()
        {
            ZZCDFS = Trans.Rows("SELECT * FROM ZZCDF WHERE UID_CODE = @p0 ORDER BY ORDINAL", UID_CODE).Select(r => new VContexts(r)).ToList();
        }
    }

    /// <summary>The column choice of the quick lookup: options in the order added.</summary>
    public class WebOption
    {
        public string Name = "";
        public string Text = "";
        public string STATUS_CODE = "";
        public string VIEW_STATUS_CODE = "";
        public List<KeyValuePair<string, string>> Options = new List<KeyValuePair<string, string>>();

        public void Add(string value, string caption) { Options.Add(new KeyValuePair<string, string>(value, caption)); }
    }

    public class WebLookup : BLogic
    {
        public string Name = "Txt_Quick_Find";
        public string Text = "";
        public string UGET_CODE = "";
        public WebOption XWebOption = new WebOption();
    }

    /// <summary>The buttons shown: rows of ZZBTNS.</summary>
    public class WebBTNS : List<VContexts> { }

    /// <summary>The buttons of the button sets in BTNS_CODE (';' between them) that DATA_STATUS_CODE allows.</summary>
    public class ZZBTNS : BLogic
    {
        public string BTNS_CODE = "";
        public string BTN_CLASS_CODE = "";
        public string DATA_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public WebBTNS BTNS;

        public void Process()
        {
            BTNS = new WebBTNS();
            foreach (string code in BTNS_CODE.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                BTNS.AddRange(Trans.Rows("SELECT * FROM ZZBTNS WHERE BTNS_CODE = @p0 AND (@p1 = '' OR BTN_CLASS_CODE = @p1) ORDER BY ORDINAL", code, BTN_CLASS_CODE)
                    .Select(r => new VContexts(r))
                    .Where(b => b["DATA_STATUS"] == "" || b["DATA_STATUS"].Split(',').Contains(DATA_STATUS_CODE)));
        }
    }

    public class dbToolbar : ZZBTNS
    {
        public WebBTNS XWebBTNS { get { return BTNS; } }
    }

    /// <summary>The grid: the query's rows a page at a time, each picking its record by its key.</summary>
    public class WebCellsPanel : BLogic
    {
        public string ZZMUKI_EDITION = "";
        public string Name = "";
        public string USQL_CODE = "";
        public string STATUS_CODE = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public string ZZEventArgs = "";
        public string Pointer_Value = "";
        public bool IsRender;
        public bool WxfLook_Up;
        public int PageSize = 15;
        public int Page;
        public bool HasNextPage;
        public VContexts VIEW_STATUS = new VContexts();
        public Wxf Wxf = new Wxf();
        private List<string[]> _Clauses = new List<string[]>();

        public void OnInit(HttpContext context)
        {
            int.TryParse(context.Request["ZZPage"], out Page);
            ZZLOGON_ID = XLiveManagement.getInstance()[context.Request["ZZLiveBlock"] ?? ""].getValue("LOGON_ID");
        }

        public void AddSimpleWhereClause(string table, string column, string value)
        {
            _Clauses.Add(new[] { "=", table + "." + column, value });
        }

        public void AddXWhereClause(string kind, string columns, string value)
        {
            _Clauses.Add(new[] { kind, columns, value });
        }

        /// <summary>Reads the page of lines; none for a user without the ACCESS right on the screen.</summary>
        public void Process()
        {
            ZZDocsPermission permission = new ZZDocsPermission();
            permission.Trans = Trans;
            if (!permission.AccessRight(UID_CODE, ZZLOGON_ID, "ACCESS")) return;
            ZZSQLStatement statement = new ZZSQLStatement();
            statement.Trans = Trans;
            statement.Restrict = (Page + 1) * PageSize + 1;
            statement.Process(USQL_CODE);
            ZZQLite query = statement.oZZQLite;
            foreach (string[] clause in _Clauses)
            {
                if (clause[0] == "=") query.AddWhereClause(clause[1], clause[2]);
                else query.AddXWhereClause(clause[0], clause[1], clause[2]);
            }
            query.Make();

            Wxf.XDeclareStart();
            query.AttributeMappings.ForEach(Wxf.XDeclare);
            Wxf.XDeclareFinal();
            ZZCOLUMN key = new ZZCOLUMN();
            key.Trans = Trans;
            List<bool> isKey = query.AttributeMappings.Select(c => { key.getDefault(c.TableName, c.ColumnName); return key.PK_COLUMN_BIT; }).ToList();
            QueryRows rows = new QueryRows(Trans);
            rows.CommandText = query.SQLStatement;
            rows.Open();
            for (int n = 0; !rows.EOF; rows.MoveNext(), n++)
            {
                if (n < Page * PageSize) continue;
                if (n == (Page + 1) * PageSize) { HasNextPage = true; break; }
                Wxf.AddNew();
                List<string> keys = new List<string>();
                for (int i = 0; i < query.AttributeMappings.Count; i++)
                {
                    AttributeMapping column = query.AttributeMappings[i];
                    Wxf[column.Name] = rows[i];
                    if (isKey[i]) keys.Add(ZZGeneral.Base64Encoder(column.ColumnName + "=" + rows[i]));
                }
                Wxf.PK_DATA = string.Join("|", keys);
                Wxf.Update();
            }
            rows.Close();
        }
    }

    /// <summary>The page: one HTML form with the exceptions, toolbar, lookup, fields, grid and status.</summary>
    public class Window : BLogic
    {
        private WebLookup _Lookup;
        private XForm _Form;
        private WebCellsPanel _Grid;
        private WebBTNS _Buttons = new WebBTNS();
        private ZZCaptions _Captions = new ZZCaptions();
        private string _Path = "";
        public string LOGON_LANG = "";
        public string VIEW_STATUS_CODE = "";
        public string VIEW_STAGEU_CODE = "";
        public string Template = "";
        public XStatus WindowsStatus = new XStatus();
        public List<LogisticException> Exceptions = new List<LogisticException>();

        public void AddPanels(WebPanels panels) { }
        public void AddLookUp(WebLookup lookup) { _Lookup = lookup; }
        public void AddWebForm(XForm form) { _Form = form; }
        public void AddWxfPanel(WebCellsPanel grid) { _Grid = grid; }
        public void AddToolBar(WebBTNS buttons) { _Buttons = buttons; }

        /// <summary>Loads the posted values into the fields (none for New), the lookup and its column choice.</summary>
        public void OnInit(HttpContext context)
        {
            HttpRequest request = context.Request;
            _Path = request.Path;
            if (request["ZZEventArgs"] != "DEFAULT")
                foreach (AComponent component in _Form.Objects.Concat(_Form.AuthObjects))
                    if (request[component.Name] != null) component.Text = request[component.Name];
            _Lookup.Text = request[_Lookup.Name] ?? "";
            WebOption option = _Lookup.XWebOption;
            option.Text = request[option.Name] ?? (option.Options.Count > 0 ? option.Options[0].Key : "");
        }

        public static string Hidden(string name, string value)
        {
            return "<input type=\"hidden\" name=\"" + name + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\">";
        }

        private string Button(string name, string value, string action, string caption)
        {
            return "<button type=\"submit\" name=\"" + name + "\" value=\"" + HttpUtility.HtmlAttributeEncode(value) + "\""
                + (action == null ? "" : " formaction=\"" + HttpUtility.HtmlAttributeEncode(_Path + "?" + action) + "\"") + ">"
                + HttpUtility.HtmlEncode(caption) + "</button>";
        }

        public void Render(HtmlTextWriter writer)
        {
            _Captions.DbName = DbName;
            _Captions.LoadCaption();
            StringBuilder html = new StringBuilder();
            html.Append("<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>" + UID_CODE + "</title></head><body>");
            html.Append("<form method=\"post\" action=\"" + HttpUtility.HtmlAttributeEncode(_Path) + "\">");
            foreach (LogisticException ex in Exceptions)
                html.Append("<p class=\"ZZException\">" + HttpUtility.HtmlEncode(_Captions.Caption(UID_CODE, "lbl_" + ex.Name) + ": "
                    + _Captions.Caption(UID_CODE, ex.Logistic) + " " + ex.Refx) + "</p>");

            html.Append("<div class=\"ZZToolbar\">");
            foreach (VContexts button in _Buttons)
                html.Append(Button("ZZEventArgs", button["EVENT_ARGS"], "ZZEventStatus=" + button["EVENT_STATUS"], _Captions.Caption(UID_CODE, button["LABEL_ID"])));
            html.Append("</div><div class=\"ZZLookup\">");
            WebOption option = _Lookup.XWebOption;
            html.Append("<select name=\"" + option.Name + "\">");
            foreach (KeyValuePair<string, string> choice in option.Options)
                html.Append("<option value=\"" + HttpUtility.HtmlAttributeEncode(choice.Key) + "\"" + (choice.Key == option.Text ? " selected" : "") + ">"
                    + HttpUtility.HtmlEncode(choice.Value) + "</option>");
            html.Append("</select>");
            html.Append("<input type=\"text\" name=\"" + _Lookup.Name + "\" value=\"" + HttpUtility.HtmlAttributeEncode(_Lookup.Text) + "\">");
            html.Append(Button("ZZEventArgs", "LOOKUP", "ZZEventStatus=VIEW", _Captions.Caption(UID_CODE, "lbl_LOOKUP")) + "</div>");

            html.Append("<div class=\"ZZForm\">");
            foreach (AComponent component in _Form.Objects.OrderBy(c => c.Index))
                html.Append("<div>" + component.Html(VIEW_STATUS_CODE) + "</div>");
            html.Append("</div><fieldset class=\"ZZAuth\">");
            foreach (AComponent component in _Form.AuthObjects)
                html.Append("<div>" + component.Html(VIEW_STATUS_CODE) + "</div>");
            html.Append("</fieldset>");

            if (_Grid != null)
            {
                html.Append("<table class=\"ZZGrid\"><tr><th></th>");
                foreach (AttributeMapping column in _Grid.Wxf.Columns)
                    html.Append("<th>" + HttpUtility.HtmlEncode(_Captions.Caption(UID_CODE, "lbl_" + column.Name)) + "</th>");
                html.Append("</tr>");
                foreach (KeyValuePair<string, VContexts> row in _Grid.Wxf.Rows)
                {
                    bool pointer = row.Key == _Grid.Pointer_Value;
                    html.Append("<tr" + (pointer ? " class=\"ZZPointer\"" : "") + "><td>"
                        + Button("ZZEventOpts", row.Key, "ZZEventArgs=PICKUP&ZZEventStatus=VIEW", pointer ? ">" : "+") + "</td>");
                    foreach (AttributeMapping column in _Grid.Wxf.Columns)
                        html.Append("<td>" + HttpUtility.HtmlEncode(row.Value[column.Name]) + "</td>");
                    html.Append("</tr>");
                }
                html.Append("</table>");
                if (_Grid.HasNextPage) html.Append(Button("ZZPage", (_Grid.Page + 1).ToString(), null, _Captions.Caption(UID_CODE, "lbl_NEXT_PAGE")));
            }

            foreach (KeyValuePair<string, string> status in WindowsStatus)
                if (!status.Key.StartsWith("ZZEvent") && status.Key != "IsPostBack") html.Append(Hidden(status.Key, status.Value));
            html.Append(Hidden("IsPostBack", "Y"));
            html.Append("</form></body></html>");
            writer.Write(html.ToString());
        }
    }
}
