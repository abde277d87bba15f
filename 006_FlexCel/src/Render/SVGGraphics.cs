/*
 * Turns drawing calls into SVG markup, writing each element straight to an XmlWriter in the order
 * the calls arrive. BeginDoc opens the root svg element; Rotate, Scale and every clip open a g
 * element that stays open and is counted in Groups. SaveState records that count with a copy of
 * the drawing matrix, and RestoreState closes the groups opened since then and restores the
 * matrix. Clip shapes and non-solid brushes are added to two lists and referenced by id through
 * url(#...); EndDoc closes any open groups, writes those lists inside a defs element and closes
 * the root, so it must come last.
 */
using System;
using System.Drawing;
using System.Xml;
using FlexCel.Core;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

namespace FlexCel.Render
{
	internal class SVGGraphics : TBaseGraphics
	{
		/// <summary>
		/// Output target; elements are written immediately, so nesting in the SVG follows call
		/// order exactly.
		/// </summary>
		private readonly XmlWriter Canvas;
		/// <summary>
		/// Set by BeginDoc and read by PageRect when exclusion clips are written in EndDoc.
		/// </summary>
		private TUISize PageSizeInPoints;
		/// <summary>
		/// True once a clip group has been opened; ResetClip does nothing while it is false.
		/// </summary>
		private bool Clipped = false;
		/// <summary>
		/// Every SetClipped call passes TUIRectangle.Empty, so ClipBounds reports an empty
		/// rectangle even while clipped.
		/// </summary>
		private TUIRectangle ClipRect = TUIRectangle.Empty;

		/// <summary>
		/// Number of g elements opened by transforms and clips that are still unclosed.
		/// </summary>
		private int Groups;

		/// <summary>
		/// Each entry holds the group depth and a matrix copy taken at SaveState, for RestoreState
		/// to return to.
		/// </summary>
		private readonly Stack<TSVGState> State = new Stack<TSVGState>();
		private readonly TSVGClipList Clips;
		private readonly TSVGFillList Fills;
		private readonly bool LinksInNewWindow;

		/// <summary>
		/// Six-element affine matrix kept in step with the transforms written, starting as
		/// identity, so Transform and GetMatrix see points as the SVG viewer will.
		/// </summary>
		private double[] DrawingMatrix;

		internal const string XLinkNamespace = "http://www.w3.org/1999/xlink";
		private const string SVGNamespace = "http://www.w3.org/2000/svg";

		/// <summary>
		/// The same id prefix goes to both definition lists.
		/// </summary>
		internal SVGGraphics(XmlWriter aCanvas, string aIdPrefix, bool aLinksInNewWindow)
		{
			Canvas = aCanvas;
			Clips = new TSVGClipList(aIdPrefix);
			Fills = new TSVGFillList(aIdPrefix);
			LinksInNewWindow = aLinksInNewWindow;
			DrawingMatrix = new double[] { 1.0, 0.0, 0.0, 1.0, 0.0, 0.0, };
		}

		/// <summary>
		/// Resets depth and matrix and pushes a base state at depth 0, which ResetClip and
		/// RestoreState later pop back to.
		/// </summary>
		public override void CreateSFormat()
		{
			base.CreateSFormat();
			Groups = 0;
			DrawingMatrix = new double[] { 1.0, 0.0, 0.0, 1.0, 0.0, 0.0, };
			SaveState();
		}

		/// <summary>
		/// viewBox and width/height use the same numbers with a pt unit, so one user unit is one
		/// point; a 612 x 792 page gives viewBox "0 0 612 792" and width "612pt". The root element
		/// is left open for EndDoc.
		/// </summary>
		public void BeginDoc(string title, string description, TUISize sizeInPoints, IEnumerable<TSVGAttribute> ExtraAttributes)
		{
			PageSizeInPoints = sizeInPoints;
			Canvas.WriteStartElement("svg", SVGNamespace);
			Canvas.WriteAttributeString("xmlns", "xlink", null, XLinkNamespace);
			Canvas.WriteAttributeString("version", "1.1");
			Canvas.WriteAttributeString("viewBox", "0 0 " + GetFloat(sizeInPoints.Width) + " " + GetFloat(sizeInPoints.Height));
			Canvas.WriteAttributeString("width", GetFloat(sizeInPoints.Width) + "pt");
			Canvas.WriteAttributeString("height", GetFloat(sizeInPoints.Height) + "pt");

			if (ExtraAttributes != null) foreach (var att in ExtraAttributes) Canvas.WriteAttributeString(att.Name, att.Namespace, att.Value);

			if (!string.IsNullOrEmpty(title))
			{
				Canvas.WriteElementString("title", title);
			}

			if (!string.IsNullOrEmpty(description))
			{
				Canvas.WriteElementString("desc", description);
			}
		}

		/// <summary>
		/// Groups are closed first so defs becomes a direct child of svg; defs is written only when
		/// at least one clip or fill was registered.
		/// </summary>
		public void EndDoc()
		{
			CompleteGroups(Groups);
			if (Clips.Count > 0 || Fills.Count > 0)
			{
				Canvas.WriteStartElement("defs");
				DefineClips();
				DefineFills();
				Canvas.WriteEndElement();
			}
			Canvas.WriteEndElement();
		}

		/// <summary>
		/// Writes Count end tags, which assumes the innermost open elements are those groups.
		/// </summary>
		private void CompleteGroups(int Count)
		{
			for (int i = 0; i < Count; i++) Canvas.WriteEndElement();
			Groups -= Count;
		}

		public override TUIRectangle ClipBounds { get { return ClipRect; } }

