using FlexCel.Core;
using System;
using System.Collections.Generic;
#if (MONOTOUCH)
using Color = FlexCel.Pdf.KnownColor;
#else
using System.Drawing;
#endif
#if (MONOANDROID || COCOA)
using System.Drawing;
#endif
#if (WPF)
using ExtraConformance = System.Int32;
using MsoExtraConformance = System.Int32;
using Color = System.Windows.Media.Color;
#endif

namespace FlexCel.XlsAdapter
{
	internal partial class TXlsxDrawingLoader
	{
		private TLineStyle ReadLineStyle()
		{
			int? w = null;
			if (DataStream.HasAttribute("w"))
				w = DataStream.GetAttributeAsInt("w", 0);

			TPenAlignment? alignment = GetPenAlignment(DataStream.GetAttribute("algn"));
			TLineCap? cap = GetLineCap(DataStream.GetAttribute("cap"));
			TCompoundLineType? compoundLineType = GetCompoundLineType(DataStream.GetAttribute("cmpd"));

			TFillStyle fillDefinition = null;
			List<string> parsedEffects = new List<string>();
			TLineDashing? dashDefinition = null;
			TLineJoin? joinStyle = null;
			double? miterLimit = null;
			TLineArrow? headDefinition = null;
			TLineArrow? tailDefinition = null;

			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return new TLineStyle(fillDefinition, w, alignment, cap, compoundLineType, dashDefinition, joinStyle, miterLimit, headDefinition, tailDefinition, parsedEffects.ToArray());
			}

			string parentRecord = DataStream.RecordRawName();
			if (!DataStream.NextTag())
				return new TLineStyle(fillDefinition, w, alignment, cap, compoundLineType, dashDefinition, joinStyle, miterLimit, headDefinition, tailDefinition, parsedEffects.ToArray());

			while (!DataStream.AtEndElement(parentRecord))
			{
				TFillStyle fill;
				if (ReadEG_Fill(out fill))
				{
					fillDefinition = fill;
					continue;
				}

				switch (DataStream.RecordName())
				{
					case "prstDash":
						dashDefinition = GetLineDashing(DataStream.GetAttribute("val"));
						DataStream.FinishTag();
						break;

					case "round":
						joinStyle = TLineJoin.Round;
						DataStream.FinishTag();
						break;

					case "miter":
						joinStyle = TLineJoin.Miter;
						miterLimit = DataStream.GetAttributeAsNullablePercent("lim");
						DataStream.FinishTag();
						break;

					case "bevel":
						joinStyle = TLineJoin.Bevel;
						DataStream.FinishTag();
						break;

					case "tailEnd":
						tailDefinition = GetLineEnd();
						DataStream.FinishTag();
						break;
						
					case "headEnd":
						headDefinition = GetLineEnd();
						DataStream.FinishTag();
						break;

					default:
						parsedEffects.Add(DataStream.GetXml());
						break;
				}
			}

			return new TLineStyle(fillDefinition, w, alignment, cap, compoundLineType, dashDefinition, joinStyle, miterLimit, headDefinition, tailDefinition, parsedEffects.ToArray());
		}

		private TLineArrow GetLineEnd()
		{
			return new TLineArrow(GetLineEndType(DataStream.GetAttribute("type")), GetLineArrowLen(DataStream.GetAttribute("len")), GetLineArrowWidth(DataStream.GetAttribute("w")));
		}

		private TArrowWidth GetLineArrowWidth(string p)
		{
			switch (p)
			{
				case "sm":
					return TArrowWidth.Small;

				case "med":
					return TArrowWidth.Medium;

				case "lg":
				default:
					return TArrowWidth.Large;
			}
		}

		private TArrowLen GetLineArrowLen(string p)
		{
			switch (p)
			{
				case "sm":
					return TArrowLen.Short;

				case "med":
					return TArrowLen.Medium;

				case "lg":
				default:
					return TArrowLen.Long;
			}
		}

		private TArrowStyle GetLineEndType(string p)
		{
			switch (p)
			{
				case "stealth":
					return TArrowStyle.Stealth;

				case "triangle":
					return TArrowStyle.Triangle;

				case "diamond":
					return TArrowStyle.Diamond;

				case "oval":
					return TArrowStyle.Oval;

				case "arrow":
					return TArrowStyle.Open;

				case "none":
				default:
					return TArrowStyle.Nothing;
			}
		}

		private TLineDashing GetLineDashing(string p)
		{
			switch (p)
			{
				case "dash":
					return TLineDashing.Dash;

				case "dashDot":
					return TLineDashing.DashDot;

				case "dot":
					return TLineDashing.Dot;

				case "lgDash":
					return TLineDashing.LargeDash;

				case "lgDashDot":
					return TLineDashing.LargeDashDot;

				case "lgDashDotDot":
					return TLineDashing.LargeDashDotDot;

				case "sysDash":
					return TLineDashing.SystemDash;

				case "sysDashDot":
					return TLineDashing.SystemDashDot;

				case "sysDashDotDot":
					return TLineDashing.SystemDashDotDot;

				case "sysDot":
					return TLineDashing.SystemDot;

				case "solid":
				default:
					return TLineDashing.Solid;
			}
		}

