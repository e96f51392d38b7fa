// Stand-in for the platform Ixlelin.Framework, which can't be had: the services that the cost-line
// logic calls, doing their work on the platform's tables of stubs/ixlelin.sql. Only called members.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using Dot.StreamObject;

namespace Ixlelin.Framework
{
    public class LogisticException : Exception
    {
        public string Name;
        public string Logistic;
        public string Refx;

        public LogisticException(string name, string logistic, string refx) : base(name + ": " + logistic + " " + refx)
        {
            Name = name;
            Logistic = logistic;
            Refx = refx;
        }
    }

    /// <summary>Name to value; "" for a name not there.</summary>
    public class VContexts : Dictionary<string, string>
    {
        public VContexts() : base(StringComparer.OrdinalIgnoreCase) { }

        public VContexts(Dictionary<string, object> row) : this()
        {
            foreach (KeyValuePair<string, object> column in row) this[column.Key] = new XConvert().ToString(column.Value);
        }

        public new string this[string name]
        {
            get { string value; return TryGetValue(name, out value) && value != null ? value : ""; }
            set { base[name] = value; }
        }

        public string getValue(string name) { return this[name]; }

        public int getInteger(string name)
        {
            int value;
            return int.TryParse(this[name], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }

        public bool getBoolean(string name) { return IsTrue(this[name]); }

        public static bool IsTrue(string value)
        {
            return new[] { "Y", "YES", "1", "TRUE" }.Contains(value.Trim().ToUpperInvariant());
        }
    }

    public class XEventArgs
    {
        public string UDEF_CODE = "";
        public string Events = "";
        public string STATUS_CODE = "";
        public string Sender = "";
        public int Top;
        public VContexts Data = new VContexts();
    }

    public class XConvert : Business.BLogic
    {
        public string ToString(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture) ?? "";
        }

        public decimal ToDecimal(string value)
        {
            decimal result;
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out result) ? result : 0;
        }

        public string ToDateTimeString(DateTime value)
        {
            return value == DateTime.MinValue ? "" : value.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    public static class ZZTrace
    {
        public static bool IXLELIN_DEBUG_LOG;

        public static void Debug(string file, string message)
        {
            if (IXLELIN_DEBUG_LOG) Console.Error.WriteLine("DEBUG " + file + " " + message);
        }

        public static void Error(string file, object error)
        {
            Console.Error.WriteLine("ERROR " + file + " " + error);
        }
    }

    /// <summary>A result grid: declared columns, then rows of values, each with its key.</summary>
    public class Wxf
    {
        public List<AttributeMapping> Columns = new List<AttributeMapping>();
        public List<KeyValuePair<string, VContexts>> Rows = new List<KeyValuePair<string, VContexts>>();
        private VContexts _Row;
        public string PK_DATA = "";

        public void XDeclareStart() { Columns.Clear(); Rows.Clear(); }
        public void XDeclare(AttributeMapping column) { Columns.Add(column); }
        public void XDeclareFinal() { }
        public void AddNew() { _Row = new VContexts(); PK_DATA = ""; }
        public object this[string name] { set { _Row[name] = new XConvert().ToString(value); } }
        public void Update() { Rows.Add(new KeyValuePair<string, VContexts>(PK_DATA, _Row)); }
    }
}

namespace Ixlelin.Framework.Util
{
    public static class ZZGeneral
    {
        public static string Base64Encoder(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        public static string XRequest(string name)
        {
            HttpContext context = HttpContext.Current;
            return context == null ? "" : context.Request[name] ?? "";
        }

        private static string _DbName;

        /// <summary>The database file named by the setting DbName, from the application's folder; read once.</summary>
        public static string DbName()
        {
            return _DbName ?? (_DbName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ConfigurationManager.AppSettings["DbName"] ?? "ixlelin.db"));
        }
    }
}

namespace Ixlelin.Framework.Business
{
    public class BLogic
    {
        public StreamContext Trans;
        public string ZZLiveBlock = "";
        public string ZZLOGON_ID = "";
        public string UID_CODE = "";
        public string DbName = "";
    }