		/// <summary>
		/// The translate, rotate(-Alpha), translate sequence turns about (x, y); Rotate(10, 20, 90)
		/// writes "translate(10,20)rotate(-90)translate(-10,-20)". The same three steps are applied
		/// to DrawingMatrix so it keeps matching.
		/// </summary>
		public override void Rotate(double x, double y, double Alpha)
		{
			Canvas.WriteStartElement("g");
			Groups++;

			Canvas.WriteAttributeString("transform", "translate(" + GetFloat(x) + "," + GetFloat(y) + ")" + "rotate(" + GetFloat(-Alpha) + ")translate(" + GetFloat(-x) + "," + GetFloat(-y) + ")");
			double Radians = Alpha * Math.PI / 180;
			double xRot = Math.Cos(Radians);
			double yRot = Math.Sin(Radians);
			TranslateMatrix(ref DrawingMatrix, x, y);
			RotateMatrix(ref DrawingMatrix, xRot, yRot);
			TranslateMatrix(ref DrawingMatrix, -x, -y);
		}

		/// <summary>
		/// Scales about (x, y): Scale(5, 5, 2, 2) leaves (5,5) fixed and moves (6,5) to (7,5). The
		/// group stays open until RestoreState or EndDoc.
		/// </summary>
		public override void Scale(double x, double y, double xScale, double yScale)
		{
			Canvas.WriteStartElement("g");
			Groups++;

			Canvas.WriteAttributeString("transform", "translate(" + GetFloat(x) + "," + GetFloat(y) + ")" + "scale(" + GetFloat(xScale) + "," + GetFloat(yScale) + ")" + "translate(" + GetFloat(-x) + "," + GetFloat(-y) + ")");
			TranslateMatrix(ref DrawingMatrix, x, y);
			ScaleMatrix(ref DrawingMatrix, xScale, yScale);
			TranslateMatrix(ref DrawingMatrix, -x, -y);
		}

		/// <summary>
		/// Scales about the origin, in a new group that stays open like the other transforms.
		/// </summary>
		public override void Scale(double xScale, double yScale)
		{
			Canvas.WriteStartElement("g");
			Groups++;

			Canvas.WriteAttributeString("transform", "scale(" + GetFloat(xScale) + "," + GetFloat(yScale) + ")");
			ScaleMatrix(ref DrawingMatrix, xScale, yScale);
		}

		/// <summary>
		/// Only maps the point through the tracked matrix; nothing is written.
		/// </summary>
		public override TPointF Transform([byval]TPointF p)
		{
			return Transform(p, DrawingMatrix);
		}

		/// <summary>
		/// A copy is returned so saved states and callers cannot change the live matrix;
		/// RestoreState assigns the stored array back directly.
		/// </summary>
		public override double[] GetMatrix()
		{
			return (double[])DrawingMatrix.Clone();
		}

		#region Utility
		/// <summary>
		/// Invariant culture keeps '.' as the separator, and the format gives at most five decimals
		/// with no trailing zeros: 2.0 gives "2", 0.123456 gives "0.12346".
		/// </summary>
		public static string GetFloat(double d)
		{
			string result = d.ToString("0.#####", CultureInfo.InvariantCulture);
			if (result == "-0") return "0"; //Can not find a way to prevent minus zero
			return result;
		}

		public static string GetPaint(TUIColor aColor)
		{
			return THtmlColors.GetColor(aColor);
		}

		/// <summary>
		/// An empty result means no stroke-dasharray is written; otherwise the lengths are space
		/// separated.
		/// </summary>
		private static string GetDashes(TUIDashStyle ds, double penWidth, TLineCap lineCap)
		{
			double[] dashes = DashCalculator.GetDashStyle(ds, penWidth, lineCap, true);
			if (dashes == null) return string.Empty;

			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < dashes.Length; i++)
			{
				if (i > 0) sb.Append(' ');
				sb.Append(GetFloat(dashes[i]));
			}
			return sb.ToString();
		}

		/// <summary>
		/// A null pen writes only stroke-width 0. Width is raised to at least 1, so 0.25 becomes
		/// "1", and opacity is alpha/255, so alpha 128 gives "0.50196". Cap and join are written
		/// only when they differ from Flat and Miter, which match the SVG defaults butt and miter.
		/// </summary>
		private void SetPen(TUIPen aPen)
		{
			if (aPen == null)
			{
				Canvas.WriteAttributeString("stroke-width", "0");
			}
			else
			{
				Canvas.WriteAttributeString("stroke", GetPaint(aPen.Color));
				Canvas.WriteAttributeString("stroke-opacity", GetFloat(aPen.Color.A / 255f));
				Canvas.WriteAttributeString("stroke-width", GetFloat(Math.Max(1.0, aPen.Width)));
				string dashes = GetDashes(aPen.DashStyle, aPen.Width, aPen.LineCap);
				if (!string.IsNullOrEmpty(dashes))
				{
					Canvas.WriteAttributeString("stroke-dasharray", dashes);
				}
				if (aPen.LineCap != TLineCap.Flat)
				{
					Canvas.WriteAttributeString("stroke-linecap", GetLineCap(aPen.LineCap));
				}
				if (aPen.LineJoin != TLineJoin.Miter)
				{
					Canvas.WriteAttributeString("stroke-linejoin", GetLineJoin(aPen.LineJoin));
				}
				if (aPen.LineJoin != TLineJoin.Miter || aPen.MiterLimit < 1.0)
				{
					Canvas.WriteAttributeString("stroke-miterlimit", GetFloat(aPen.MiterLimit));
				}

			}
		}

