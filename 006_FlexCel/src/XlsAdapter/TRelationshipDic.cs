/*
 * Maps each destination URI to one relationship id in a dictionary shared by ReserveId and NextId.
 * ReserveId tries a desired id and falls back to NextId when another URI holds it, while NextId
 * counts upward from a prefix.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    internal class TUriAndCreatedRel
    {
        public string Uri;
        public bool CreatedRel;

        public TUriAndCreatedRel(string aUri, bool aCreatedRel)
        {
            Uri = aUri;
            CreatedRel = aCreatedRel;
        }
    }

	internal class TRelationshipCounter
	{
		private int CurrentId;
		private readonly Dictionary<string, TUriAndCreatedRel> UsedUrisInRel = new Dictionary<string, TUriAndCreatedRel>();

		public TRelationshipCounter()
		{
		}

		/// <summary>
		/// Returns the id already mapped to DestUri; otherwise DesiredId if no other URI holds it,
		/// else a generated id.
		/// </summary>
		internal string ReserveId(string FlexCelRId, string DestUri, string DesiredId, bool CreatingRel)
		{
			TUriAndCreatedRel rUri;
			if (UsedUrisInRel.TryGetValue(DestUri, out rUri))
			{
                // Once any call marks the relationship as created, later non-creating calls leave
                // the flag set.
                if (CreatingRel) rUri.CreatedRel = CreatingRel;
				return rUri.Uri;
			}

			foreach (var rU in UsedUrisInRel.Values)
			{
				if (rU.Uri == DesiredId)
				{
					return NextId(FlexCelRId, DestUri, CreatingRel);
				}
			}

			UsedUrisInRel.Add(DestUri, new TUriAndCreatedRel(DesiredId, CreatingRel));
			return DesiredId;
		}

        internal bool HasRel(string DestUri)
        {
			// Unknown URIs report no relationship.
			if (!UsedUrisInRel.TryGetValue(DestUri, out var rUri)) return false;
			return rUri.CreatedRel;
        }

        internal string NextId(string FlexCelRId, string DestUri, bool CreatingRel)
		{
            const int MaxId = 65535*2;

			if (UsedUrisInRel.TryGetValue(DestUri, out var rUri))
			{
                if (CreatingRel) rUri.CreatedRel = CreatingRel;
                return rUri.Uri;
			}

			// With prefix "rId" and CurrentId 2, the first candidate is "rId3"; ids already taken
			// are skipped.
			while (CurrentId < MaxId)
			{
				CurrentId = checked(CurrentId + 1);
				string id = FlexCelRId + CurrentId.ToString(CultureInfo.InvariantCulture);
				if (IdInUse(id)) continue;
				UsedUrisInRel.Add(DestUri, new TUriAndCreatedRel(id, CreatingRel));
				return id;
			}

			FlxMessages.ThrowException(FlxErr.ErrTooManyXlsxObjects, "Relationships");
			return "";
		}

		private bool IdInUse(string id)
		{
			foreach (var rU in UsedUrisInRel.Values)
			{
				if (rU.Uri == id) return true;
			}
			return false;
		}
	}
}
