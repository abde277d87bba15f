// Stand-in for Devart LinqConnect's mapping attributes (Devart.Data.Linq.Mapping) and the provider
// types named by CoreDataModel: the attributes the entities carry, read by AttributeMappingSource.
using System;

namespace Devart.Data.Linq.Mapping
{
	public enum UpdateCheck { Always, Never, WhenChanged }

	public enum AutoSync { Default, Always, Never, OnInsert, OnUpdate }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class TableAttribute : Attribute
	{
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DatabaseAttribute : Attribute
	{
		public string Name { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ProviderAttribute : Attribute
	{
		public ProviderAttribute(Type type) { Type = type; }
		public Type Type { get; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class ColumnAttribute : Attribute
	{
		public string Name { get; set; }
		public string Storage { get; set; }
		public string DbType { get; set; }
		public bool CanBeNull { get; set; } = true;
		public bool IsPrimaryKey { get; set; }
		public bool IsDbGenerated { get; set; }
		public AutoSync AutoSync { get; set; }
		public UpdateCheck UpdateCheck { get; set; }
	}

	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class AssociationAttribute : Attribute
	{
		public string Name { get; set; }
		public string Storage { get; set; }
		public string ThisKey { get; set; }
		public string OtherKey { get; set; }
		public bool IsForeignKey { get; set; }
		public bool IsUnique { get; set; }
		public bool DeleteOnNull { get; set; }
		public string DeleteRule { get; set; }
	}

	/// <summary>Marks a key that the program sets itself; the ORM inserts its value as given.</summary>
	[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
	public sealed class CustomGeneratorAttribute : Attribute
	{
		public string ClassName { get; set; }
		public object[] Parameters { get; set; }
	}

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class FunctionAttribute : Attribute
	{
		public string Name { get; set; }
		public bool IsComposable { get; set; }
	}

	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
	public sealed class ParameterAttribute : Attribute
	{
		public string Name { get; set; }
		public string DbType { get; set; }
	}
}

namespace Devart.Data.Linq.Provider
{
	/// <summary>Base of the provider named by a context's ProviderAttribute.</summary>
	public abstract class DataProvider
	{
	}
}

namespace Devart.Data.SQLite.Linq.Provider
{
	/// <summary>The SQLite provider; the ORM speaks SQLite only, so it holds nothing.</summary>
	public class SQLiteDataProvider : Devart.Data.Linq.Provider.DataProvider
	{
	}
}