		/// <summary>
		/// Flat and any value not listed map to "butt".
		/// </summary>
		private static string GetLineCap(TLineCap aPenLineCap)
		{
			switch (aPenLineCap)
			{
				case TLineCap.Round:
					return "round";
				case TLineCap.Square:
					return "square";
				default:
					return "butt";
			}
		}

		/// <summary>
		/// Miter and any value not listed map to "miter".
		/// </summary>
		private static string GetLineJoin(TLineJoin aPenLineJoin)
		{
			switch (aPenLineJoin)
			{
				case TLineJoin.Bevel:
					return "bevel";
				case TLineJoin.Round:
					return "round";
				default:
					return "miter";
			}
		}

		/// <summary>
		/// Writes font attributes onto the element currently open; the size is in points, which
		/// matches the viewBox units.
		/// </summary>
		private void SetFont(TUIFont aFont, TUITextDecoration aTextDecoration)
		{
			Canvas.WriteAttributeString("font-family", aFont.Name);
			if (aFont.Italic) Canvas.WriteAttributeString("font-style", "italic");
			if (aFont.Bold) Canvas.WriteAttributeString("font-weight", "bold");
			Canvas.WriteAttributeString("font-size", GetFloat(aFont.SizeInPoints));

			string cssUnderline = "";
			string cssText = "";

			// Single and double underline both become "underline"; a strikeout then adds
			// "line-through", giving "underline line-through".
			switch (aTextDecoration.Underline)
			{
				case TUIUnderline.Single:
					cssUnderline = "underline";
					break;
				case TUIUnderline.Double:
					cssUnderline = "underline";
					cssText = "double";
					break;
			}

			if (aTextDecoration.Strikeout != TUIStrikeout.None)
			{
				if (cssUnderline != "") cssUnderline += " ";
				cssUnderline += "line-through";
				cssText = "";
			}
			if (cssUnderline != "")
				Canvas.WriteAttributeString("text-decoration", cssUnderline);
		}

		/// <summary>
		/// Solid colours are written inline; the four other brush kinds are registered in Fills and
		/// referenced by id, and anything else gets fill "none".
		/// </summary>
		private void SetBrush(TUIBrush aBrush)
		{
			if (aBrush is TUISolidBrush)
			{
				var sb = (TUISolidBrush)aBrush;
				SetSolidColor(sb.Color);
			}
			else
			{
				TUILinearGradientBrush brush;
				TUIPathGradientBrush pgBrush;
				TUITextureBrush tBrush;
				TUIHatchBrush hBrush;
				if (FlexCel.Core.FlxUtils.IsType<TUILinearGradientBrush>(aBrush, out brush))
				{
					string href = Fills.Add(brush);
					Canvas.WriteAttributeString("fill", "url(#" + href + ")");
				}
				else if (FlexCel.Core.FlxUtils.IsType<TUIPathGradientBrush>(aBrush, out pgBrush))
				{
					string href = Fills.Add(pgBrush);
					Canvas.WriteAttributeString("fill", "url(#" + href + ")");
				}
				else if (FlexCel.Core.FlxUtils.IsType<TUITextureBrush>(aBrush, out tBrush))
				{
					string href = Fills.Add(tBrush);
					Canvas.WriteAttributeString("fill", "url(#" + href + ")");
				}
				else if (FlexCel.Core.FlxUtils.IsType<TUIHatchBrush>(aBrush, out hBrush))
				{
					string href = Fills.Add(hBrush);
					Canvas.WriteAttributeString("fill", "url(#" + href + ")");
				}
				else Canvas.WriteAttributeString("fill", "none");
			}
		}

		private void SetSolidColor(TUIColor aColor)
		{
			Canvas.WriteAttributeString("fill", GetPaint(aColor));
			Canvas.WriteAttributeString("fill-opacity", GetFloat(aColor.A / 255f));
		}

		/// <summary>
		/// Each registered fill becomes its main element, named by its 1-based position, with its
		/// attributes and one level of child elements that carry attributes and no text.
		/// </summary>
		private void DefineFills()
		{
			for (int i = 0; i < Fills.Count; i++)
			{
				var fill = Fills[i];
				Canvas.WriteStartElement(fill.MainElement.ElementName);
				Canvas.WriteAttributeString("id", Fills.FillName(i + 1));
				var attributes = fill.MainElement.Attributes;
				for (int j = 0; j < attributes.Length; j++)
				{
					var a = attributes[j];
					Canvas.WriteAttributeString(a.NameString(), a.NamespaceString(), a.ValueString());
				}

				var elements = fill.Children;
				for (int j = 0; j < elements.Length; j++)
				{
					var el = elements[j];
					Canvas.WriteStartElement(el.ElementName);
					var atts = el.Attributes;
					for (int k = 0; k < atts.Length; k++)
					{
						var a = atts[k];
						Canvas.WriteAttributeString(a.NameString(), a.NamespaceString(), a.ValueString());
					}
					Canvas.WriteEndElement();
				}

				Canvas.WriteEndElement();
			}
		}

		/// <summary>
		/// Formats points as "x,y" pairs separated by spaces, e.g. "0,0 10,5", as polyline and
		/// polygon need.
		/// </summary>
		private void SetPoints(TPointF[] points)
		{
			StringBuilder sb = new StringBuilder();

			for (int pt = 0; pt < points.Length; pt++)
			{
				if (pt > 0) sb.Append(' ');
				sb.Append(GetFloat(points[pt].X));
				sb.Append(',');
				sb.Append(GetFloat(points[pt].Y));
			}

			Canvas.WriteAttributeString("points", sb.ToString());
		}

