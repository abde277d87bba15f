// Stand-in for Devart LinqConnect's MappingSource / AttributeMappingSource: reads the Table, Column
// and Association attributes of an entity class into the table, columns and links the ORM uses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Devart.Data.Linq.Mapping
{
	public abstract class MappingSource
	{
		internal abstract MetaType GetMetaType(Type type);
	}

	public sealed class AttributeMappingSource : MappingSource
	{
		private readonly Dictionary<Type, MetaType> types = new Dictionary<Type, MetaType>();

		internal override MetaType GetMetaType(Type type)
		{
			lock (types)
			{
				MetaType meta;
				if (!types.TryGetValue(type, out meta))
				{
					types[type] = meta = new MetaType(this, type);
				}
				return meta;
			}
		}
	}

	internal sealed class MetaType
	{
		private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public readonly Type Type;
		public readonly string Table;
		public readonly MetaColumn[] Columns;
		public readonly MetaColumn[] Keys;
		public readonly MetaAssociation[] Associations;

		public MetaType(MappingSource source, Type type)
		{
			Type = type;
			var table = type.GetCustomAttribute<TableAttribute>();
			if (table == null)
			{
				throw new InvalidOperationException("Type " + type + " is not mapped to a table.");
			}
			Table = table.Name ?? type.Name;
			var columns = new List<MetaColumn>();
			var associations = new List<MetaAssociation>();
			foreach (MemberInfo member in type.GetProperties(Members).Cast<MemberInfo>().Concat(type.GetFields(Members)))
			{
				var column = member.GetCustomAttribute<ColumnAttribute>();
				if (column != null)
				{
					columns.Add(new MetaColumn(member, column.Name ?? member.Name, Storage(member, column.Storage), column.IsPrimaryKey, column.IsDbGenerated, columns.Count));
				}
				var association = member.GetCustomAttribute<AssociationAttribute>();
				if (association != null)
				{
					associations.Add(new MetaAssociation(source, this, association, (FieldInfo)Storage(member, association.Storage)));
				}
			}
			Columns = columns.ToArray();
			Keys = Columns.Where(c => c.IsKey).ToArray();
			Associations = associations.ToArray();
		}

		private static MemberInfo Storage(MemberInfo member, string storage)
		{
			return storage == null ? member : member.DeclaringType.GetField(storage, Members);
		}

		public MetaColumn[] ColumnsOf(string members)
		{
			return members.Split(',').Select(m => Columns.Single(c => c.Member == m.Trim())).ToArray();
		}
	}

	internal sealed class MetaColumn
	{
		public readonly string Member;
		public readonly string Name;
		public readonly Type Type;
		public readonly bool IsKey;
		public readonly bool IsGenerated;
		public readonly int Index;
		private readonly FieldInfo field;
		private readonly PropertyInfo property;

		public MetaColumn(MemberInfo member, string name, MemberInfo storage, bool isKey, bool isGenerated, int index)
		{
			Member = member.Name;
			Name = name;
			IsKey = isKey;
			IsGenerated = isGenerated;
			Index = index;
			field = storage as FieldInfo;
			property = storage as PropertyInfo;
			Type = field != null ? field.FieldType : property.PropertyType;
		}

		public object Get(object entity)
		{
			return field != null ? field.GetValue(entity) : property.GetValue(entity);
		}

		public void Set(object entity, object value)
		{
			if (field != null) field.SetValue(entity, value); else property.SetValue(entity, value);
		}
	}

	/// <summary>
	/// A link between two entity types: an EntitySet (the other rows whose OtherKey equals this
	/// ThisKey) or an EntityRef (IsForeignKey: this row's ThisKey holds the other's OtherKey).
	/// </summary>
	internal sealed class MetaAssociation
	{
		private readonly MappingSource source;
		private readonly MetaType owner;
		private readonly AssociationAttribute attribute;
		private MetaColumn[] thisKey, otherKey;
		public readonly FieldInfo Storage;
		public readonly Type OtherType;
		public readonly bool IsSet;

		public MetaAssociation(MappingSource source, MetaType owner, AssociationAttribute attribute, FieldInfo storage)
		{
			this.source = source;
			this.owner = owner;
			this.attribute = attribute;
			Storage = storage;
			IsSet = storage.FieldType.GetGenericTypeDefinition() == typeof(EntitySet<>);
			OtherType = storage.FieldType.GetGenericArguments()[0];
		}

		public bool IsForeignKey { get { return attribute.IsForeignKey; } }
		public bool DeleteOnNull { get { return attribute.DeleteOnNull; } }
		public MetaType Other { get { return source.GetMetaType(OtherType); } }
		public MetaColumn[] ThisKey { get { return thisKey ?? (thisKey = owner.ColumnsOf(attribute.ThisKey)); } }
		public MetaColumn[] OtherKey { get { return otherKey ?? (otherKey = Other.ColumnsOf(attribute.OtherKey)); } }
	}
}
