// Stand-in for Devart LinqConnect's DataContext over the SQLite layer (Devart.Data.SQLite): loads mapped
// rows (one object per row within a context), tracks them, writes inserts, updates and deletes in one
// transaction on SubmitChanges, and runs the program's own SQL (ExecuteQuery, ExecuteCommand).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Devart.Data.Linq.Mapping;

namespace Devart.Data.Linq
{
	public interface IExecuteResult
	{
		object ReturnValue { get; }
	}

	public class ForeignKeyReferenceAlreadyHasValueException : InvalidOperationException
	{
		public ForeignKeyReferenceAlreadyHasValueException()
			: base("The key is set through its reference, which already has a value.")
		{
		}
	}

	/// <summary>Queries are not compiled here; registering a context only gives its cache object.</summary>
	public sealed class CompiledQueryCache
	{
		private CompiledQueryCache()
		{
		}

		public static CompiledQueryCache RegisterDataContext(Type dataContextType)
		{
			return new CompiledQueryCache();
		}
	}

	public sealed class ChangeSet
	{
		internal ChangeSet(IList<object> inserts)
		{
			Inserts = inserts;
		}

		public IList<object> Inserts { get; }
	}

	public class DataContext : IDisposable
	{
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		private readonly IDbConnection connection;
		private readonly bool ownsConnection;
		private readonly MappingSource mapping;
		private IDbTransaction transaction;
		private readonly Dictionary<Type, object> tables = new Dictionary<Type, object>();
		private readonly Dictionary<Type, Dictionary<string, object>> identity = new Dictionary<Type, Dictionary<string, object>>();
		/// <summary>Each loaded or saved entity with its column values as last read or written.</summary>
		private readonly Dictionary<object, object[]> tracked = new Dictionary<object, object[]>(ReferenceComparer.Instance);
		private readonly List<object> inserts = new List<object>();
		private readonly HashSet<object> deletes = new HashSet<object>(ReferenceComparer.Instance);
		/// <summary>Entities deleted by this context, which are never inserted again.</summary>
		private readonly HashSet<object> deleted = new HashSet<object>(ReferenceComparer.Instance);
		private readonly Dictionary<Type, int> depths = new Dictionary<Type, int>();

		public DataContext(string connection, MappingSource mapping)
			: this(new Devart.Data.SQLite.SQLiteConnection(connection), mapping)
		{
			ownsConnection = true;
		}

		public DataContext(IDbConnection connection, MappingSource mapping)
		{
			this.connection = connection;
			this.mapping = mapping;
		}

		public Table<TEntity> GetTable<TEntity>() where TEntity : class
		{
			object table;
			if (!tables.TryGetValue(typeof(TEntity), out table))
			{
				tables[typeof(TEntity)] = table = new Table<TEntity>(this);
			}
			return (Table<TEntity>)table;
		}

		/// <summary>Runs the query with {n} bound as parameters, onto a result class or a scalar.</summary>
		public IEnumerable<TResult> ExecuteQuery<TResult>(string query, params object[] parameters)
		{
			Type type = typeof(TResult);
			Type plain = Nullable.GetUnderlyingType(type) ?? type;
			bool scalar = plain.IsPrimitive || plain.IsEnum || plain == typeof(string) || plain == typeof(decimal) || plain == typeof(DateTime) || plain == typeof(Guid);
			var results = new List<TResult>();
			using (IDbCommand command = Command(Placeholders(query), parameters))
			using (IDataReader reader = command.ExecuteReader())
			{
				var setters = Enumerable.Range(0, scalar ? 0 : reader.FieldCount).Select(i => Setter(type, reader.GetName(i))).ToArray();
				while (reader.Read())
				{
					if (scalar)
					{
						results.Add((TResult)ToClr(reader.GetValue(0), type));
						continue;
					}
					object row = Activator.CreateInstance(type);
					for (int i = 0; i < setters.Length; i++)
					{
						setters[i]?.Invoke(row, reader.GetValue(i));
					}
					results.Add((TResult)row);
				}
			}
			return results;
		}

		public int ExecuteCommand(string command, params object[] parameters)
		{
			using (IDbCommand dbCommand = Command(Placeholders(command), parameters))
			{
				return dbCommand.ExecuteNonQuery();
			}
		}