		/// <summary>
		/// The group stays open, so the clip applies to everything drawn after it until a
		/// RestoreState or ResetClip closes it; a further clip opens a group inside this one, so
		/// clips intersect.
		/// </summary>
		private void SetClip(TSVGClip clip)
		{
			string clipId = Clips.Add(clip);
			Canvas.WriteStartElement("g");
			Groups++;
			Canvas.WriteAttributeString("clip-path", "url(#" + clipId + ")");
		}

		/// <summary>
		/// One clipPath per registered clip, named by 1-based position; a None style leaves it
		/// empty.
		/// </summary>
		private void DefineClips()
		{
			for (int i = 0; i < Clips.Count; i++)
			{
				var clip = Clips[i];
				Canvas.WriteStartElement("clipPath");
				Canvas.WriteAttributeString("id", Clips.ClipName(i + 1));

				switch (clip.ClippingStyle)
				{
					case TClippingStyle.None:
						break;
					case TClippingStyle.Include:
						SetIncludeClip(clip);
						break;
					case TClippingStyle.Exclude:
						SetExcludeClip(clip);
						break;
				}
				Canvas.WriteEndElement();
			}
		}

		/// <summary>
		/// Include clips draw the shape itself as the clipping area.
		/// </summary>
		private void SetIncludeClip(TSVGClip clip)
		{
			switch (clip.ClipType)
			{
				case TSVGClipType.Rectangle:
					Canvas.WriteStartElement("rect");
					// Left, top, right and bottom come from the first point of Points[0],
					// Points[1], Points[2] and Points[3] in turn.
					SetRect(TUIRectangle.FromLTRB(clip.Points[0][0].X, clip.Points[1][0].Y, clip.Points[2][0].X, clip.Points[3][0].Y));
					Canvas.WriteEndElement();
					break;
				case TSVGClipType.Path:
					Canvas.WriteStartElement("path");
					StringBuilder sb = new StringBuilder();
					var sep = "";
					// Subpaths with fewer than two points are skipped, and the separator becomes a
					// space only after the first one is written.
					for (int i = 0; i < clip.Points.Length; i++)
					{
						if (clip.Points[i] == null || clip.Points[i].Length < 2)
						{
							//nothing. Empty path.
						}
						else
						{
							SetPathPoints(ref sb, clip.Points[i], sep);
							sep = " ";
						}
					}
					Canvas.WriteAttributeString("d", sb.ToString());
					Canvas.WriteEndElement();
					break;
				case TSVGClipType.Polygon:
					Canvas.WriteStartElement("polygon");
					// Only the first point array is used for a polygon.
					SetPoints(clip.Points[0]);
					Canvas.WriteEndElement();
					break;
				default:
					FlxMessages.ThrowException(FlxErr.ErrInternalError);
					break;
			}
		}

		/// <summary>
		/// evenodd on the clipPath, with the page rectangle added to the shape, makes the shape a
		/// hole: the kept area is the page minus the shape.
		/// </summary>
		private void SetExcludeClip(TSVGClip clip)
		{
			Canvas.WriteAttributeString("clip-rule", "evenodd");
			switch (clip.ClipType)
			{
				case TSVGClipType.Rectangle:
					Canvas.WriteStartElement("path");
					// The four corners are traced in the order Points[0] to Points[3], each from
					// the first point of its array.
					Canvas.WriteAttributeString("d",
						PageRect() +
						"M" + GetFloat(clip.Points[0][0].X) + "," + GetFloat(clip.Points[0][0].Y) +
						"L" + GetFloat(clip.Points[1][0].X) + "," + GetFloat(clip.Points[1][0].Y) +
						"L" + GetFloat(clip.Points[2][0].X) + "," + GetFloat(clip.Points[2][0].Y) +
						"L" + GetFloat(clip.Points[3][0].X) + "," + GetFloat(clip.Points[3][0].Y) + "Z");
					Canvas.WriteEndElement();
					break;
				case TSVGClipType.Path:
					Canvas.WriteStartElement("path");
					StringBuilder sb = new StringBuilder();
					// The page rectangle is only written with the first valid subpath; if every
					// subpath is skipped, d is empty.
					string sep = PageRect();
					for (int i = 0; i < clip.Points.Length; i++)
					{
						if (clip.Points[i] == null || clip.Points[i].Length < 2)
						{
							//nothing. Empty path.
						}
						else
						{
							SetPathPoints(ref sb, clip.Points[i], sep);
							// Only the first written subpath has the page rectangle before it, so
							// each one is cut out of the page by the evenodd rule.
							sep = " ";
						}
					}
					Canvas.WriteAttributeString("d", sb.ToString());
					Canvas.WriteEndElement();
					break;
				case TSVGClipType.Polygon:
					Canvas.WriteStartElement("path");
					Canvas.WriteAttributeString("d", PageRect() + PolygonToPath(clip.Points[0]));
					Canvas.WriteEndElement();
					break;
				default:
					FlxMessages.ThrowException(FlxErr.ErrInternalError);
					break;
			}
		}

		/// <summary>
		/// Starts with M and adds L per point without closing: (0,0),(10,0),(10,10) gives
		/// "M0,0L10,0L10,10". Empty input gives "".
		/// </summary>
		private static string PolygonToPath(TPointF[] points)
		{
			if (points.Length == 0) return "";
			StringBuilder sb = new StringBuilder();
			sb.Append("M" + GetFloat(points[0].X) + "," + GetFloat(points[0].Y));
			for (int i = 1; i < points.Length; i++)
			{
				sb.Append("L" + GetFloat(points[i].X) + "," + GetFloat(points[i].Y));
			}
			return sb.ToString();
		}

