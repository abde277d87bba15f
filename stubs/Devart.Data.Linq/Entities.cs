// Stand-in for Devart LinqConnect's EntitySet<T>, EntityRef<T> and Table<T>: the child collection and
// parent reference of an entity, loaded from the database when first read, and a table as a LINQ source.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Devart.Data.Linq
{
	internal interface IEntitySet
	{
		void SetLoader(Func<IEnumerable> loader);
		/// <summary>The members held so far, without loading.</summary>
		IEnumerable Held { get; }
	}

	internal interface IEntityRef
	{
		bool HasLoadedOrAssignedValue { get; }
		/// <summary>The entity held so far, without loading.</summary>
		object Held { get; }
	}

	public sealed class EntitySet<TEntity> : IList<TEntity>, IEntitySet where TEntity : class
	{
		private readonly Action<TEntity> onAdd;
		private readonly Action<TEntity> onRemove;
		private readonly List<TEntity> items = new List<TEntity>();
		private Func<IEnumerable> loader;

		public EntitySet()
		{
		}

		public EntitySet(Action<TEntity> onAdd, Action<TEntity> onRemove)
		{
			this.onAdd = onAdd;
			this.onRemove = onRemove;
		}

		void IEntitySet.SetLoader(Func<IEnumerable> loader) { this.loader = loader; }

		IEnumerable IEntitySet.Held { get { return items; } }

		private List<TEntity> Items
		{
			get
			{
				if (loader != null)
				{
					var load = loader;
					loader = null;
					foreach (TEntity entity in load())
					{
						if (!items.Contains(entity)) items.Add(entity);
					}
				}
				return items;
			}
		}

		public void Add(TEntity entity)
		{
			if (!Items.Contains(entity))
			{
				items.Add(entity);
				onAdd?.Invoke(entity);
			}
		}

		public void AddRange(IEnumerable<TEntity> collection)
		{
			foreach (TEntity entity in collection.ToList()) Add(entity);
		}

		public bool Remove(TEntity entity)
		{
			if (!Items.Remove(entity)) return false;
			onRemove?.Invoke(entity);
			return true;
		}

		/// <summary>Replaces the members with those of the given sequence.</summary>
		public void Assign(IEnumerable<TEntity> entitySource)
		{
			if (ReferenceEquals(entitySource, this)) return;
			var source = entitySource?.ToList() ?? new List<TEntity>();
			Clear();
			AddRange(source);
		}

		public void Clear()
		{
			foreach (TEntity entity in Items.ToList()) Remove(entity);
		}

		public int Count { get { return Items.Count; } }
		public bool IsReadOnly { get { return false; } }
		public TEntity this[int index] { get { return Items[index]; } set { RemoveAt(index); Insert(index, value); } }
		public bool Contains(TEntity entity) { return Items.Contains(entity); }
		public int IndexOf(TEntity entity) { return Items.IndexOf(entity); }
		public void CopyTo(TEntity[] array, int arrayIndex) { Items.CopyTo(array, arrayIndex); }

		public void Insert(int index, TEntity entity)
		{
			if (Items.Contains(entity)) return;
			items.Insert(index, entity);
			onAdd?.Invoke(entity);
		}

		public void RemoveAt(int index) { Remove(Items[index]); }
		public IEnumerator<TEntity> GetEnumerator() { return Items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public struct EntityRef<TEntity> : IEntityRef where TEntity : class
	{
		private IEnumerable<TEntity> source;
		private TEntity entity;
		private bool hasValue;

		public EntityRef(TEntity entity)
		{
			this.entity = entity;
			source = null;
			hasValue = true;
		}

		public EntityRef(IEnumerable<TEntity> source)
		{
			this.source = source;
			entity = null;
			hasValue = false;
		}

		/// <summary>Used by the context to give a loaded row a reference that loads when first read.</summary>
		internal static object Deferred(Func<IEnumerable> loader)
		{
			return new EntityRef<TEntity>(Load(loader));
		}

		private static IEnumerable<TEntity> Load(Func<IEnumerable> loader)
		{
			foreach (TEntity entity in loader()) yield return entity;
		}

		public TEntity Entity
		{
			get
			{
				if (source != null)
				{
					var load = source;
					source = null;
					entity = load.FirstOrDefault();
					hasValue = true;
				}
				return entity;
			}
			set
			{
				entity = value;
				source = null;
				hasValue = true;
			}
		}

		public bool HasLoadedOrAssignedValue { get { return hasValue; } }

		object IEntityRef.Held { get { return entity; } }
	}

	/// <summary>
	/// A mapped table. Enumerating it loads its rows (one object per row within a context) and the
	/// queries on it run over those objects with LINQ to Objects.
	/// </summary>
	public sealed class Table<TEntity> : IQueryable<TEntity> where TEntity : class
	{
		private readonly DataContext context;

		internal Table(DataContext context)
		{
			this.context = context;
		}

		public Type ElementType { get { return typeof(TEntity); } }
		public Expression Expression { get { return ((IQueryable)Query).Expression; } }
		public IQueryProvider Provider { get { return Query; } }

		/// <summary>LINQ to Objects' query over this table's rows, loaded when the query runs.</summary>
		private EnumerableQuery<TEntity> Query { get { return new EnumerableQuery<TEntity>(Rows()); } }

		private IEnumerable<TEntity> Rows()
		{
			foreach (TEntity entity in context.Load(typeof(TEntity))) yield return entity;
		}

		public IEnumerator<TEntity> GetEnumerator()
		{
			return Rows().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		public void InsertOnSubmit(TEntity entity) { context.InsertOnSubmit(entity); }

		public void DeleteOnSubmit(TEntity entity) { context.DeleteOnSubmit(entity); }

		public void DeleteAllOnSubmit<TSubEntity>(IEnumerable<TSubEntity> entities) where TSubEntity : TEntity
		{
			foreach (TSubEntity entity in entities.ToList()) context.DeleteOnSubmit(entity);
		}
	}
}