		private TPenAlignment? GetPenAlignment(string p)
		{
			switch (p)
			{
				case "ctr":
					return TPenAlignment.Center;

				case "in":
					return TPenAlignment.Inset;

				default:
					return null;
			}
		}

		private TLineCap? GetLineCap(string p)
		{
			switch (p)
			{
				case "sq":
					return TLineCap.Square;

				case "rnd":
					return TLineCap.Round;

				case "flat":
					return TLineCap.Flat;

				default:
					return null;
			}
		}

		private TCompoundLineType? GetCompoundLineType(string p)
		{
			switch (p)
			{
				case "sng":
					return TCompoundLineType.Standard;

				case "dbl":
					return TCompoundLineType.Double;

				case "tri":
					return TCompoundLineType.Triple;

				case "thickThin":
					return TCompoundLineType.Thick_Thin;

				case "thinThick":
					return TCompoundLineType.Thin_Thick;

				default:
					return null;
			}
		}

		private void ReadEffectStyleLst(TEffectStyleList EffectStyleList)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string parentRecord = DataStream.RecordRawName();
			if (!DataStream.NextTag()) return;

			while (!DataStream.AtEndElement(parentRecord))
			{
				switch (DataStream.RecordName())
				{
					case "effectStyle":
						EffectStyleList.Add(new TEffectStyle());
						TEffectStyle item = EffectStyleList.Last;
						ReadEffectStyle(ref item);
						break;

					default:
						string unknown = DataStream.GetXml();
						break;
				}
			}
		}

		private void ReadEffectStyle(ref TEffectStyle item)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string parentRecord = DataStream.RecordRawName();
			if (!DataStream.NextTag()) return;

			while (!DataStream.AtEndElement(parentRecord))
			{
				if (!ParseEffectStyle(ref item))
				{
					DataStream.FinishTagAndIgnoreChildren();
				}
			}
		}

		private bool ParseEffectStyle(ref TEffectStyle item)
		{
			switch (DataStream.RecordName())
			{
				case "effectLst":
					EnsureEffectStyle(ref item, true);
					item.Properties.EffectLst = ReadEffectLst();
					return true;

				case "effectDag":
					EnsureEffectStyle(ref item, true);
					item.Properties.EffectDag = ReadEffectDag();
					return true;

				case "scene3d":
					EnsureEffectStyle(ref item, false);
					item.Scene3D = DataStream.GetXml();
					return true;

				case "sp3d":
					EnsureEffectStyle(ref item, false);
					item.Shape3D = DataStream.GetXml();
					return true;
			}
			return false;
		}

		private static void EnsureEffectStyle(ref TEffectStyle item, bool ensureProperties)
		{
			if (item == null)
				item = new TEffectStyle();

			if (ensureProperties)
				item.EnsureProperties();
		}

		static void ProcessTransform(IFlexCelPalette xls, TOpenXmlReader DataStream, ref List<TBlipTransform> BlipTransforms, ref TBlipPhotoLayer PhotoLayer, ref TSVGBlip SVGBlip, List<string> FutureStorage)
		{
			switch (DataStream.RecordLocalName())
			{
				case "clrChange":
					ReadClrChange(xls, DataStream, ref BlipTransforms);
					break;

				case "alphaModFix":
					BlipTransforms = EnsureBlipTransforms(BlipTransforms);
					BlipTransforms.Add(new TAlphaModFixBlipTransform(DataStream.GetAttributeAsPercent("amt", 1)));
					DataStream.FinishTagAndIgnoreChildren();
					break;
				case "extLst":
					if (FutureStorage != null)
						ReadBlip_ExtLst(xls, DataStream, ref PhotoLayer, ref SVGBlip, FutureStorage);
					else
					{
						BlipTransforms = EnsureBlipTransforms(BlipTransforms);
						BlipTransforms.Add(new TUnknownBlipTransform(DataStream.RecordLocalName(), DataStream.GetXml()));
					}
					break;

				default:
					BlipTransforms = EnsureBlipTransforms(BlipTransforms);
					BlipTransforms.Add(new TUnknownBlipTransform(DataStream.RecordLocalName(), DataStream.GetXml()));
					break;
			}
		}
		
		static void ReadBlip_ExtLst(IFlexCelPalette xls, TOpenXmlReader DataStream, ref TBlipPhotoLayer PhotoLayer, ref TSVGBlip SVGBlip, List<string> FutureStorage)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string parentRecord = DataStream.RecordRawName();

			if (!DataStream.NextTag()) return;

			while (!DataStream.AtEndElement(parentRecord))
			{
				switch (DataStream.RecordName())
				{
					case "ext":
						ReadBlip_Ext(xls, DataStream, ref PhotoLayer, ref SVGBlip, FutureStorage);
						break;

					default:
						string unknown = DataStream.GetXml();
						break;
				}
			}
		}

		static void ReadBlip_Ext(IFlexCelPalette xls, TOpenXmlReader DataStream, ref TBlipPhotoLayer PhotoLayer, ref TSVGBlip SVGBlip, List<string> FutureStorage)
		{
			string uri = DataStream.GetAttribute("uri");

			switch (uri)
			{
				case "{28A0092B-C50C-407E-A947-70E740481C1C}":
					ReadBlipImgProps_Ext(xls, DataStream, ref PhotoLayer);
					break;

				case "{96DAC541-7B7A-43D3-8B79-37D633B846F1}":
					ReadSvgBlip(DataStream, ref SVGBlip);
					break;

				default:
					string unknown = DataStream.GetXml();
					FutureStorage.Add(unknown);
					break;
			}
		}

		static void ReadSvgBlip(TOpenXmlReader DataStream, ref TSVGBlip SVGBlip)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string parentRecord = DataStream.RecordRawName();
			if (!DataStream.NextTag()) return;

			while (!DataStream.AtEndElement(parentRecord))
			{
				switch (DataStream.RecordName())
				{
					case "svgBlip":
						string localPath;
						string fileName;

						byte[] bytes = DataStream.GetRelationshipData("embed", out localPath, out fileName);
						SVGBlip = new TSVGBlip(bytes, fileName, localPath, DataStream.GetAttributeAsBool("compressed", false));
						DataStream.FinishTagAndIgnoreChildren();
						break;

					default:
						string unknown = DataStream.GetXml();
						break;
				}
			}
		}


		static void ReadBlipImgProps_Ext(IFlexCelPalette xls, TOpenXmlReader DataStream, ref TBlipPhotoLayer PhotoLayer)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string parentRecord = DataStream.RecordRawName();

			if (!DataStream.NextTag()) return;
			while (!DataStream.AtEndElement(parentRecord))
			{

				switch (DataStream.RecordName())
				{
					case "imgProps":
						ReadImgProps(xls, DataStream, ref PhotoLayer);
						break;

					default:
						string unknown = DataStream.GetXml();
						break;
				}
			}

		}
		
		static void ReadImgProps(IFlexCelPalette xls, TOpenXmlReader DataStream, ref TBlipPhotoLayer PhotoLayer)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}

			string parentRecord = DataStream.RecordRawName();

			if (!DataStream.NextTag()) return;
			while (!DataStream.AtEndElement(parentRecord))
			{

				switch (DataStream.RecordName())
				{
					case "imgLayer":
						string localPath;
						string fileName;

						byte[] bytes = DataStream.GetRelationshipData("embed", out localPath, out fileName);
						TBlipPhotoLayer previous = null;
						TSVGBlip previousSVG = TSVGBlip.Empty;
						List<TBlipTransform> blipTransforms = null;
						bool add = ReadBlipTransforms(xls, DataStream, null, ref blipTransforms, ref previous, ref previousSVG);

						TBlipTransformList transforms = blipTransforms == null ? null : new TBlipTransformList(blipTransforms.ToArray(), add);

						PhotoLayer = new TBlipPhotoLayer(bytes, fileName, localPath, transforms, DataStream.GetAttributeAsBool("compressed", false));
						break;

					default:
						string unknown = DataStream.GetXml();
						break;
				}
			}
		}

		static List<TBlipTransform> EnsureBlipTransforms(List<TBlipTransform> BlipTransforms)
		{
			if (BlipTransforms == null)
				return new List<TBlipTransform>();

			return BlipTransforms;
		}

		static void ReadClrChange(IFlexCelPalette xls, TOpenXmlReader DataStream, ref List<TBlipTransform> BlipTransforms)
		{
			if (DataStream.IsSimpleTag)
			{
				DataStream.NextTag();
				return;
			}
			string parentRecord = DataStream.RecordRawName();

			bool useA = DataStream.GetAttributeAsBool("useA", false);
			if (!DataStream.NextTag()) return;

			TDrawingColor clrFrom = TDrawingColor.Transparent;
			TDrawingColor clrTo = TDrawingColor.Transparent;

			bool hasClrFrom = false;
			bool hasClrTo = false;

			while (!DataStream.AtEndElement(parentRecord))
			{
				switch (DataStream.RecordLocalName())
				{
					case "clrFrom":
						ReadClrFromTo(xls, DataStream, out clrFrom, out hasClrFrom);
						break;

					case "clrTo":
						ReadClrFromTo(xls, DataStream, out clrTo, out hasClrTo);
						break;
				}
			}


			if (hasClrFrom && hasClrTo)
			{
				BlipTransforms = EnsureBlipTransforms(BlipTransforms);
				BlipTransforms.Add(new TColorChangeBlipTransform(clrFrom, clrTo, useA));
			}

		}

		static void ReadClrFromTo(IFlexCelPalette xls, TOpenXmlReader DataStream, out TDrawingColor clr, out bool hasValue)
		{

			clr = GetDrawingColor(xls, DataStream, out hasValue);

		}
	}
}