		/// <summary>
		/// Closed outline of the whole page; for 100 x 50 it is "M0,0 L100,0 L100,50 L0,50Z".
		/// </summary>
		private string PageRect()
		{
			return "M0,0" + " L" + GetFloat(PageSizeInPoints.Width) + ",0 L" + GetFloat(PageSizeInPoints.Width) + "," + GetFloat(PageSizeInPoints.Height) + " L0," + GetFloat(PageSizeInPoints.Height) + "Z";
		}

		private void SetRect(TUIRectangle rect)
		{
			Canvas.WriteAttributeString("x", GetFloat(rect.X));
			Canvas.WriteAttributeString("y", GetFloat(rect.Y));
			Canvas.WriteAttributeString("width", GetFloat(rect.Width));
			Canvas.WriteAttributeString("height", GetFloat(rect.Height));
		}

		/// <summary>
		/// Writes one subpath of cubic Beziers: the first point is the start, then each group of
		/// three points is one curve segment. Needs at least one point; callers pass at least two.
		/// </summary>
		private static void SetPathPoints(ref StringBuilder pts, TPointF[] points, string prepend)
		{
			if (prepend != null) pts.Append(prepend);
			pts.Append('M');
			pts.Append(GetFloat(points[0].X));
			pts.Append(',');
			pts.Append(GetFloat(points[0].Y));
			pts.Append('C');
			for (int i = 1; i < points.Length; i++)
			{
				if (i > 1)
				{
					// After the first point, points come in groups of three per curve segment;
					// each group after the first starts a new 'C' command.
					if (i % 3 == 1) pts.Append('C');
					else pts.Append(' ');
				}
				pts.Append(GetFloat(points[i].X));
				pts.Append(',');
				pts.Append(GetFloat(points[i].Y));
			}

			// A valid count is 4, 7, 10 and so on; otherwise the last point is repeated until it
			// is.
			if (points.Length < 4 || (points.Length - 4) % 3 != 0)
			{
				//Append closing points
				int toAdd = 4;
				// Example: 6 points give toAdd = 4 + 0 + 3 = 7, so one copy is added; 2 points
				// give toAdd 4, so two copies make "Mp0Cp1 p1 p1".
				if (points.Length > 4) toAdd = 4 + (points.Length - 4) / 3 * 3 + 3;
				for (int i = points.Length; i < toAdd; i++)
				{
					pts.Append(' ');
					//we have to add points until formula is ok. We don't use GetLastPoint because this is not expensive.
					//and we don't need to apply drawing matrix
					pts.Append(GetFloat(points[points.Length - 1].X));
					pts.Append(',');
					pts.Append(GetFloat(points[points.Length - 1].Y));
				}
			}
		}
		#endregion

		#region Strings
		/// <summary>
		/// Same as the next overload with no pen.
		/// </summary>
		public override void DrawString(TTextAndUnicodeInfo Text, TUIFont aFont, TUITextDecoration aTextDecoration, TUIBrush aBrush, ref double x, double y, bool needsToIncX, double xExtent, TUIInfo UIInfo)
		{
			DrawString(Text, aFont, aTextDecoration, null, aBrush, ref x, y, needsToIncX, xExtent, UIInfo);
		}

		/// <summary>
		/// Writes one text element whose x is the start edge and whose y is the baseline, found by
		/// subtracting the font descent from y.
		/// </summary>
		public override void DrawString(TTextAndUnicodeInfo Text, TUIFont aFont, TUITextDecoration aTextDecoration, TUIPen aPen, TUIBrush aBrush, ref double x, double y, bool needsToIncX, double xExtent, TUIInfo UIInfo)
		{
			// Nothing is written when PointOutside.CheckOnly(x, y) is true.
			if (PointOutside.CheckOnly(x, y)) return;
			TFlxReadingOrder ReadingOrder = Text.DefinedReadingOrder();
			if (string.IsNullOrEmpty(Text.Text.Value)) return;
			string TextValue = Text.Text.Value.Replace(FlxConvert.ParagraphMark, "");

			double xInit = x;
			// For right-to-left text the anchor moves to the right edge, x + xExtent, and the rtl
			// direction makes the text run leftwards from it.
			if (ReadingOrder == TFlxReadingOrder.RightToLeft)
			{
				xInit = x + xExtent;
			}

			Canvas.WriteStartElement("text");
			Canvas.WriteAttributeString("x", GetFloat(xInit));
			// Example: y = 100 with a descent of 3 puts the baseline at 97.
			double y0 = y - FontDescent(aFont);
			Canvas.WriteAttributeString("y", GetFloat(y0));

			// Plain text puts its style attributes on the text element itself, then advances x by
			// the measured width, or by its negative for right-to-left.
			if (Text.Text.RTFRunCount == 0 || UIInfo == null)
			{
				WriteRun(TextValue, aFont, aTextDecoration, aPen, aBrush, ReadingOrder, y0, y0);
				Canvas.WriteEndElement();

				if (needsToIncX)
				{
					x += IncX(MeasureString(Text, aFont, new TPointF(xInit, y), UIInfo).Width, ReadingOrder);
				}
				return;
			}

			//RTF
			SetReadingOrder(ReadingOrder);
			// Rich text is split into runs by the processor, which calls WriteRun for each through
			// the first delegate and gets descents through the second; x is not advanced on this
			// path.
			TSVGDrawRunProcessor procRtf = new TSVGDrawRunProcessor(Canvas, UIInfo, y0, aFont, aTextDecoration, aPen, aBrush, ReadingOrder, y0,
				delegate(string dText, TUIFont daFont, TUITextDecoration daTextDecoration, TUIPen daPen, TUIBrush daBrush, TFlxReadingOrder dReadingOrder, double dy, double dy0)
				{
					WriteRun(dText, daFont, daTextDecoration, daPen, daBrush, dReadingOrder, dy, dy0);
				},
				delegate(TUIFont dfont) { return FontDescent(dfont); });
			Text.UnicodeBreak(true, procRtf);
			Canvas.WriteEndElement();
		}

