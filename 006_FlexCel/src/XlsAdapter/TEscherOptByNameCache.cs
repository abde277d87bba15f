/*
 * Indexes OPT records two ways: by shape name, in a case-insensitive dictionary of linked entries,
 * and by shape id. Each indexed id also records its cluster (id / 1024) in a sorted list with no
 * duplicates. Records whose id is below 8193 are not indexed when added; they wait in a pending
 * list that FillNotLoaded drains before any lookup or removal by id. Lookups by name succeed only
 * when exactly one record carries that name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	#region TEscherOptByNameCache
	/// <summary>
	/// Stores OPT records by shape name.
	/// </summary>
	internal class TEscherOptByNameCache
	{
		private readonly Dictionary<string, TLinkedOpts> OptsByName;
		private readonly Dictionary<long, TEscherOPTRecord> OptsByShapeId;
		private readonly List<int> UsedClusters;
		private readonly List<TEscherOPTRecord> NotLoadedOpt; //we don't want to load all opts at first, so we wait until we need them.
		public TEscherOptByNameCache()
		{
			OptsByName = new Dictionary<string, TLinkedOpts>(StringComparer.OrdinalIgnoreCase);
			OptsByShapeId = new Dictionary<long, TEscherOPTRecord>();
			UsedClusters = new List<int>();
			NotLoadedOpt = new List<TEscherOPTRecord>();
		}

		internal void AddShapeId(TEscherOPTRecord Opt)
		{
			long shapeId = Opt.ShapeId();
			// Ids under this bound are only queued; FillNotLoaded indexes them later.
			if (shapeId < 8193)
			{
				NotLoadedOpt.Add(Opt);
				return;
			}
			UpdateClusters(shapeId);
			OptsByShapeId[shapeId] = Opt;
		}

		private void UpdateClusters(long ShapeId)
		{
			// For example, id 9000 gives cluster 8.
			int newCluster = checked((int)(ShapeId / 1024));
			int pos = UsedClusters.BinarySearch(newCluster);
			if (pos >= 0) return;

			// BinarySearch returns the complement of the insertion point when the cluster is
			// absent, so inserting there keeps the list sorted and unique.
			UsedClusters.Insert(~pos, newCluster);
		}

		internal void AddShapeName(TEscherOPTRecord Opt)
		{
			if (string.IsNullOrEmpty(Opt.ShapeName)) return;

			TLinkedOpts newopt = new TLinkedOpts();
			newopt.Opt = Opt;
			TLinkedOpts existing;
			// A second record with the same name is linked after the head entry, and from then on
			// Find and FindObj return null for that name.
			if (OptsByName.TryGetValue(Opt.ShapeName, out existing))
			{
				newopt.Next = existing.Next;
				existing.Next = newopt;
			}
			else
			{
				newopt.Next = null;
				OptsByName.Add(Opt.ShapeName, newopt);
			}
		}

		internal void RemoveShapeId(long spid)
		{
			FillNotLoaded();

			bool wasRemoved = OptsByShapeId.Remove(spid);
			// The cluster is dropped only if no remaining indexed shape falls in it.
			RemoveCluster(checked((int)(spid / 1024)));

		}

		private void RemoveCluster(int cluster)
		{
			if (OptsByShapeId.Count == 0) //empty ok.
			{
				return;
			}

			// Any other indexed shape still in the same cluster keeps the cluster listed.
			foreach (long spid in OptsByShapeId.Keys)
			{
				if (checked((int)(spid / 1024)) == cluster) return;
			}

			int pos = UsedClusters.BinarySearch(cluster);

			if ((pos >= 0 && pos < UsedClusters.Count) == true)
			{
				UsedClusters.RemoveAt(pos);
			}
		}
		private void FillNotLoaded()
		{
			foreach (var opt in NotLoadedOpt)
			{
				long shapeId = opt.ShapeId();
				// A pending record whose id reads as zero at this point raises an internal error.
				if (shapeId == 0) FlxMessages.ThrowException(FlxErr.ErrInternal);
				OptsByShapeId[shapeId] = opt;
				UpdateClusters(shapeId);
			}
			NotLoadedOpt.Clear();
		}

		internal string Find(string objectName)
		{
			if (objectName == null) return null;
			TLinkedOpts opt;
			
			if (OptsByName.TryGetValue(objectName, out opt) == false) return null;
			// A name shared by more than one record is treated as ambiguous and gives no result.
			if (opt.Next != null) return null;
			// Returns the name prefixed with the formula error constant rather than the record.
			return FormulaConsts.Error + objectName;
		}

		internal TEscherOPTRecord FindObj(string objectName)
		{
			TLinkedOpts opt;

			if (OptsByName.TryGetValue(objectName, out opt) == false) return null;
			if (opt.Next != null) return null;
			return opt.Opt;
		}

		internal TEscherOPTRecord FindObjByShapeId(string shapeId)
		{
			FillNotLoaded();

			long result;
			// Text that does not parse as a number yields null rather than throwing.
			if (PlatformSpecific.TryParse(shapeId, out result) == false)
				return null;

			TEscherOPTRecord opt;
			if (OptsByShapeId.TryGetValue(result, out opt) == false)
				return null;

			return opt;
		}

		internal TEscherOPTRecord FindObjByShapeId(long shapeId)
		{
			FillNotLoaded();

			TEscherOPTRecord opt;
			if (OptsByShapeId.TryGetValue(shapeId, out opt) == false)
				return null;

			return opt;
		}

		internal int[] GetUsedClusters()
		{
			return UsedClusters.ToArray();
		}
	}
	#endregion
}
