/*
 * Test harness that rebuilds the database file from the SQL scripts, then either drives
 * UID02808CPage through a fake HttpContext or calls UID02808CM directly. Page helpers turn the
 * returned HTML into form posts, fields, messages and grid rows. All tests share one database
 * file, the static _Model and HttpContext.Current, so parallel test runs are turned off below.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.SessionState;
using Dot.StreamObject;
using Ixlelin.Framework;
using Ixlelin.Framework.Util;
using Ixlelin.UserPanel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test gets a fresh database made from the shipped .sql files; it opens the page as
    /// UID02808CPage serves it, in one browser session, or calls UID02808CM as UID02808CUI does.
    /// </summary>
    public class Page
    {
        /// <summary>
        /// One session container per Page instance, so successive Open and Press calls share
        /// session state the way one browser does.
        /// </summary>
        private HttpSessionStateContainer _Session = new HttpSessionStateContainer("test", new SessionStateItemCollection(),
            new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);

        public Page()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "stubs", "ixlelin.sql"))) root = Path.GetDirectoryName(root.TrimEnd('/'));
            File.Delete(ZZGeneral.DbName());
            // Both scripts are run together as a single command on a new, empty file.
            Sql(File.ReadAllText(Path.Combine(root, "stubs", "ixlelin.sql")) + File.ReadAllText(Path.Combine(root, "src", "UID02808C.sql")));
        }

        public object Sql(string sql, params object[] values)
        {
            StreamContext context = new StreamContext(ZZGeneral.DbName());
            try
            {
                List<Dictionary<string, object>> rows = context.Rows(sql, values);
                return rows.Count > 0 ? rows[0].Values.First() : null;
            }
            finally { context.Close(); }
        }

        /// <summary>A line added directly, with the sign-in user's security codes unless others are given.</summary>
        public void Line(string poDmi, string poNo, string name01, string name02 = "", string code1 = "HQ")
        {
            // Amount 10 and ZSECURITY_CODE2 'PUR' are fixed; only code1 varies, and it defaults to
            // HQ.
            Sql("INSERT INTO PORMITM (PO_DMI, PO_NO, MITEM_NAME01, MITEM_NAME02, MITEM_AMT, ZSECURITY_CODE1, ZSECURITY_CODE2) VALUES (@p0, @p1, @p2, @p3, 10, @p4, 'PUR')",
                poDmi, poNo, name01, name02, code1);
        }

        public string Open(string query)
        {
            StringWriter output = new StringWriter();
            // The response writes into output, so the rendered page is returned as a string.
            HttpContext context = new HttpContext(new HttpRequest("", "http://localhost/UID02808C.aspx", query), new HttpResponse(output));
            SessionStateUtility.AddHttpSessionStateToContext(context, _Session);
            HttpContext.Current = context;
            new UID02808CPage().ProcessRequest(context);
            return output.ToString();
        }

        /// <summary>Posts the page's form as a browser does when the button with that value is pressed.</summary>
        public string Press(string html, string button, params string[] changes)
        {
            // Group 1 captures the button's name and group 2 the query part of its formaction, if
            // any; the label is attribute-encoded so that it matches the HTML.
            Match pressed = Regex.Match(html, "<button type=\"submit\" name=\"(\\w+)\" value=\"" + Regex.Escape(HttpUtility.HtmlAttributeEncode(button))
                + "\"(?: formaction=\"[^?\"]*\\?([^\"]*)\")?");
            Assert(pressed.Success, "no button " + button);
            // Two inputs with the same name would make ToDictionary throw.
            Dictionary<string, string> form = Regex.Matches(html, "<input type=\"(?:text|hidden|date)\" name=\"(\\w+)\" value=\"([^\"]*)\"").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => HttpUtility.HtmlDecode(m.Groups[2].Value));
            Match choice = Regex.Match(html, "<option value=\"([^\"]*)\" selected");
            // Only the first selected option is taken, and it is always posted as Txt_Quick_Field.
            if (choice.Success) form["Txt_Quick_Field"] = HttpUtility.HtmlDecode(choice.Groups[1].Value);
            // The name ends at the first '=' and the value is everything after it, so "Txt_A=x=y"
            // sets Txt_A to "x=y".
            foreach (string change in changes) form[change.Split('=')[0]] = change.Substring(change.IndexOf('=') + 1);
            form[pressed.Groups[1].Value] = button;
            // With no formaction, group 2 is empty and the query starts with "&".
            return Open(HttpUtility.HtmlDecode(pressed.Groups[2].Value) + "&" + string.Join("&", form.Select(f => f.Key + "=" + HttpUtility.UrlEncode(f.Value))));
        }

        public static string Field(string html, string name)
        {
            // One of the two groups is always empty, so joining them yields whichever alternative
            // matched, either an input value or a span's text.
            Match field = Regex.Match(html, "name=\"" + name + "\" value=\"([^\"]*)\"|<span id=\"" + name + "\">([^<]*)<");
            Assert(field.Success, "no field " + name);
            return HttpUtility.HtmlDecode(field.Groups[1].Value + field.Groups[2].Value);
        }

        public static List<string> Messages(string html)
        {
            return Regex.Matches(html, "<p class=\"ZZException\">([^<]*)</p>").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value)).ToList();
        }

        /// <summary>The grid's lines as their PO_DMI, the marked one with a leading '>'.</summary>
        public static List<string> Grid(string html)
        {
            // The third cell of each row is taken as PO_DMI; for example, a result of
            // "0000000001", ">0000000002" means the second row has class ZZPointer.
            return Regex.Matches(html, "<tr( class=\"ZZPointer\")?><td>.*?</td><td>[^<]*</td><td>([^<]*)</td>").Cast<Match>()
                .Select(m => (m.Groups[1].Success ? ">" : "") + m.Groups[2].Value).ToList();
        }

        private static void Assert(bool condition, string message)
        {
            // Throwing XunitException makes a helper failure show as an ordinary test failure
            // carrying this message.
            if (!condition) throw new Xunit.Sdk.XunitException(message);
        }

        private static UID02808CM _Model;

        /// <summary>The model as UID02808CUI.Process sets it up, for the sign-in user unless another is given.</summary>
        public static UID02808CM Model(string logon = "demo")
        {
            // The previous model's context is closed first, so only one model connection stays
            // open.
            if (_Model != null) _Model.Trans.Close();
            UID02808CM model = _Model = new UID02808CM();
            model.Trans = new StreamContext(ZZGeneral.DbName());
            // Makes the model's work run inside an open transaction that Commit ends.
            model.Trans.Writeable = true;
            model.ZZLiveBlock = "LB-DEMO";
            model.ZZLOGON_ID = logon;
            model.Initialize();
            return model;
        }

        public static void Commit(UID02808CM model)
        {
            model.Trans.Commit();
            // Commit ends the transaction, so a new one is opened right away to keep the model
            // writable.
            model.Trans.Writeable = true;
        }

        public static UID02808CE Entity(string poNo, string name01, decimal amount, string name02 = "", string poDmi = "")
        {
            UID02808CE entity = new UID02808CE();
            entity.PO_NO = poNo;
            entity.MITEM_NAME01 = name01;
            entity.MITEM_NAME02 = name02;
            entity.MITEM_AMT = amount;
            entity.PO_DMI = poDmi;
            return entity;
        }

        /// <summary>Retrieves as UID02808CUI.OnRetrieve calls it; data are name, value pairs.</summary>
        public static UID02808CE Retrieve(UID02808CM model, string code, UID02808CE entity, params string[] data)
        {
            XEventArgs args = new XEventArgs();
            args.UDEF_CODE = code;
            // Data must come in name, value pairs; for example, "LOOKUP_DATA", "Freight" sets
            // Data["LOOKUP_DATA"] to "Freight".
            for (int i = 0; i < data.Length; i += 2) args.Data[data[i]] = data[i + 1];
            return model.Retrieves(args, entity);
        }
    }
}