		/// <summary>
		/// All attributes are written before the text, because XmlWriter cannot add attributes to
		/// an element once content has been written. y is written only when a run's baseline
		/// differs from the element's baseline.
		/// </summary>
		private void WriteRun(string Text, TUIFont aFont, TUITextDecoration aTextDecoration, TUIPen aPen, TUIBrush aBrush, TFlxReadingOrder ReadingOrder, double y, double y0)
		{
			bool needsPreserve;
			var runText = CleanText(Text, out needsPreserve);
			if (y != y0) Canvas.WriteAttributeString("y", GetFloat(y));
			// Written as xml:space="preserve" when CleanText reports adjacent whitespace that
			// would otherwise collapse.
			if (needsPreserve) Canvas.WriteAttributeString("space", "http://www.w3.org/XML/1998/namespace", "preserve");
			SetFont(aFont, aTextDecoration);
			SetPen(aPen);
			SetBrush(aBrush);
			SetReadingOrder(ReadingOrder);
			Canvas.WriteValue(runText);
		}

		/// <summary>
		/// Negative advance for right-to-left so x moves leftwards.
		/// </summary>
		public override double IncX(double tw, TFlxReadingOrder aReadingOrder)
		{
			if (aReadingOrder == TFlxReadingOrder.RightToLeft) return -tw;
			return tw;
		}

		/// <summary>
		/// Only right-to-left writes anything; bidi-override forces that direction on every
		/// character.
		/// </summary>
		private void SetReadingOrder(TFlxReadingOrder aReadingOrder)
		{
			switch (aReadingOrder)
			{
				case TFlxReadingOrder.Context:
					break;
				case TFlxReadingOrder.LeftToRight:
					break;
				case TFlxReadingOrder.RightToLeft:
					Canvas.WriteAttributeString("direction", "rtl");
					Canvas.WriteAttributeString("unicode-bidi", "bidi-override");
					break;
			}
		}

