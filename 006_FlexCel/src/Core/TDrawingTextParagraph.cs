using System;
using System.Collections.Generic;
using System.Text;
using FlexCel.Core;
using System.Globalization;

namespace FlexCel.Core
{
	/// <summary>
	/// The text of a Drawing in a single paragraph.
	/// </summary>
	public struct TDrawingTextParagraph: IComparable
	{
		private readonly TDrawingTextRun[] FRuns;
		private readonly TDrawingParagraphProperties FProperties;
		private readonly TDrawingTextProperties FEndParagraphProperties;
		private readonly string FUnknownXml;

		/// <summary>
		/// Text is built lazily and stored here. Because this is a struct, the cached value lives
		/// only in the copy whose Text was read.
		/// </summary>
		private string CachedText;

		/// <summary>
		/// Creates a new DrawingTextParagraph.
		/// </summary>
		/// <param name="aRuns">Text for the paragraph. <b>aRuns</b> might be a null array.</param>
		/// <param name="aProperties">Paragraph properties. May be <see cref="TDrawingParagraphProperties.Empty"/>.</param>
		/// <param name="aEndParagraphProperties">Text Properties for the end of the paragraph. May be <see cref="TDrawingTextProperties.Empty"/>.</param>
		/// <param name="aUnknownXml">Xml of unknown elements in this drawing. <b>Normally you will never use this parameter, so you can omit it. Always use null.</b></param>
		public TDrawingTextParagraph(TDrawingTextRun[] aRuns, TDrawingParagraphProperties aProperties,
			TDrawingTextProperties aEndParagraphProperties, string aUnknownXml)
		{
			// A null array is stored as an empty array, so FRuns is never null for instances built
			// here. The given array is copied so that later changes to the caller's array cannot
			// alter this immutable paragraph.
			if(aRuns == null) FRuns = ArrayHelper.Empty<TDrawingTextRun>();
			else 
			{
				FRuns = new TDrawingTextRun[aRuns.Length];
				aRuns.CopyTo(FRuns,0);
			}
			FProperties = aProperties;
			FEndParagraphProperties = aEndParagraphProperties;
			CachedText = null;
			FUnknownXml = aUnknownXml;

		}

		/// <summary>
		/// Creates a new DrawingTextParagraph.
		/// </summary>
		/// <param name="aRuns">Text for the paragraph. <b>aRuns</b> might be a null array.</param>
		/// <param name="aProperties">Paragraph properties.</param>
		/// <param name="aEndParagraphProperties">Text Properties for the end of the paragraph.</param>
		public TDrawingTextParagraph(TDrawingTextRun[] aRuns, TDrawingParagraphProperties aProperties,
			TDrawingTextProperties aEndParagraphProperties): this(aRuns, aProperties, aEndParagraphProperties, null)
		{
			
		}

		/// <summary>
		/// Creates a new DrawingTextParagraph with a single run with text s.
		/// </summary>
		/// <param name="s">Text for the paragraph. It might be an empty string.</param>
		/// <param name="aProperties">Paragraph properties.</param>
		/// <param name="aEndParagraphProperties">Text properties for the end of the paragraph.</param>
		public TDrawingTextParagraph(string s, TDrawingParagraphProperties aProperties,
			TDrawingTextProperties aEndParagraphProperties)
		{
			FRuns = new TDrawingTextRun[1];
			// The single run gets default text properties, not the given end-paragraph properties.
			// An empty string still makes one run.
			FRuns[0] = new TDrawingTextRun(s, default(TDrawingTextProperties));
			FProperties = aProperties;
			FEndParagraphProperties = aEndParagraphProperties;
			CachedText = null;
			FUnknownXml = null;
		}


		/// <summary>
		/// Properties for the entire paragraph.
		/// </summary>
		public TDrawingParagraphProperties Properties
		{
			get {return FProperties;}
		}

		/// <summary>
		/// Properties for the end of the paragraph.
		/// </summary>
		public TDrawingTextProperties EndParagraphProperties
		{
			get {return FEndParagraphProperties;}
		}