		/// <summary>The one [Function] method of CoreDataModel names no database function, and no job calls it.</summary>
		protected internal IExecuteResult ExecuteMethodCall(object instance, MethodInfo methodInfo, params object[] parameters)
		{
			throw new NotSupportedException("Function " + methodInfo.Name + " names no database function.");
		}

		public ChangeSet GetChangeSet()
		{
			return new ChangeSet(NewEntities());
		}

		public void SubmitChanges()
		{
			List<object> news = NewEntities();
			foreach (object entity in tracked.Keys)
			{
				if (Meta(entity).Associations.Any(a => a.IsForeignKey && a.DeleteOnNull && IsDetached(entity, a)))
				{
					deletes.Add(entity);
				}
			}
			List<object> old = tracked.Keys.Where(e => !deletes.Contains(e)).ToList();
			Open();
			transaction = connection.BeginTransaction();
			try
			{
				news.ForEach(Insert);
				old.ForEach(Update);
				deletes.OrderByDescending(e => Depth(e.GetType())).ToList().ForEach(Delete);
				transaction.Commit();
			}
			catch
			{
				transaction.Rollback();
				throw;
			}
			finally
			{
				transaction.Dispose();
				transaction = null;
			}
			inserts.Clear();
			deletes.Clear();
		}

		public void Dispose()
		{
			if (ownsConnection)
			{
				connection.Dispose();
			}
		}

		internal IList Load(Type type)
		{
			return Select(mapping.GetMetaType(type), "", new object[0]);
		}

		internal void InsertOnSubmit(object entity)
		{
			if (!tracked.ContainsKey(entity)) inserts.Add(entity);
		}

		internal void DeleteOnSubmit(object entity)
		{
			if (tracked.ContainsKey(entity)) deletes.Add(entity); else inserts.Remove(entity);
		}

		private MetaType Meta(object entity)
		{
			return mapping.GetMetaType(entity.GetType());
		}

		private Dictionary<string, object> Identity(Type type)
		{
			Dictionary<string, object> rows;
			if (!identity.TryGetValue(type, out rows)) identity[type] = rows = new Dictionary<string, object>();
			return rows;
		}

		private static string Key(IEnumerable<object> keyValues)
		{
			return string.Join("\u0001", keyValues.Select(v => Convert.ToString(v, Invariant)));
		}

		private static string Key(MetaType meta, object[] values)
		{
			return Key(meta.Keys.Select(k => values[k.Index]));
		}

		private static object[] Values(MetaType meta, object entity)
		{
			return meta.Columns.Select(c => c.Get(entity)).ToArray();
		}

		private static string Quote(string name)
		{
			return "\"" + name + "\"";
		}

		private static string Placeholders(string sql)
		{
			return Regex.Replace(sql, @"\{(\d+)\}", "@p$1");
		}

		private static string Conditions(IEnumerable<MetaColumn> columns, int firstParameter, string separator)
		{
			return string.Join(separator, columns.Select((c, i) => Quote(c.Name) + " = @p" + (firstParameter + i)));
		}

		private void Open()
		{
			if (connection.State != ConnectionState.Open) connection.Open();
		}

		private IDbCommand Command(string sql, IEnumerable<object> values)
		{
			Open();
			IDbCommand command = connection.CreateCommand();
			command.CommandText = sql;
			command.Transaction = transaction;
			int index = 0;
			foreach (object value in values)
			{
				IDbDataParameter parameter = command.CreateParameter();
				parameter.ParameterName = "@p" + index++;
				parameter.Value = value ?? DBNull.Value; // the SQLite layer writes dates as yyyy-MM-dd HH:mm:ss
				command.Parameters.Add(parameter);
			}
			return command;
		}

		private void Execute(string sql, IEnumerable<object> values)
		{
			using (IDbCommand command = Command(sql, values))
			{
				command.ExecuteNonQuery();
			}
		}

