/*
 * Maps the properties of T to numbered report columns and reads column values from T instances.
 * The top-level properties in Fields take the first indexes. A name made of several
 * separator-joined parts, such as a property of a property, is resolved on its first lookup by
 * walking property types. It is then cached as an extra column after all of Fields, with its name,
 * property chain and compiled accessor appended in step. Lookups by name go through FieldsByName,
 * which therefore grows as nested names are resolved.
 */
namespace FlexCel.Report;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using FlexCel.Core;

#nullable enable

#pragma warning disable format
public class TLinqFieldDefinitions<[DynamicallyAccessedMembers(DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties)] T>
{
    private PropertyInfo[]? fFields;
    public PropertyInfo[] Fields
    {
        get { return fFields!; }
        private set { fFields = value; }
    }

    /// <summary>
    /// Leaf property of each resolved nested name. Entry i is column Fields.Length + i, and
    /// ExtraProperties, ExtraNames and ExtraExpressions are appended at the same index.
    /// </summary>
    private IList<PropertyInfo>? fExtraFields;
    public IList<PropertyInfo> ExtraFields
    {
        get { return fExtraFields!; }
        private set { fExtraFields = value; }
    }

    /// <summary>
    /// Full property chain for each extra column, starting with the matching member of Fields and
    /// ending with the leaf.
    /// </summary>
    private IList<IList<PropertyInfo>>? fExtraProperties;
    public IList<IList<PropertyInfo>> ExtraProperties
    {
        get { return fExtraProperties!; }
        private set { fExtraProperties = value; }
    }

    protected TFieldExpressions<T>? FieldExpressions { get; private set; }
    protected IList<Func<T, object?>>? ExtraExpressions { get; private set; }

    protected Dictionary<string, int>? FieldsByName { get; private set; }

    protected IList<string?>? ExtraNames { get; private set; }

    public int ColumnCount {get{return Fields.Length;}}
    /// <summary>
    /// A name not yet known is tried as a nested path, and on success it is cached as a new extra
    /// column.
    /// </summary>
    public bool TryGetColumn(string columnName, out int ResultValue)
    {
        if(FieldsByName!.TryGetValue(columnName, out ResultValue)) return true;
        return FindWithDot(columnName, out ResultValue);
    }

    [UnconditionalSuppressMessage("SingleFile", "IL2072:'target parameter' argument does not satisfy 'DynamicallyAccessedMembersAttribute' in call to 'target method'", Justification = "We already know this type is ok, because we added it with AddTable<T>. In the future this should be moved to using code generators.")]
    private bool FindWithDot(string columnName, out int ResultValue)
    {
        ResultValue = 0;
        PropertyInfo? info;
        // Empty parts are dropped, so doubled or trailing separators do not break the walk.
        var fieldNames = columnName.Split(new[] { ReportTag.DbSeparator }, StringSplitOptions.RemoveEmptyEntries);
        // A single part is a plain name, which the direct dictionary lookup has already missed.
        if (fieldNames.Length < 2) return false;
        if (FieldsByName!.TryGetValue(fieldNames[0], out var array) == false) return false;
        var lastInfo = Fields![array];
        var propInfos = new PropertyInfo?[fieldNames.Length];
        propInfos[0] = lastInfo;
        for (int i = 1; i < fieldNames.Length; i++)
        {
            // Each step looks up the next part among the public properties of the previous step's
            // type, ignoring case. The walk fails as soon as one part is missing.
            lastInfo = ReflectionHelper.GetPublicPropertyCaseInsensitive(lastInfo!.PropertyType, fieldNames[i]);
            if (lastInfo == null) return false;
            propInfos[i] = lastInfo;
        }
        info = lastInfo;
        // The new column goes after all existing ones. For example, with 3 fields and 2 extras
        // already cached, it gets index 5.
        ResultValue = Fields.Length + ExtraFields!.Count;
        ExtraFields!.Add(info);
        ExtraProperties!.Add(propInfos!);
        // Caching the full name here means later lookups hit the dictionary directly, and the same
        // path is never added twice.
        FieldsByName.Add(columnName, ResultValue);
        ExtraNames!.Add(columnName);
        ExtraExpressions!.Add(TFieldExpressions<T>.GetNestedProp(propInfos!));
        return true;
    }

    #region Instance Get Config

    public PropertyInfo this[int index]
    {
        get
        {
            // Indexes past Fields fall into ExtraFields, offset by Fields.Length.
            if (index < Fields!.Length) return Fields[index];
            return ExtraFields![index - Fields.Length];
        }
    }

    public bool ContainsColumn(string columnName)
	{
		//No need to search in extra fields. We will add it when search.
		if (FieldsByName!.ContainsKey(columnName)) return true;

        // Not a direct match - can check if it's a columnName on a joined DB, with unlimited depth.
        return FindWithDot(columnName, out var _);	
	}

	/// <summary>
	/// No nested-path fallback here. An unresolved name throws from the dictionary unless
	/// TryGetColumn or ContainsColumn cached it first.
	/// </summary>
	public int GetColumn(string columnName)
	{
		return FieldsByName![columnName];
	}

    public string? GetColumnName(int columnIndex)
    {
        if(columnIndex < Fields!.Length) return Fields[columnIndex].Name;
        return ExtraNames![columnIndex - Fields.Length];
    }

    public object? GetValue(T obj, int column)
	{
		// With no properties, the row object itself is the single value.
		if (Fields!.Length == 0) return obj;

		if (column < Fields.Length)
            return FieldExpressions![column](obj);

		return ExtraExpressions![column - Fields.Length](obj);
	}

    /// <summary>
    /// Gets all the property Infos that form a path from the root of T to fieldName.
    /// </summary>
    public PropertyInfo?[] GetProperties(string fieldName, string? tableName)
	{
	    // Like GetColumn, this only sees names already in the dictionary.
	    if(FieldsByName!.TryGetValue(fieldName, out int column) == false)
            FlxMessages.ThrowException(FlxErr.ErrUnknownField, fieldName, tableName!);

        if(column < Fields!.Length)
            return new []{Fields[column]};

        return ExtraProperties![column - Fields.Length].ToArray();
    }

    public PropertyInfo?[] GetProperties(int column)
    {
        if (column < Fields!.Length)
            return new[] { Fields[column] };

        return ExtraProperties![column - Fields.Length].ToArray();
    }

    #endregion
}
#pragma warning restore format