		/// <summary>
		/// Returns the text run at the specified position.
		/// </summary>
		/// <param name="index">Index of the run. First run is index 0.</param>
		public TDrawingTextRun TextRun(int index)
		{
			return FRuns[index];
		}

		/// <summary>
		/// Number of Text runs in the Paragraph.
		/// </summary>
		public int TextRunCount
		{
			get {return FRuns.Length;}
		}


		/// <summary>
		/// Text of the paragraph, concatenating all runs.
		/// </summary>
		public string Text
		{
			get 
			{ 
				if (CachedText != null) return CachedText;
				StringBuilder sb = new StringBuilder();

				
				foreach(TDrawingTextRun rx in FRuns)
				{
					sb.Append(rx.Text);
				}

				CachedText = sb.ToString();
				return CachedText;
			}
		}

		/// <summary>
		/// XML for unknown values, if any. This is used internally by FlexCel to perserve unknown / unused values in a file when you open it and save it again. In normal circunstances it will
		/// return a null string.
		/// </summary>
		public string UnknownXml
		{
			get {return FUnknownXml;}
		}

		/// <summary>
		/// Returns a copy of the text runs inside this TDrawingTextParagraph.
		/// </summary>
		public TDrawingTextRun[] Runs
		{
			get 
			{ 
				// A default(TDrawingTextParagraph) has FRuns null, so this returns null instead of
				// an empty array. Other members such as TextRunCount and Text read FRuns without
				// this check.
				if (FRuns == null) return null;
				// The clone keeps callers from changing the internal array.
				return (TDrawingTextRun[])FRuns.Clone();
			}
		}

		/// <summary>
		/// Returns a substring of this string. It doesn't copy underlying text, so it will be fast.
		/// </summary>
		/// <param name="index">Start of the substring.</param>
		/// <param name="count">Count of the substring.</param>
		public TDrawingTextParagraph Substring(int index, int count)
		{
			// Both bounds use Text.Length, the sum of all run lengths. Example: runs "ab" and
			// "cde" give length 5, so index must be 0..4 and index+count at most 5. An empty
			// paragraph always throws here, because no index satisfies index < 0 or index >= 0
			// being false.
			if (index < 0 || index >= Text.Length) FlxMessages.ThrowException(FlxErr.ErrInvalidValue, "Substring", index, 0, Text.Length - 1);
			if (count < 0 || index + count > Text.Length) FlxMessages.ThrowException(FlxErr.ErrInvalidValue, "Substring", count, 0, Text.Length - index);

			List<TDrawingTextRun> ls = new List<TDrawingTextRun>();
			int start = 0;
			// start is the offset in the whole text where the current run begins. Runs with null
			// or empty text are skipped and never reach the result, so a substring never keeps an
			// empty run.
			foreach(TDrawingTextRun rx in FRuns)
			{
				if (String.IsNullOrEmpty(rx.Text)) continue;
				int end = start + rx.Text.Length;
				// This run ends at or before the requested start, so it only moves the offset
				// forward.
				if (end <= index)
				{
					start = end;
					continue;
				}

				int first = index;
				int last = index + count;
				bool copyAll = true;
				// copyAll stays true only when the run lies fully inside the range, so it is added
				// as it is and keeps its field name and id. A clipped run becomes a plain text run
				// with the same formatting but no field data.
				if (first <= start) first = start; else copyAll = false;
				if (last >= end) last = end; else copyAll = false;

				if (copyAll) ls.Add(rx);
				else ls.Add(new TDrawingTextRun(rx.Text.Substring(first - start, last - first), rx.TextProperties));

				start = end;
				// Stop once the range is covered so later runs are not added as zero-length
				// pieces.
				if (start >= index + count) break;
			}
			// The result keeps the paragraph and end properties but not UnknownXml, because this
			// constructor passes null.
			return new TDrawingTextParagraph(ls.ToArray(), Properties, EndParagraphProperties);
		}