		private List<object> Select(MetaType meta, string where, object[] values)
		{
			string sql = "SELECT " + string.Join(", ", meta.Columns.Select(c => Quote(c.Name))) + " FROM " + meta.Table + where;
			var rows = new List<object>();
			using (IDbCommand command = Command(sql, values))
			using (IDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					rows.Add(Materialize(meta, reader));
				}
			}
			return rows;
		}

		/// <summary>The object of a row: the one already loaded in this context, else a new one whose links load when first read.</summary>
		private object Materialize(MetaType meta, IDataRecord record)
		{
			object[] values = meta.Columns.Select(c => ToClr(record.GetValue(c.Index), c.Type)).ToArray();
			Dictionary<string, object> rows = Identity(meta.Type);
			string key = Key(meta, values);
			object entity;
			if (rows.TryGetValue(key, out entity)) return entity;
			entity = Activator.CreateInstance(meta.Type, true);
			foreach (MetaColumn column in meta.Columns)
			{
				column.Set(entity, values[column.Index]);
			}
			foreach (MetaAssociation association in meta.Associations)
			{
				MetaAssociation link = association;
				object owner = entity;
				Func<IEnumerable> loader = () => LoadAssociation(owner, link);
				if (link.IsSet)
				{
					((IEntitySet)link.Storage.GetValue(entity)).SetLoader(loader);
				}
				else
				{
					link.Storage.SetValue(entity, link.Storage.FieldType.GetMethod("Deferred", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { loader }));
				}
			}
			rows[key] = entity;
			tracked[entity] = values;
			return entity;
		}

		private IEnumerable LoadAssociation(object entity, MetaAssociation association)
		{
			object[] values = association.ThisKey.Select(c => c.Get(entity)).ToArray();
			if (values.Any(v => v == null)) return new object[0];
			MetaType other = association.Other;
			object found;
			if (!association.IsSet && association.OtherKey.SequenceEqual(other.Keys) && Identity(other.Type).TryGetValue(Key(values), out found))
			{
				return new[] { found };
			}
			return Select(other, " WHERE " + Conditions(association.OtherKey, 0, " AND "), values);
		}

		/// <summary>The entities held by the given one's loaded sets and references, without loading any.</summary>
		private static IEnumerable<object> Held(object entity, MetaAssociation association)
		{
			object storage = association.Storage.GetValue(entity);
			if (association.IsSet) return ((IEntitySet)storage).Held.Cast<object>();
			object held = ((IEntityRef)storage).Held;
			return held == null ? Enumerable.Empty<object>() : new[] { held };
		}

		/// <summary>The new entities: those queued by InsertOnSubmit or reached from a known one, parents first.</summary>
		private List<object> NewEntities()
		{
			var seen = new HashSet<object>(ReferenceComparer.Instance);
			var queue = new Queue<object>(tracked.Keys.Concat(inserts).Where(seen.Add));
			var found = new List<object>();
			while (queue.Count > 0)
			{
				object entity = queue.Dequeue();
				if (!tracked.ContainsKey(entity) && !deleted.Contains(entity)) found.Add(entity);
				foreach (object other in Meta(entity).Associations.SelectMany(a => Held(entity, a)).Where(seen.Add))
				{
					queue.Enqueue(other);
				}
			}
			var news = new HashSet<object>(found, ReferenceComparer.Instance);
			var done = new HashSet<object>(ReferenceComparer.Instance);
			var ordered = new List<object>();
			Action<object> visit = null;
			visit = entity =>
			{
				if (!done.Add(entity)) return;
				foreach (object parent in Meta(entity).Associations.Where(a => a.IsForeignKey).SelectMany(a => Held(entity, a)).Where(news.Contains))
				{
					visit(parent);
				}
				ordered.Add(entity);
			};
			found.ForEach(visit);
			return ordered;
		}

		/// <summary>A DeleteOnNull reference that was set to null, clearing its key.</summary>
		private bool IsDetached(object entity, MetaAssociation association)
		{
			var reference = (IEntityRef)association.Storage.GetValue(entity);
			object[] before = tracked[entity];
			return reference.HasLoadedOrAssignedValue && reference.Held == null
				&& association.ThisKey.Any(c => !Equals(c.Get(entity), before[c.Index]));
		}

