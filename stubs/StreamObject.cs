// Stand-in for the ORM Dot.StreamObject, which can't be had: maps the entities' AttributeMapping
// properties onto one SQLite file through Mono.Data.Sqlite. Only the members the project calls.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace Dot.StreamObject
{
    [AttributeUsage(AttributeTargets.Property)]
    public class AttributeMapping : Attribute
    {
        public string TableName { get; set; }
        public string ColumnName { get; set; }
        private string _Name;
        public string Name { get { return _Name ?? ColumnName; } set { _Name = value; } }
    }

    public class EntityObject
    {
        public bool Verified { get; set; }
    }

    public class StreamContext
    {
        private SqliteConnection _Connection;
        private SqliteTransaction _Transaction;

        public StreamContext(string dbName)
        {
            _Connection = new SqliteConnection("Data Source=" + dbName);
            _Connection.Open();
        }

        public bool Writeable
        {
            get { return _Transaction != null; }
            set { if (value && _Transaction == null) _Transaction = _Connection.BeginTransaction(); }
        }

        public void Commit()
        {
            if (_Transaction != null) _Transaction.Commit();
            _Transaction = null;
        }

        public void RollBack()
        {
            if (_Transaction != null) _Transaction.Rollback();
            _Transaction = null;
        }

        public void Close()
        {
            RollBack();
            _Connection.Close();
        }

        /// <summary>A command on this context's connection and transaction; values go in as parameters.</summary>
        public SqliteCommand Command(string sql, params object[] values)
        {
            SqliteCommand cmd = _Connection.CreateCommand();
            cmd.Transaction = _Transaction;
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            return cmd;
        }

        public List<Dictionary<string, object>> Rows(string sql, params object[] values)
        {
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            using (SqliteCommand cmd = Command(sql, values))
            using (DbDataReader reader = cmd.ExecuteReader())
                while (reader.Read())
                {
                    Dictionary<string, object> row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                    for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.GetValue(i);
                    rows.Add(row);
                }
            return rows;
        }

        public int Execute(string sql, params object[] values)
        {
            using (SqliteCommand cmd = Command(sql, values)) return cmd.ExecuteNonQuery();
        }

        public EntityObject RetrieveEntity(CriteriaRetrieve criteria)
        {
            int top = criteria.Top;
            criteria.Top = 1;
            List<EntityObject> found = Retrieve(criteria);
            criteria.Top = top;
            return found.FirstOrDefault();
        }

        public List<T> RetrieveEntitys<T>(CriteriaRetrieve criteria) where T : EntityObject
        {
            return Retrieve(criteria).Cast<T>().ToList();
        }

        public void RetrieveEntity(EntityObject entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType(), this);
            List<Dictionary<string, object>> rows = Rows("SELECT * FROM " + map.Table + " WHERE " + map.Key + " = @p0", map.KeyValue(entity));
            if (rows.Count > 0) map.Fill(entity, rows[0]);
        }

        public void SaveChanges(EntityObject entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType(), this);
            List<string> columns = map.Columns.Keys.ToList();
            object[] values = columns.Select(c => map.Value(entity, c)).Concat(new[] { map.KeyValue(entity) }).ToArray();
            if (entity.Verified)
                Execute("UPDATE " + map.Table + " SET " + string.Join(", ", columns.Select((c, i) => c + " = @p" + i))
                    + " WHERE " + map.Key + " = @p" + columns.Count, values);
            else
                Execute("INSERT INTO " + map.Table + " (" + string.Join(", ", columns) + ") VALUES ("
                    + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", values);
            entity.Verified = true;
        }

        public void DeleteEntity(EntityObject entity)
        {
            EntityMap map = EntityMap.Of(entity.GetType(), this);
            Execute("DELETE FROM " + map.Table + " WHERE " + map.Key + " = @p0", map.KeyValue(entity));
        }

        private List<EntityObject> Retrieve(CriteriaRetrieve criteria)
        {
            EntityMap map = EntityMap.Of(criteria.EntityType, this);
            List<object> values = new List<object>();
            string where = criteria.Root.Sql(map, values);
            string sql = "SELECT * FROM " + map.Table + (where == "" ? "" : " WHERE " + where);
            if (criteria.Orders.Count > 0)
                sql += " ORDER BY " + string.Join(", ", criteria.Orders.Select(o => map.Column(o.Key) + (o.Value ? " ASC" : " DESC")));
            if (criteria.Top > 0) sql += " LIMIT " + criteria.Top;
            return Rows(sql, values.ToArray()).Select(row =>
            {
                EntityObject entity = (EntityObject)Activator.CreateInstance(criteria.EntityType);
                map.Fill(entity, row);
                return entity;
            }).ToList();
        }
    }

    /// <summary>An entity type's table, mapped columns and key (the table's primary key).</summary>
    public class EntityMap
    {
        public string Table;
        public string Key;
        public Dictionary<string, PropertyInfo> Columns = new Dictionary<string, PropertyInfo>(StringComparer.OrdinalIgnoreCase);

        public static EntityMap Of(Type type, StreamContext context)
        {
            EntityMap map = new EntityMap();
            foreach (PropertyInfo property in type.GetProperties())
            {
                AttributeMapping mapping = property.GetCustomAttribute<AttributeMapping>();
                if (mapping == null) continue;
                map.Table = mapping.TableName;
                map.Columns[mapping.ColumnName] = property;
            }
            map.Key = context.Rows("SELECT name FROM pragma_table_info(@p0) WHERE pk > 0", map.Table)
                .Select(r => (string)r["name"]).First(map.Columns.ContainsKey);
            return map;
        }

        /// <summary>A column named bare or with its table, matched against the mapped columns.</summary>
        public string Column(string name)
        {
            string bare = name.StartsWith(Table + ".", StringComparison.OrdinalIgnoreCase) ? name.Substring(Table.Length + 1) : name;
            if (!Columns.ContainsKey(bare)) throw new ArgumentException("Unknown column " + name + " of " + Table);
            return bare;
        }

        public object Value(EntityObject entity, string column)
        {
            return Columns[column].GetValue(entity);
        }

        public object KeyValue(EntityObject entity)
        {
            return Value(entity, Key);
        }

        public void Fill(EntityObject entity, Dictionary<string, object> row)
        {
            foreach (KeyValuePair<string, PropertyInfo> column in Columns)
            {
                object value;
                if (row.TryGetValue(column.Key, out value) && !(value is DBNull))
                    column.Value.SetValue(entity, Convert.ChangeType(value, column.Value.PropertyType, CultureInfo.InvariantCulture));
            }
            entity.Verified = true;
        }
    }

    public class CriteriaRetrieve
    {
        public Type EntityType;
        public int Top;
        public Condition Root = new Condition();
        public List<KeyValuePair<string, bool>> Orders = new List<KeyValuePair<string, bool>>();

        public CriteriaRetrieve(Type entityType)
        {
            EntityType = entityType;
        }

        public Condition NewCondition()
        {
            return Root;
        }

        public void OrderBy(string column, bool ascending)
        {
            Orders.Add(new KeyValuePair<string, bool>(column, ascending));
        }
    }

    /// <summary>
    /// Terms joined with AND; the nested groups joined with OR, and as one group with AND to the terms.
    /// </summary>
    public class Condition
    {
        private List<KeyValuePair<string, string[]>> _Terms = new List<KeyValuePair<string, string[]>>();
        private List<Condition> _Groups = new List<Condition>();

        public void Equals(string column, object value) { Add(column, "{0} = {1}", value); }
        public void GreaterThan(string column, object value) { Add(column, "{0} > {1}", value); }
        public void LessThan(string column, object value) { Add(column, "{0} < {1}", value); }
        public void Expression(string column, string text) { Add(column, "instr({0}, {1}) > 0", text); }

        public Condition NewCondition()
        {
            Condition group = new Condition();
            _Groups.Add(group);
            return group;
        }

        private void Add(string column, string format, object value)
        {
            if (column != "") _Terms.Add(new KeyValuePair<string, string[]>(column, new[] { format, XValue(value) }));
        }

        private static string XValue(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public string Sql(EntityMap map, List<object> values)
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, string[]> term in _Terms)
            {
                values.Add(term.Value[1]);
                parts.Add(string.Format(term.Value[0], map.Column(term.Key), "@p" + (values.Count - 1)));
            }
            List<string> groups = _Groups.Select(g => g.Sql(map, values)).Where(s => s != "").ToList();
            if (groups.Count > 0) parts.Add("(" + string.Join(" OR ", groups) + ")");
            return string.Join(" AND ", parts.Select(p => "(" + p + ")"));
        }
    }
}

namespace Dot.StreamObject.Extension
{
    /// <summary>Reads the rows of a statement made by ZZQLite, its values bound as parameters.</summary>
    public class QueryRows
    {
        private DbDataReader _Reader;
        private int _Read;
        public DbCommand CommandText;
        public int Top;
        public bool EOF = true;

        public QueryRows(StreamContext trans)
        {
        }

        public void Open()
        {
            _Reader = CommandText.ExecuteReader();
            _Read = 0;
            MoveNext();
        }

        public object this[int column]
        {
            get { return _Reader.GetValue(column); }
        }

        public void MoveNext()
        {
            EOF = (Top > 0 && _Read >= Top) || !_Reader.Read();
            _Read++;
        }

        public void Close()
        {
            _Reader.Close();
        }
    }
}