    public class ZZSetting : BLogic
    {
        public bool getBoolean(string code, string defaultValue)
        {
            List<Dictionary<string, object>> rows = Trans.Rows("SELECT SETTING_VALUE FROM ZZSETTING WHERE SETTING_CODE = @p0", code);
            return VContexts.IsTrue(rows.Count > 0 ? new VContexts(rows[0])["SETTING_VALUE"] : defaultValue);
        }
    }

    public class ZZDocsPermission : BLogic
    {
        public bool AccessRight(string uid, string logon, string role)
        {
            return Trans.Rows("SELECT 1 FROM ZZDOCS_AUTH WHERE UID_CODE = @p0 AND LOGON_ID = @p1 AND ROLE_CODE = @p2", uid, logon, role).Count > 0;
        }
    }

    /// <summary>The user's security codes on a table; lines are reached only when they carry them.</summary>
    public class ZZDataPermission : BLogic
    {
        public string TABLE_NAME = "";
        public VContexts ACCESS_AUTH = new VContexts();

        public void DataAccessRight()
        {
            List<Dictionary<string, object>> rows = Trans.Rows("SELECT * FROM ZZDATA_AUTH WHERE LOGON_ID = @p0 AND TABLE_NAME = @p1", ZZLOGON_ID, TABLE_NAME);
            ACCESS_AUTH = rows.Count > 0 ? new VContexts(rows[0]) : new VContexts();
        }

        public void AccessCondition(Condition condition)
        {
            for (int i = 1; i <= 6; i++) condition.Equals("ZSECURITY_CODE" + i, ACCESS_AUTH.getValue("SECURITY_CODE" + i));
        }

        public void UpdateCondition(Condition condition) { AccessCondition(condition); }
        public void DeleteCondition(Condition condition) { AccessCondition(condition); }
    }
}

namespace Ixlelin.Framework.Domain
{
    using Ixlelin.Framework.Business;

    public static class Util
    {
        public static bool IsNullOrEmpty(string value) { return string.IsNullOrEmpty(value); }
        public static bool IsNullOrEmpty(decimal value) { return value == 0; }
    }

    /// <summary>A row of ZZSTATUS_CHECK forbids an activity in a status of a group; its CAPTION says why.</summary>
    public class ZZStatusCheck : BLogic
    {
        public string Caption = "";

        public bool Validate(string group, string status, string activity)
        {
            List<Dictionary<string, object>> rows = Trans.Rows("SELECT CAPTION FROM ZZSTATUS_CHECK WHERE GROUP_CODE = @p0 AND STATUS_CODE = @p1 AND ATVT_CODE = @p2", group, status, activity);
            Caption = rows.Count > 0 ? new VContexts(rows[0])["CAPTION"] : "";
            return rows.Count == 0;
        }
    }

    /// <summary>The next number of a prefix, counted inside the caller's transaction.</summary>
    public class ZZHDKeyLib : BLogic
    {
        public string PREFIX_CODE = "";
        public string DT_NO = "";

        public void Process()
        {
            Trans.Execute("INSERT OR IGNORE INTO ZZHDKEY (PREFIX_CODE, LAST_NO) VALUES (@p0, 0)", PREFIX_CODE);
            Trans.Execute("UPDATE ZZHDKEY SET LAST_NO = LAST_NO + 1 WHERE PREFIX_CODE = @p0", PREFIX_CODE);
            long number = Convert.ToInt64(Trans.Rows("SELECT LAST_NO FROM ZZHDKEY WHERE PREFIX_CODE = @p0", PREFIX_CODE)[0]["LAST_NO"]);
            DT_NO = number.ToString("D10", CultureInfo.InvariantCulture);
        }
    }
}

namespace Ixlelin.Entity.Resolver
{
    using Ixlelin.Framework;
    using Ixlelin.Framework.Business;

    public class ZZCOLUMN : BLogic
    {
        public bool PK_COLUMN_BIT;

        public void getDefault(string table, string column)
        {
            PK_COLUMN_BIT = Trans.Rows("SELECT 1 FROM pragma_table_info(@p0) WHERE name = @p1 AND pk > 0", table, column).Count > 0;
        }
    }