		/// <summary>Copies each referenced parent's key into this entity's foreign key.</summary>
		private void SyncKeys(object entity, MetaType meta)
		{
			foreach (MetaAssociation association in meta.Associations.Where(a => a.IsForeignKey))
			{
				object parent = Held(entity, association).FirstOrDefault();
				if (parent == null) continue;
				for (int i = 0; i < association.ThisKey.Length; i++)
				{
					association.ThisKey[i].Set(entity, association.OtherKey[i].Get(parent));
				}
			}
		}

		private void Insert(object entity)
		{
			MetaType meta = Meta(entity);
			SyncKeys(entity, meta);
			List<MetaColumn> columns = meta.Columns.Where(c => !c.IsGenerated).ToList();
			Execute("INSERT INTO " + meta.Table + " (" + string.Join(", ", columns.Select(c => Quote(c.Name))) + ") VALUES ("
				+ string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", columns.Select(c => c.Get(entity)));
			MetaColumn generated = meta.Columns.FirstOrDefault(c => c.IsGenerated);
			if (generated != null)
			{
				using (IDbCommand command = Command("SELECT last_insert_rowid()", new object[0]))
				{
					generated.Set(entity, ToClr(command.ExecuteScalar(), generated.Type));
				}
			}
			object[] values = Values(meta, entity);
			Identity(meta.Type)[Key(meta, values)] = entity;
			tracked[entity] = values;
		}

		private void Update(object entity)
		{
			MetaType meta = Meta(entity);
			SyncKeys(entity, meta);
			object[] before = tracked[entity];
			object[] now = Values(meta, entity);
			List<MetaColumn> changed = meta.Columns.Where(c => !Equals(before[c.Index], now[c.Index])).ToList();
			if (changed.Count == 0) return;
			Execute("UPDATE " + meta.Table + " SET " + Conditions(changed, 0, ", ") + " WHERE " + Conditions(meta.Keys, changed.Count, " AND "),
				changed.Select(c => now[c.Index]).Concat(meta.Keys.Select(k => before[k.Index])));
			tracked[entity] = now;
		}

		private void Delete(object entity)
		{
			MetaType meta = Meta(entity);
			object[] before = tracked[entity];
			Execute("DELETE FROM " + meta.Table + " WHERE " + Conditions(meta.Keys, 0, " AND "), meta.Keys.Select(k => before[k.Index]));
			Identity(meta.Type).Remove(Key(meta, before));
			tracked.Remove(entity);
			deleted.Add(entity);
		}

		/// <summary>How many foreign-key steps a type stands below the top; deeper rows are deleted first.</summary>
		private int Depth(Type type)
		{
			int depth;
			if (depths.TryGetValue(type, out depth)) return depth;
			depths[type] = 0;
			depth = mapping.GetMetaType(type).Associations.Where(a => a.IsForeignKey && a.OtherType != type)
				.Select(a => 1 + Depth(a.OtherType)).DefaultIfEmpty(0).Max();
			return depths[type] = depth;
		}

		private static Action<object, object> Setter(Type type, string column)
		{
			const BindingFlags members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.IgnoreCase;
			PropertyInfo property = type.GetProperty(column, members);
			if (property != null && property.CanWrite) return (row, value) => property.SetValue(row, ToClr(value, property.PropertyType));
			FieldInfo field = type.GetField(column, members);
			if (field != null) return (row, value) => field.SetValue(row, ToClr(value, field.FieldType));
			return null;
		}

		/// <summary>A value read from the database as the member's type.</summary>
		internal static object ToClr(object value, Type type)
		{
			if (value == null || value is DBNull)
			{
				return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
			}
			type = Nullable.GetUnderlyingType(type) ?? type;
			if (type.IsInstanceOfType(value)) return value;
			if (type.IsEnum) return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt64(value, Invariant));
			if (type == typeof(DateTime)) return value is string ? DateTime.Parse((string)value, Invariant) : Convert.ToDateTime(value, Invariant);
			if (type == typeof(Guid)) return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
			return Convert.ChangeType(value, type, Invariant);
		}

		private sealed class ReferenceComparer : IEqualityComparer<object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
			public int GetHashCode(object obj) { return RuntimeHelpers.GetHashCode(obj); }
		}
	}
}
