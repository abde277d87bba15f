/*
 * Describes one column of an LD row for data binding: each instance holds a display name, a value
 * type and a column index, and reads or writes that column by casting the bound component to
 * DataPipe.ArrayRowView. Reset and serialization report nothing to do.
 */
using System;
using System.ComponentModel;

namespace A
{
	public class AD : PropertyDescriptor
	{
		private string name;

		private Type propertyType;

		private int columnIndex;

		public override string DisplayName => name;

		public override Type ComponentType => typeof(LD);

		public override bool IsReadOnly => false;

		public override Type PropertyType => propertyType;

		public AD(string name, Type propertyType, int columnIndex)
			: base(name, new Attribute[0])
		{
			this.name = name;
			this.propertyType = propertyType;
			this.columnIndex = columnIndex;
		}

		public override object GetValue(object component)
		{
			// Any exception from the cast or the read, such as a component of another type, is
			// caught and null is returned.
			try
			{
				return ((DataPipe.ArrayRowView)component).GetColumn(columnIndex);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public override void SetValue(object component, object value)
		{
			// Exceptions here are caught too, so a failed write leaves no trace.
			try
			{
				((DataPipe.ArrayRowView)component).SetColumnValue(columnIndex, value);
			}
			catch (Exception)
			{
			}
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override void ResetValue(object component)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}
}