		/// <summary>
		/// Replaces every control character below a space, other than tab, with one space, and
		/// reports when two whitespace characters sit next to each other. "a b" comes back as the
		/// same string with no flag; "a\r\nb" becomes "a  b" with the flag set, as does "a  b".
		/// </summary>
		private static string CleanText(string s, out bool NeedsPreserveWhitespace)
		{
			const int spaceChar = 0x0020;
			const int tabChar = 0x0009;

			NeedsPreserveWhitespace = false;
			if (string.IsNullOrEmpty(s)) return s;

			//We remove cr and lf. Spaces are allowed in SVG. (tabs too)
			bool pastAddedSpace = false;
			StringBuilder sb = null;
			int Start = 0;
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] > ' ')
				{
					pastAddedSpace = false;
					continue;
				}

				bool isDuplicateSpace = (s[i] == spaceChar || s[i] == tabChar);
				if (isDuplicateSpace)
				{
					if (pastAddedSpace) NeedsPreserveWhitespace = true; //it is an error to add a space after an added space. Needs preserve
					else pastAddedSpace = true; //it is the first space. Next one can't be an added space.
					continue;
				}

				if (pastAddedSpace) NeedsPreserveWhitespace = true;
				pastAddedSpace = true;

				// The builder is created only at the first replacement, so unchanged text is
				// returned without copying.
				if (sb == null) sb = new StringBuilder(s.Length + 20);
				sb.Append(s, Start, i - Start);
				sb.Append(" ");
				Start = i + 1;
			}

			if (sb == null) return s;
			sb.Append(s, Start, s.Length - Start);
			return sb.ToString();
		}

		/// <summary>
		/// The position is ignored; width and height depend only on text and font.
		/// </summary>
		public override TUISize MeasureString(TTextAndUnicodeInfo Text, TUIFont aFont, TPointF p, TUIInfo UIInfo)
		{
			return MeasureString(Text, aFont, UIInfo);
		}

		/// <summary>
		/// Empty or null text is measured as TTextAndUnicodeInfo.Mg for its height and given width
		/// 0.
		/// </summary>
		public override TUISize MeasureStringEmptyHasHeight(TTextAndUnicodeInfo Text, TUIFont aFont, TUIInfo UIInfo)
		{
			if (Text == null || Text.Text.Length == 0)
			{
				TUISize s = MeasureString(TTextAndUnicodeInfo.Mg, aFont, UIInfo);
				s.Width = 0.0f;
				return s;
			}
			return MeasureString(Text, aFont, UIInfo);
		}

		/// <summary>
		/// Width honours the text's reading order; height is the font height.
		/// </summary>
		public override TUISize MeasureString(TTextAndUnicodeInfo Text, TUIFont aFont, TUIInfo UIInfo)
		{
			return new TUISize(aFont.GetWidth(Text.Text, 0, Text.DefinedReadingOrder()), aFont.GetHeight(0));
		}

		public override double FontDescent(TUIFont aFont)
		{
			return aFont.FontDescent();
		}

		public override double FontLinespacing(TUIFont aFont)
		{
			return aFont.FontLinespacing();
		}
		#endregion

		#region Drawing
		/// <summary>
		/// Requires a pen and at least two points; the fill is set to "none" so the polyline stays
		/// open.
		/// </summary>
		public override void DrawLinesWithoutArrows(TUIPen aPen, TPointF[] points)
		{
			if (aPen == null || points == null || points.Length < 2) return;

			Canvas.WriteStartElement("polyline");
			SetPen(aPen);
			SetBrush(null);
			SetPoints(points);
			Canvas.WriteEndElement();
		}

		/// <summary>
		/// SetPen(null) writes stroke-width 0, so the rectangle has no outline.
		/// </summary>
		public override void FillRectangle(TUIBrush b, [byval]TUIRectangle rect)
		{
			if (b == null) return;
			Canvas.WriteStartElement("rect");
			SetPen(null);
			SetBrush(b);
			SetRect(rect);
			Canvas.WriteEndElement();
		}

		/// <summary>
		/// With None the rectangle is drawn; with Include or Exclude nothing is drawn, and the
		/// rectangle becomes a clip for what follows. Other styles do nothing.
		/// </summary>
		public override void FillRectangle(TUIBrush b, [byval]TUIRectangle rect, TClippingStyle clippingStyle)
		{
			if (b == null) return;
			switch (clippingStyle)
			{
				case TClippingStyle.None:
					Canvas.WriteStartElement("rect");
					SetBrush(b);
					SetRect(rect);
					Canvas.WriteEndElement();
					return;
				case TClippingStyle.Include:
				case TClippingStyle.Exclude:
					SetClip(new TSVGClip(
						TSVGClipType.Rectangle, clippingStyle, new TPointF(rect.Left, rect.Top), new TPointF(rect.Right, rect.Bottom)));
					SetClipped(true, TUIRectangle.Empty);
					return;
			}
		}

		public override void FillRectangle(TUIBrush b, [byval]double x1, [byval]double y1, [byval]double width, [byval]double height)
		{
			if (b == null) return;
			Canvas.WriteStartElement("rect");
			SetPen(null);
			SetBrush(b);
			SetRect(new TUIRectangle(x1, y1, width, height));
			Canvas.WriteEndElement();
		}

		/// <summary>
		/// Stroke only; the brush step writes fill "none".
		/// </summary>
		public override void DrawRectangle(TUIPen pen, [byval]double x, [byval]double y, [byval]double width, [byval]double height)
		{
			if (pen == null) return;
			Canvas.WriteStartElement("rect");
			SetPen(pen);
			SetBrush(null);
			SetRect(new TUIRectangle(x, y, width, height));
			Canvas.WriteEndElement();
		}

		/// <summary>
		/// Skipped only when both pen and brush are null; either one alone still draws.
		/// </summary>
		public override void DrawAndFillRectangle(TUIPen pen, TUIBrush b, [byval]double x, [byval]double y, [byval]double width, [byval]double height)
		{
			if (pen == null && b == null) return;
			Canvas.WriteStartElement("rect");
			SetPen(pen);
			SetBrush(b);
			SetRect(new TUIRectangle(x, y, width, height));
			Canvas.WriteEndElement();
		}

		/// <summary>
		/// With None all subpaths go into one path element; closePath is read at the same index as
		/// points, so it must be at least as long. Other styles register a clip only when a brush
		/// is given, and the pen is ignored.
		/// </summary>
		public override void DrawAndFillBeziersWithoutArrows(TUIPen pen, TUIBrush brush, TPointF[][] points, bool[] closePath, TClippingStyle clippingStyle)
		{
			if (points == null || points.Length == 0) return;
			switch (clippingStyle)
			{
				case TClippingStyle.None:
					Canvas.WriteStartElement("path");
					SetPen(pen);
					SetBrush(brush);
					StringBuilder sb = new StringBuilder();
					var sep = "";

					for (int i = 0; i < points.Length; i++)
					{
						if (points[i] == null || points[i].Length < 2)
						{
							//nothing. Empty path.
						}
						else
						{
							SetPathPoints(ref sb, points[i], sep);
							sep = " ";
							if (closePath[i]) sb.Append("Z");
						}
					}

					string path = sb.ToString();
					Canvas.WriteAttributeString("d", path);
					Canvas.WriteEndElement();
					return;
			}

			if (brush != null)
			{
				SetClip(new TSVGClip(TSVGClipType.Path, clippingStyle, points));
				SetClipped(true, TUIRectangle.Empty);
			}
		}

		/// <summary>
		/// Same split as the Bezier version: draw for None, otherwise clip when a brush is given.
		/// </summary>
		public override void DrawAndFillPolygon(TUIPen pen, TUIBrush brush, TPointF[] points, TClippingStyle clippingStyle)
		{
			switch (clippingStyle)
			{
				case TClippingStyle.None:
					Canvas.WriteStartElement("polygon");
					SetPen(pen);
					SetBrush(brush);
					SetPoints(points);
					Canvas.WriteEndElement();
					return;
			}

			if (brush != null)
			{
				SetClip(new TSVGClip(TSVGClipType.Polygon, clippingStyle, points));
				SetClipped(true, TUIRectangle.Empty);
			}
		}

		/// <summary>
		/// Skips images or target rectangles with no positive size; preserveAspectRatio none
		/// stretches the image to fill the rectangle.
		/// </summary>
		private void DrawImage(bool IsSVG, TUIImage image, TUIRectangle rect, Stream imgData, long transparentColor, bool DefaultToJpeg)
		{
			if (image.Width <= 0 || image.Height <= 0) return;
			if (rect.Width <= 0 || rect.Height <= 0)
			{
				return;
			}
			string imgDataUri = GetImageData(IsSVG && imgData != null, image, imgData, transparentColor, DefaultToJpeg);
			if (imgDataUri == null) return;

			Canvas.WriteStartElement("image");
			SetRect(rect);
			Canvas.WriteAttributeString("preserveAspectRatio", "none");
			Canvas.WriteAttributeString("href", XLinkNamespace, imgDataUri);

			Canvas.WriteEndElement();
		}

		/// <summary>
		/// SVG data is embedded as image/svg+xml, returning "" if none was given. Otherwise, JPEG
		/// or PNG source bytes are embedded unchanged; any other case re-encodes the image as JPEG
		/// or PNG, depending on DefaultToJpeg.
		/// </summary>
		public static string GetImageData(bool IsSVG, TUIImage image, Stream  imgData, long transparentColor, bool DefaultToJpeg)
		{
			if (IsSVG)
			{
				if (imgData == null) return "";

				return THtmlDataUri.GetUriBase64("image/svg+xml", GetBytes(imgData));
			}
			{ //Not an SVG
				if (imgData != null)
				{
					if (image.RawFormat == TXlsImgType.Jpeg)
					{
						return THtmlDataUri.GetUriBase64("image/jpeg", GetBytes(imgData));
					}
					if (image.RawFormat == TXlsImgType.Png)
					{
						return THtmlDataUri.GetUriBase64("image/png", GetBytes(imgData));
					}
				}
			}
			using (MemoryStream ms = new MemoryStream())
			{
				if (DefaultToJpeg)
				{
					image.Save(ms, TXlsImgType.Jpeg);
					return THtmlDataUri.GetUriBase64("image/jpeg", ms.ToArray());
				}
				else
				{
					image.Save(ms, TXlsImgType.Png);
					return THtmlDataUri.GetUriBase64("image/png", ms.ToArray());
				}
			}
		}

		/// <summary>
		/// Rewinds to position 0 and sizes the buffer from Length, so the stream must be seekable.
		/// </summary>
		private static byte[] GetBytes(Stream imgData)
		{
			imgData.Position = 0;
			var bytes = new byte[imgData.Length];
			FlexCel.Core.Sh.Read(imgData, bytes, 0, bytes.Length);
			return bytes;
		}

		/// <summary>
		/// Needs a pen; only stroke attributes and the two end points are written.
		/// </summary>
		public override void DrawLineWithoutArrows(TUIPen aPen, [byval]double x1, [byval]double y1, [byval]double x2, [byval]double y2)
		{
			if (aPen == null) return;
			Canvas.WriteStartElement("line");
			SetPen(aPen);
			Canvas.WriteAttributeString("x1", GetFloat(x1));
			Canvas.WriteAttributeString("y1", GetFloat(y1));
			Canvas.WriteAttributeString("x2", GetFloat(x2));
			Canvas.WriteAttributeString("y2", GetFloat(y2));
			Canvas.WriteEndElement();
		}
		#endregion

		#region Matrix, rot & Clip
		private void SetClipped(bool clipState, TUIRectangle r)
		{
			Clipped = clipState;
			ClipRect = r;
		}

		/// <summary>
		/// A rectangle Include clip in its own group, which inside earlier clip groups intersects
		/// with them.
		/// </summary>
		private void IntersectClipRegion(TUIRectangle rect)
		{
			SetClip(new TSVGClip(TSVGClipType.Rectangle, TClippingStyle.Include, new TPointF(rect.Left, rect.Top), new TPointF(rect.Right, rect.Bottom)));
		}

		public override void SetClipIntersect([byval]TUIRectangle rect)
		{
			IntersectClipRegion(rect);
			SetClipped(true, TUIRectangle.Empty);
		}

		/// <summary>
		/// Pops the last saved state, closing every group opened since then, including clips, and
		/// pushes it again so a later RestoreState still has an entry. Transforms made since that
		/// save are dropped as well.
		/// </summary>
		public override void ResetClip()
		{
			if (Clipped == false)
			{
				return;
			}
			RestoreState();
			SaveState();
			SetClipped(false, TUIRectangle.Empty);
		}

		/// <summary>
		/// Called with no matching RestoreState, the entries just pile up; EndDoc still closes all
		/// groups.
		/// </summary>
		public override void SaveState()
		{
			State.Push(new TSVGState(Groups, GetMatrix()));
		}

		/// <summary>
		/// Example: saved at depth 1, then Rotate and SetClipIntersect make Groups 3, so two end
		/// tags are written. Pop throws InvalidOperationException when the stack is empty.
		/// </summary>
		public override void RestoreState()
		{
			TSVGState last = State.Pop();
			CompleteGroups(Groups - last.Level);
			DrawingMatrix = last.Matrix;
		}
		#endregion

		/// <summary>
		/// The link element is closed at once and never counted in Groups; its rectangle has zero
		/// fill opacity, so it is invisible but still takes clicks.
		/// </summary>
		public override void AddHyperlink(double x1, double y1, double width, double height, string Url, string ScreenTip)
		{
			Canvas.WriteStartElement("a");
			Canvas.WriteAttributeString("href", XLinkNamespace, Url);
			if (!string.IsNullOrEmpty(ScreenTip)) Canvas.WriteAttributeString("title", XLinkNamespace, ScreenTip);
			if (LinksInNewWindow) Canvas.WriteAttributeString("show", XLinkNamespace, "new");

			//transparent pen & brush to capture click.
			Canvas.WriteStartElement("rect");
			Canvas.WriteAttributeString("fill", "white");
			Canvas.WriteAttributeString("fill-opacity", "0");
			SetRect(new TUIRectangle(x1, y1, width, height));
			Canvas.WriteEndElement();

			Canvas.WriteEndElement();
		}

		/// <summary>
		/// True, so DrawString uses its rich-text path whenever the text has runs and UIInfo is
		/// given.
		/// </summary>
		public override bool CanRenderRichText { get { return true; } }
	}
}