    /// <summary>The values of ZZDEFAULT for a screen, given where a value is empty.</summary>
    public class ZZDefault : BLogic
    {
        private string Stored(string column)
        {
            List<Dictionary<string, object>> rows = Trans.Rows("SELECT DEFAULT_VALUE FROM ZZDEFAULT WHERE UID_CODE = @p0 AND COLUMN_NAME = @p1", UID_CODE, column);
            return rows.Count > 0 ? new VContexts(rows[0])["DEFAULT_VALUE"] : null;
        }

        public string getDefault(string column, string value)
        {
            return value != "" ? value : Stored(column) ?? value;
        }

        public decimal getDefault(string column, decimal value)
        {
            return value != 0 ? value : new XConvert().ToDecimal(Stored(column));
        }
    }
}

namespace Ixlelin.Framework.Export
{
    using Ixlelin.Framework.Business;

    public class ZZSQLStatement : BLogic
    {
        public int Restrict;
        public ZZQLite oZZQLite;

        /// <summary>Reads the query: its SELECT ... FROM text and its ORDER BY.</summary>
        public void Process(string usql)
        {
            VContexts query = new VContexts(Trans.Rows("SELECT * FROM ZZUSQL WHERE USQL_CODE = @p0", usql)[0]);
            oZZQLite = new ZZQLite(Trans, query["SQL_TEXT"], query["ORDER_TEXT"], Restrict);
        }
    }

    /// <summary>
    /// A query with where clauses added; a column reaches SQL only as one of the query's own columns,
    /// and a value only as a parameter.
    /// </summary>
    public class ZZQLite
    {
        private StreamContext _Trans;
        private string _Select;
        private string _Order;
        private int _Restrict;
        private List<string> _Where = new List<string>();
        private List<object> _Values = new List<object>();
        public List<AttributeMapping> AttributeMappings = new List<AttributeMapping>();
        public DbCommand SQLStatement;

        public ZZQLite(StreamContext trans, string select, string order, int restrict)
        {
            _Trans = trans;
            _Select = select;
            _Order = order;
            _Restrict = restrict;
            int from = select.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase);
            foreach (string column in select.Substring(7, from - 7).Split(','))
            {
                string[] parts = column.Trim().Split('.');
                AttributeMappings.Add(new AttributeMapping { TableName = parts[0], ColumnName = parts[parts.Length - 1] });
            }
        }

        private string Column(string name)
        {
            AttributeMapping found = AttributeMappings.FirstOrDefault(a =>
                string.Equals(name, a.ColumnName, StringComparison.OrdinalIgnoreCase)
                || string.Equals(name, a.TableName + "." + a.ColumnName, StringComparison.OrdinalIgnoreCase));
            return found == null ? null : found.TableName + "." + found.ColumnName;
        }

        private string Parameter(object value)
        {
            _Values.Add(value);
            return "@p" + (_Values.Count - 1);
        }

        /// <summary>The column equals the value; nothing when the value is empty.</summary>
        public void AddWhereClause(string column, string value)
        {
            if (value == "") return;
            string known = Column(column);
            _Where.Add(known == null ? "0 = 1" : known + " = " + Parameter(value));
        }

        /// <summary>
        /// kind "": the column contains the value; "ZZLOOKUP_ANY_COLUMN": any column of the ';' list does.
        /// A column that isn't the query's matches no row.
        /// </summary>
        public void AddXWhereClause(string kind, string columns, string value)
        {
            if (string.IsNullOrEmpty(columns) || string.IsNullOrEmpty(value)) return;
            string[] names = kind == "ZZLOOKUP_ANY_COLUMN" ? columns.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries) : new[] { columns };
            List<string> known = names.Select(Column).Where(c => c != null).ToList();
            if (known.Count == 0)
            {
                _Where.Add("0 = 1");
                return;
            }
            string parameter = Parameter(value);
            _Where.Add("(" + string.Join(" OR ", known.Select(c => "instr(" + c + ", " + parameter + ") > 0")) + ")");
        }

        public void Make()
        {
            string sql = _Select;
            if (_Where.Count > 0) sql += " WHERE " + string.Join(" AND ", _Where);
            if (_Order != "") sql += " ORDER BY " + _Order;
            if (_Restrict > 0) sql += " LIMIT " + _Restrict;
            SQLStatement = _Trans.Command(sql, _Values.ToArray());
        }
    }
}
