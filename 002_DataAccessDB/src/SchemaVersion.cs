/*
 * Maps rows of the SchemaVersions table in the "main" schema, each holding a database-generated
 * id, a required script name and the DateTime it was applied. The two writable columns raise
 * change notifications, and the id is read-only to callers.
 */
#pragma warning disable 1591

namespace DataAccessDB
{
	using Devart.Data.Linq;
	using Devart.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::Devart.Data.Linq.Mapping.TableAttribute(Name="\"main\".SchemaVersions")]
	public class SchemaVersion : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// Shared empty-name args for the parameterless SendPropertyChanging, which reports a
		/// change not tied to a single property.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private long _SchemaVersionID;
		
		private string _ScriptName;
		
		private System.DateTime _Applied;
		
		public SchemaVersion()
		{
		}
		
		/// <summary>
		/// There is no setter: Storage="_SchemaVersionID" lets the mapping write the field itself.
		/// Because the key is database-generated with AutoSync.OnInsert, a new object reads 0 until
		/// the insert is submitted and the value is read back.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_SchemaVersionID", AutoSync=AutoSync.OnInsert, DbType="INTEGER NOT NULL", IsPrimaryKey=true, IsDbGenerated=true, CanBeNull=false)]
		public long SchemaVersionID
		{
			get
			{
				return this._SchemaVersionID;
			}
		}
		
		/// <summary>
		/// The mapping declares this column non-null, but the setter does not reject null.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_ScriptName", DbType="TEXT NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
		public string ScriptName
		{
			get
			{
				return this._ScriptName;
			}
			set
			{
				if ((this._ScriptName != value))
				{
					this.SendPropertyChanging("ScriptName");
					this._ScriptName = value;
					this.SendPropertyChanged("ScriptName");
				}
			}
		}
		
		/// <summary>
		/// Required DATETIME column; a new object holds DateTime.MinValue here until Applied is
		/// set.
		/// </summary>
		[global::Devart.Data.Linq.Mapping.ColumnAttribute(Storage="_Applied", DbType="DATETIME NOT NULL", UpdateCheck=UpdateCheck.Never, CanBeNull=false)]
		public System.DateTime Applied
		{
			get
			{
				return this._Applied;
			}
			set
			{
				if ((this._Applied != value))
				{
					this.SendPropertyChanging("Applied");
					this._Applied = value;
					this.SendPropertyChanged("Applied");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		protected virtual void SendPropertyChanging()
		{
            global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, emptyChangingEventArgs);
			}
		}
		
		protected virtual void SendPropertyChanging(String propertyName)
		{
            global::System.ComponentModel.PropertyChangingEventHandler handler = this.PropertyChanging;
			if ((handler != null))
			{
				handler(this, new PropertyChangingEventArgs(propertyName));
			}
		}
		
		protected virtual void SendPropertyChanged(String propertyName)
		{
            global::System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
			if ((handler != null))
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591
