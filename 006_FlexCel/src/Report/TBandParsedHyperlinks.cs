/*
 * Stores hyperlinks parsed from a report template together with their range and their text,
 * text-mark and hint cell values. The parsed links are collected in a list that owns them.
 * Disposing the list disposes each link, and disposing a link disposes its three cell values.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;

namespace FlexCel.Report
{
	internal class TReportParsedHyperlink: IDisposable
	{
		private readonly THyperLink HLink;
		private readonly TXlsCellRange HLinkRange;
		internal readonly TOneCellValue Text;
		internal readonly TOneCellValue TextMark;
		internal readonly TOneCellValue Hint;
		internal readonly int PositionInTemplate;
		/// <summary>
		/// Guards Dispose so that the cell values are released at most once.
		/// </summary>
		private bool disposedValue;
		internal TReportParsedHyperlink(THyperLink aHLink, TXlsCellRange aHLinkRange, TOneCellValue aText, TOneCellValue aTextMark, TOneCellValue aHint, int aPositionInTemplate)
		{
			disposedValue = A.BPB.T(169450) != 0;
			HLink = aHLink;
			HLinkRange = aHLinkRange;
			Text = aText;
			TextMark = aTextMark;
			Hint = aHint;
			PositionInTemplate = aPositionInTemplate;
		}

		internal THyperLink CloneLink()
		{
			// A parsed entry may carry no link; the caller then gets null instead of a copy.
			if (HLink == null) return null;
			return (THyperLink)HLink.Clone();
		}

		internal TXlsCellRange GetRange(int rowOfs, int colOfs)
		{
			// The new top-left is computed from the stored range. For example, a range at row 5,
			// column 2 with rowOfs 3 and colOfs 1 passes 8 and 3.
			return HLinkRange.Offset(HLinkRange.Top + rowOfs, HLinkRange.Left + colOfs);
		}

		#region IDisposable Members
		protected virtual void Dispose(bool disposing)
		{
			if (disposedValue == (A.BPB.T(169438) != 0))
			{
				// Only the three cell values are disposed; HLink and HLinkRange are left
				// untouched.
				if (disposing)
				{
					if (Text != null) Text.Dispose();
					if (TextMark != null) TextMark.Dispose();
					if (Hint != null) Hint.Dispose();
				}
				disposedValue = A.BPB.T(169442) != 0;
			}
		}

		public void Dispose()
		{
			Dispose(A.BPB.T(169446) != 0);
		}
		#endregion
	}

	internal class TBandHyperlinks: IDisposable
	{
		private readonly List<TReportParsedHyperlink> FList;

		public TBandHyperlinks(): base()
		{
			FList = new List<TReportParsedHyperlink>();
			disposedValue = A.BPB.T(169474) != 0;
		}

		internal void Add(THyperLink aHLink, TXlsCellRange aHRange, TOneCellValue aText, TOneCellValue aTextMark, TOneCellValue aHint, int aPositionInTemplate)
		{
			// Each call wraps its arguments in a new parsed entry that this list then owns and
			// will dispose.
			FList.Add(new TReportParsedHyperlink(aHLink, aHRange, aText, aTextMark, aHint, aPositionInTemplate));
		}

		internal int Count
		{
			get { return FList.Count; }
		}

		internal TReportParsedHyperlink this[int index]
		{
			get { return FList[index]; }
		}

		#region IDisposable Members
		private bool disposedValue; 
		/// <summary>
		/// Each non-null entry is disposed, but the list itself is not cleared, so the entries stay
		/// reachable after disposal.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposedValue == (A.BPB.T(169454) != 0))
			{
				if (disposing)
				{
					for (int i = A.BPB.T(169458); i < FList.Count; i += A.BPB.T(169462))
					{
						if (FList[i] != null) FList[i].Dispose();
					}
				}
				disposedValue = A.BPB.T(169466) != 0;
			}
		}

		public void Dispose()
		{
			Dispose(A.BPB.T(169470) != 0);
		}
		#endregion

	}
}