		/// <summary>
		/// This creates a new DrawingText Paragraph, replacing the text with the new value. 
		/// Note that you can't change the text of the run itself because the DrawingText is immutable,
		/// but you can create a new run with the new text, and use it in this method.
		/// </summary>
		/// <param name="run">Number of the run to replace. First run is 0.</param>
		/// <param name="textRun">New value for the run.</param>
		public TDrawingTextParagraph ReplaceRun(int run, TDrawingTextRun textRun)
		{
			// An index out of range does not throw. It returns an equal copy of this paragraph.
			if (run < 0 || run >= TextRunCount) 
			{
				return new TDrawingTextParagraph(FRuns, FProperties, FEndParagraphProperties, FUnknownXml);
			} 
			return new TDrawingTextParagraph(ReplaceOneRun(run, textRun), FProperties, FEndParagraphProperties, FUnknownXml);
		}

		/// <summary>
		/// Builds a new array so the original runs stay unchanged.
		/// </summary>
		private TDrawingTextRun[] ReplaceOneRun(int run, TDrawingTextRun textRun)
		{
			TDrawingTextRun[] Res = new TDrawingTextRun[FRuns.Length];
			
			for (int i = 0; i < Res.Length; i++)
			{
				if (i == run) Res[i] = textRun;
				else Res[i] = FRuns[i];
			}
			return Res;
		}


		#region IComparable Members

		/// <summary>
		/// Compares two DrawingTextParagraph.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is TDrawingTextParagraph)) return 1;

			TDrawingTextParagraph u = (TDrawingTextParagraph)obj;

			// A paragraph with UnknownXml sorts before one without it. When both have it, only the
			// XML is compared and the runs and properties are ignored.
			if (u.UnknownXml == null)
			{
				if (UnknownXml != null) return -1;
			}
			if (UnknownXml == null)
			{
				if (u.UnknownXml != null) return 1;
			}

			if (UnknownXml != null) return String.Compare(UnknownXml, u.UnknownXml, StringComparison.Ordinal);


			// Run count is compared first, so a paragraph with fewer runs sorts first whatever its
			// text.
			int i = FRuns.Length.CompareTo(u.FRuns.Length);
			if (i != 0) return i;

			for (int j = 0; j < FRuns.Length; j++)
			{
				i = FRuns[j].CompareTo(u.FRuns[j]);
				if (i != 0) return i;
			}

			i = FProperties.CompareTo(u.FProperties);
			if (i != 0) return i;

			i = FEndParagraphProperties.CompareTo(u.FEndParagraphProperties);
			if (i != 0) return i;

			return 0;
		}


		/// <summary>
		/// Returns the hashCode of this object.
		/// </summary>
		public override int GetHashCode()
		{
			// The hash uses the same fields as CompareTo, so paragraphs that compare equal hash
			// the same provided HashCoder hashes the array by content.
			return HashCoder.GetHashObj(FRuns, FProperties, FEndParagraphProperties, UnknownXml);
		}


		/// <summary>
		/// Compares to another DrawingTextParagraph, returning true if equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingTextParagraph)) return false;
			// Equality goes through CompareTo, so it follows the same field rules.
			return ((TDrawingTextParagraph)obj == this);
		}

		
		/// <summary>
		/// Compares Two TDrawingTextParagraph for equality.
		/// </summary>
		public static bool operator ==(TDrawingTextParagraph o1, TDrawingTextParagraph o2)
		{
			return o1.CompareTo(o2) == 0;
		}

		/// <summary>
		/// Compares Two TDrawingTextParagraph for inequality.
		/// </summary>
		public static bool operator !=(TDrawingTextParagraph o1, TDrawingTextParagraph o2)
		{
			return !(o1 == o2);
		}


		/// <summary>
		/// Compares Two TDrawingTextParagraph for inequality.
		/// </summary>
		public static bool operator <(TDrawingTextParagraph o1, TDrawingTextParagraph o2)
		{
			return o1.CompareTo(o2) < 0;
		}

		/// <summary>
		/// Compares Two TDrawingTextParagraph for inequality.
		/// </summary>
		public static bool operator >(TDrawingTextParagraph o1, TDrawingTextParagraph o2)
		{
			return o1.CompareTo(o2) > 0;
		}

		#endregion


		/// <summary>
		/// Returns a copy of this paragraph where every field gets a new id.
		/// </summary>
		public TDrawingTextParagraph WithNewFieldIds()
		{
			TDrawingTextRun[] t = new TDrawingTextRun[FRuns.Length];
			for (int i = 0; i < TextRunCount; i++)
			{
				// Runs that are not fields come back unchanged, so only field runs get a new id.
				t[i] = FRuns[i].WithNewFieldId();
			}
			return new TDrawingTextParagraph(t, FProperties, FEndParagraphProperties, FUnknownXml);
		}

	}


	/// <summary>
	/// Paragraph properties specified in a Shape Drawing.
	/// </summary>
	public struct TDrawingParagraphProperties: IComparable
	{
		private readonly int FMarL;  //in Twips.
		private readonly int FMarR;  //in Twips.
		private readonly int FLvl;
		private readonly TDrawingCoordinate FIndent; //in twips. 0 = agnostic
		/// <summary>
		/// Algn and Rtl are nullable because null means the value is inherited, which differs from
		/// any explicit value.
		/// </summary>
		private TDrawingAlignment? FAlgn;

		private readonly TDrawingCoordinate FDefTabSz; //in twips. 0 = agnostic
		private bool? FRtl; //per paragraph
		private readonly bool FEaLnBrk; //break within a wrapped East Asian word
		private readonly TDrawingFontAlign FFontAlgn; //vertical line position
		private readonly bool FLatinLnBrk; //break within a wrapped Latin word
		private readonly bool FHangingPunct; //compress punctuation at the end of a line

		private readonly TDrawingTextProperties FDefaultTextRunProperties;
		/// <summary>
		/// This flag is needed because an empty DefaultTextRunProperties cannot be told apart from
		/// one that is absent.
		/// </summary>
		private readonly bool FHasDefaultTextRunProperties;

		private static readonly TDrawingParagraphProperties FEmpty;

		/// <summary>
		/// Creates a new TDrawingParagraphProperties.
		/// </summary>
		public TDrawingParagraphProperties(int aFMarL, int aFMarR, int aFLvl, TDrawingCoordinate aFIndent, 
			TDrawingAlignment? aFAlgn, TDrawingCoordinate aFDefTabSz, bool? aFRtl, bool aFEaLnBrk, 
			TDrawingFontAlign aFFontAlgn, bool aFLatinLnBrk, bool aFHangingPunct, TDrawingTextProperties aFDefaultTextRunProperties,
			bool aHasDefaultTextRunProperties)
		{
			FMarL = aFMarL;
			FMarR = aFMarR;
			FLvl = aFLvl;
			FIndent = aFIndent;
			FAlgn = aFAlgn;
			FDefTabSz = aFDefTabSz;
			FRtl = aFRtl;
			FEaLnBrk = aFEaLnBrk;
			FFontAlgn = aFFontAlgn;
			FLatinLnBrk = aFLatinLnBrk;
			FHangingPunct = aFHangingPunct;
			FDefaultTextRunProperties = aFDefaultTextRunProperties;
			FHasDefaultTextRunProperties = aHasDefaultTextRunProperties;
		}


		static TDrawingParagraphProperties()
		{
			// Empty has zero margins and indent, inherited alignment and direction, and automatic
			// font alignment.
			FEmpty =  new TDrawingParagraphProperties(0, 0, 0, new TDrawingCoordinate(0), null, new TDrawingCoordinate(0), null, false, 
				TDrawingFontAlign.Automatic, false, false, TDrawingTextProperties.Empty, false);
		}

		/// <summary>
		/// An empty TDrawingParagraphProperties.
		/// </summary>
		public static TDrawingParagraphProperties Empty
		{
			get {return FEmpty;}
		}


		internal TDrawingParagraphProperties WithDefaultTextRunProperties(TDrawingTextProperties aDefaultTextRunProperties)
		{
			// Setting default run properties this way always sets HasDefaultTextRunProperties to
			// true.
			return new TDrawingParagraphProperties(FMarL, FMarR, FLvl, FIndent, FAlgn, FDefTabSz, FRtl, FEaLnBrk, FFontAlgn, FLatinLnBrk, FHangingPunct, aDefaultTextRunProperties, true);
		}


		/// <summary>
		/// Creates a simple paragraph properties struct with the specified alignment.
		/// </summary>
		/// <param name="hAlign">Alignment to use.</param>
		/// <returns>A new TDrawingParagraphProperties.</returns>
		public static TDrawingParagraphProperties FromAlign(TDrawingAlignment hAlign)
		{
			// Only the alignment differs from Empty, and default run properties are marked as
			// absent.
			return new TDrawingParagraphProperties(Empty.MarL, Empty.MarR, Empty.Lvl, Empty.Indent, hAlign, Empty.DefTabSz, Empty.Rtl,
				Empty.EaLnBrk, Empty.FontAlgn, Empty.LatinLnBrk, Empty.HangingPunct, TDrawingTextProperties.Empty, false);
		}


		/// <summary>
		/// Margin for the left of paragraph (in twips). When paragraph is rtl, this will be the right margin.
		/// </summary>
		public int MarL
		{
			get {return FMarL;}
		}

		/// <summary>
		/// Margin for the right of paragraph(in twips). When paragraph is rtl, this will be the left margin. 
		/// </summary>
		public int MarR
		{
			get {return FMarR;}
		}

		/// <summary>
		/// Level for the paragraph.
		/// </summary>
		public int Lvl
		{
			get {return FLvl;}
		}

		/// <summary>
		/// Indentation for first line, relative to marL. When paragraph is rtl, this will be the right indent. (In twips).
		/// </summary>
		public TDrawingCoordinate Indent
		{
			get {return FIndent;}
		}



		/// <summary>
		/// Alignment. Null if inherited.
		/// </summary>
		public TDrawingAlignment? Algn
		{
			get {return FAlgn;}
		}



		/// <summary>
		/// Default tab size. 
		/// </summary>
		public TDrawingCoordinate DefTabSz
		{
			get {return FDefTabSz;}
		}

		/// <summary>
		/// Sets whether the reading order is left to right or right to left. Null if inherited.
		/// </summary>
		public bool? Rtl
		{
			get {return FRtl;}
		}

		/// <summary>
		/// Breaks within a wrapped east Asian wors.
		/// </summary>
		public bool EaLnBrk
		{
			get {return FEaLnBrk;}
		}


		/// <summary>
		/// Vertical Text Alignment.
		/// </summary>
		public TDrawingFontAlign FontAlgn
		{
			get {return FFontAlgn;}
		}

		/// <summary>
		/// Breaks within a wrapped latin word.		
		/// </summary>
		public bool LatinLnBrk
		{
			get {return FLatinLnBrk;}
		}

		/// <summary>
		/// Allows punctuation characters to be placed outside the text extents at the end of a line.
		/// </summary>
		public bool HangingPunct
		{
			get {return FHangingPunct;}
		}

		/// <summary>
		/// Text Properties for the whole paragraph.
		/// </summary>
		public TDrawingTextProperties DefaultTextRunProperties
		{
			get {return FDefaultTextRunProperties;}
		}

		/// <summary>
		/// True if <see cref="DefaultTextRunProperties"/> are specified. False if the are not present in the XLSX file.
		/// </summary>
		public bool HasDefaultTextRunProperties
		{
			get {return FHasDefaultTextRunProperties;}
		}

		/// <summary>
		/// Returns True if this is empty.
		/// </summary>
		public bool IsEmpty
		{
			// IsEmpty uses CompareTo, which ignores the default run properties, so a value with
			// only those set still counts as empty.
			get { return this == FEmpty;}
		}

		#region IComparable Members
		/// <summary>
		/// Compares two TDrawingParagraphProperties.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is TDrawingParagraphProperties)) return 1;

			TDrawingParagraphProperties u = (TDrawingParagraphProperties)obj;

			int i;
			i = this.FMarL.CompareTo(u.FMarL); if (i != 0) return i;
			i = this.FMarR.CompareTo(u.FMarR); if (i != 0) return i;
			i = this.FLvl.CompareTo(u.FLvl); if (i != 0) return i;
			i = this.FIndent.CompareTo(u.FIndent); if (i != 0) return i;

			// An unset alignment sorts before any set alignment, and two set values are compared
			// by their numeric enum value.
			if (FAlgn != null)
			{
				if (u.FAlgn == null) return 1;
				i = ((int)FAlgn).CompareTo((int)u.FAlgn); if (i != 0) return i;
			}
			else
			{
				if (u.FAlgn != null) return -1;
			}

			i = this.FDefTabSz.CompareTo(u.FDefTabSz); if (i != 0) return i;

			// Rtl follows the same null-first order. When both are set, false sorts before true.
			if (FRtl != null)
			{
				if (u.FRtl == null) return 1;
				i = FRtl.Value.CompareTo(u.FRtl.Value); if (i != 0) return i;
			}
			else
			{
				if (u.FRtl != null) return -1;
			}

			// DefaultTextRunProperties and HasDefaultTextRunProperties are not compared, so values
			// that differ only there are equal.
			i = this.FEaLnBrk.CompareTo(u.FEaLnBrk); if (i != 0) return i;
			i = ((int)this.FFontAlgn).CompareTo((int)u.FFontAlgn); if (i != 0) return i;
			i = this.FLatinLnBrk.CompareTo(u.FLatinLnBrk); if (i != 0) return i;
			i = this.FHangingPunct.CompareTo(u.FHangingPunct); if (i != 0) return i;

			return 0;
		}

		/// <summary>
		/// Returns the hashCode of this object.
		/// </summary>
		public override int GetHashCode()
		{
			int i_Algn = FAlgn == null? 0: ((int)FAlgn).GetHashCode();
			int FRtl_HC = FRtl == null? 0: FRtl.Value.GetHashCode();
			// The hash leaves out the default run properties, matching CompareTo so equal values
			// hash alike.
			return HashCoder.GetHashObj(FMarL, FMarR, FLvl, FIndent, i_Algn, FDefTabSz, FRtl_HC, FEaLnBrk, FFontAlgn, FLatinLnBrk, FHangingPunct);
		}


		/// <summary>
		/// Compares to another TDrawingParagraphProperties, returning true if equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingParagraphProperties)) return false;
			return ((TDrawingParagraphProperties)obj == this);
		}

		

		
		/// <summary>
		/// Compares Two TDrawingParagraphProperties for equality.
		/// </summary>
		public static bool operator ==(TDrawingParagraphProperties o1, TDrawingParagraphProperties o2)
		{
			return o1.CompareTo(o2) == 0;
		}

		
		/// <summary>
		/// Compares Two TDrawingParagraphProperties for inequality.
		/// </summary>
		public static bool operator !=(TDrawingParagraphProperties o1, TDrawingParagraphProperties o2)
		{
			return !(o1 == o2);
		}
		

		/// <summary>
		/// Compares Two TDrawingParagraphProperties for inequality.
		/// </summary>
		public static bool operator <(TDrawingParagraphProperties o1, TDrawingParagraphProperties o2)
		{
			return o1.CompareTo(o2) < 0;
		}

		/// <summary>
		/// Compares Two TDrawingParagraphProperties for inequality.
		/// </summary>
		public static bool operator >(TDrawingParagraphProperties o1, TDrawingParagraphProperties o2)
		{
			return o1.CompareTo(o2) > 0;
		}

		#endregion
	}


	/// <summary>
	/// A short run of text in a DrawingShape.
	/// </summary>
	public struct TDrawingTextRun: IComparable
	{
		private readonly string FText;
		private readonly TDrawingTextProperties FTextProperties;
		private readonly string FFieldName;
		private readonly string FFieldId;

		private TDrawingTextRun(string aText, string aFieldName, string aFieldId, TDrawingTextProperties aTextProperties)
		{
			FText = aText;
			FFieldName = aFieldName;
			FFieldId = aFieldId;
			FTextProperties = aTextProperties;
		}

			/// <summary>
		/// Creates a new Text Run.
		/// </summary>
		/// <param name="aText">Text for the run.</param>
		/// <param name="aTextProperties">Direct text properties for this run.</param>
		public TDrawingTextRun(string aText, TDrawingTextProperties aTextProperties)
			: this(aText, null, null, aTextProperties)
		{
		}

		/// <summary>
		/// Creates a new Field.
		/// </summary>
		/// <param name="aFieldName">Field name for the run.</param>
		/// <param name="aFieldId">Guid of the field.</param>
		/// <param name="aFieldText">Text for the field.</param>
		/// <param name="aTextProperties">Direct text properties for this run.</param>
		public static TDrawingTextRun CreateField(string aFieldName, string aFieldId, string aFieldText, TDrawingTextProperties aTextProperties)
		{
			return new TDrawingTextRun(aFieldText, aFieldName, aFieldId, aTextProperties);
		}


		/// <summary>
		/// Text of the run. For fields, this will be the text returned at that moment on the cell.
		/// </summary>
		public string Text
		{
			get { return FText; }
		}

		/// <summary>
		/// Name of the Field.
		/// </summary>
		public string FieldName
		{
			get { return FFieldName; }
		}

		/// <summary>
		/// Guid of the Field.
		/// </summary>
		public string FieldId
		{
			get { return FFieldId; }
		}

		/// <summary>
		/// Returns true if this is not a simple text run, but a field.
		/// </summary>
		public bool IsFieldName
		{
			get { return (!String.IsNullOrEmpty(FFieldName)); }
		}

		/// <summary>
		/// Text Formatting of this Run.
		/// </summary>
		public TDrawingTextProperties TextProperties
		{
			get { return FTextProperties; }
		}

		#region IComparable Members

		/// <summary>
		/// Compares two DrawingTextRun.
		/// </summary>
		public int CompareTo(object obj)
		{
			if (!(obj is TDrawingTextRun)) return 1;

			TDrawingTextRun u = (TDrawingTextRun)obj;

			int i;

			// Fields are compared in order: text, field name, field id, then formatting. Null
			// sorts before any string.
			if (CompareString(FText, u.FText, out i)) return i;
			if (CompareString(FFieldName, u.FFieldName, out i)) return i;
			if (CompareString(FFieldId, u.FFieldId, out i)) return i;

			i = FTextProperties.CompareTo(u.FTextProperties);
			if (i != 0) return i;

			return 0;
		}

		private static bool CompareString(string text1, string text2, out int compareTo)
		{
			// When text1 is null and text2 is not, text1 sorts first. When both are null, the
			// compare falls through as equal.
			if (text1 == null)
			{
				if (text2 != null)
				{
					compareTo = -1;
					return true;
				}
			}
			else
			{
				// Ordinal compare is culture-independent. A non-null text1 against a null text2
				// gives a positive result.
				compareTo = String.Compare(text1, text2, StringComparison.Ordinal);
				if (compareTo != 0)
				{
					return true;
				}
			}

			compareTo = 0;
			return false;

		}


		/// <summary>
		/// Returns the hashCode of this object.
		/// </summary>
		public override int GetHashCode()
		{
			return HashCoder.GetHashObj(FText, FFieldName, FFieldId, FTextProperties);
		}


		/// <summary>
		/// Compares to another TDrawingTextRun, returning true if equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (!(obj is TDrawingTextRun)) return false;
			return ((TDrawingTextRun)obj == this);
		}

		


		/// <summary>
		/// Compares Two TDrawingTextRun for equality.
		/// </summary>
		public static bool operator ==(TDrawingTextRun o1, TDrawingTextRun o2)
		{
			return o1.CompareTo(o2) == 0;
		}

		/// <summary>
		/// Compares Two TDrawingTextRun for inequality.
		/// </summary>
		public static bool operator !=(TDrawingTextRun o1, TDrawingTextRun o2)
		{
			return !(o1 == o2);
		}


		/// <summary>
		/// Compares Two TDrawingTextRun for inequality.
		/// </summary>
		public static bool operator <(TDrawingTextRun o1, TDrawingTextRun o2)
		{
			return o1.CompareTo(o2) < 0;
		}

		/// <summary>
		/// Compares Two TDrawingTextRun for inequality.
		/// </summary>
		public static bool operator >(TDrawingTextRun o1, TDrawingTextRun o2)
		{
			return o1.CompareTo(o2) > 0;
		}

		#endregion

		/// <summary>
		/// Returns the value of this text run as a string.
		/// </summary>
		public override string ToString()
		{
			// A field shows as its name in braces, for example "{Page}", rather than its current
			// text.
			if (IsFieldName)
			{
				return "{" + FFieldName + "}";
			}
			return Text;
		}

		/// <summary>
		/// Returns true if this textRun is A Break character (&lt;br&gt;)
		/// </summary>
		public bool IsBreak
		{
			// A break run is one whose whole text is a single carriage return.
			get { return Text == "\r"; }
		}

		/// <summary>
		/// Returns a copy of this run with a new field id if it is a field.
		/// </summary>
		public TDrawingTextRun WithNewFieldId()
		{
			// A field with no id is returned as it is, even if it has a field name.
			if (String.IsNullOrEmpty(FieldId))
			{
				return this;
			}
			// Format "B" gives a GUID in braces, for example
			// {xxxxxxxx-xxxx-xxxx-xxxx-xxxxxxxxxxxx}. The invariant culture keeps it the same in
			// every locale.
			string id = Guid.NewGuid().ToString("B", CultureInfo.InvariantCulture);
			return TDrawingTextRun.CreateField(FFieldName, id, this.Text, this.TextProperties);
		}
	}


	/// <summary>
	/// A mutable builder for text properties. Set the fields, then call GetProps to get the
	/// immutable value.
	/// </summary>
	internal struct TMutableDrawingTextProperties
	{
		public TFillStyle FFill;
		public TLineStyle FLine;
		public TEffectProperties FEffects;
		public TDrawingColor? FHighlight;
		public TDrawingUnderline FUnderline;
		public TThemeTextFont? FLatin;
		public TThemeTextFont? FEastAsian;
		public TThemeTextFont? FComplexScript;
		public TThemeTextFont? FSymbol;
		public TDrawingHyperlink FHyperlinkClick;
		public TDrawingHyperlink FHyperlinkMouseOver;
		public bool FRightToLeft;
		public TDrawingTextAttributes FAttributes;


		public TDrawingTextProperties GetProps()
		{
			return new TDrawingTextProperties(FFill, FLine, FEffects, FHighlight, FUnderline, FLatin, FEastAsian, FComplexScript, FSymbol, FHyperlinkClick, FHyperlinkMouseOver, FRightToLeft, FAttributes);
		}

		public static TMutableDrawingTextProperties Empty 
		{
			get
			{
				// Every field starts from TDrawingTextProperties.Empty, so a field left unset
				// still matches the empty properties.
				TDrawingTextProperties p = TDrawingTextProperties.Empty;
				return new TMutableDrawingTextProperties()
				{
					FFill = p.Fill,
					FLine = p.Line,
					FEffects = p.Effects,
					FHighlight = p.Highlight,
					FUnderline = p.Underline,
					FLatin = p.Latin,
					FEastAsian = p.EastAsian,
					FComplexScript = p.ComplexScript,
					FSymbol = p.Symbol,
					FHyperlinkClick = p.HyperlinkClick,
					FHyperlinkMouseOver = p.HyperlinkMouseOver,
					FRightToLeft = p.RightToLeft,
					FAttributes = p.Attributes,
				};
			}
		}

	}
}
