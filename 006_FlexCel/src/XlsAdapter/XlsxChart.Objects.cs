using System;
using System.IO;
using FlexCel.Core;
using FlexCel.Xlsx;
using FlexCel.Render;
using FlexCel.Pdf;

namespace FlexCel.XlsAdapter
{
	public partial class XlsxChart : XlsBaseChart
	{
		/// <summary>
		/// Returns the number of objects (images or textboxes) in the chart.
		/// </summary>
		public override int ObjectCount
		{
			get
			{
				CheckConnected();
				if (ChartSpace.UserShapes == null) return 0;
				return ChartSpace.UserShapes.Count;
			}
		}

		/// <summary>
		/// Returns the properties of an object (image or textbox) in the chart.
		/// </summary>
		/// <param name="objectIndex">Object index from 1 to <see cref="ObjectCount"/>. Use <see cref="ObjectCount"/> to know the
		/// number of objects in the chart.</param>
		/// <param name="GetShapeOptions">If true shape options will be returned. If false they will not be returned.</param>
		public override TShapeProperties GetObjectProperties(int objectIndex, bool GetShapeOptions)
		{
			CheckConnected();
			CheckRange(objectIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			TChartShapeProps CurrentObject = ChartSpace.UserShapes[objectIndex - 1];
			// objectIndex is also checked against the shape's records, and the same index is used
			// for both lists.
			CheckRange(objectIndex, 1, CurrentObject.Patriarch.ContainedRecords.Count, FlxParam.ObjectIndex);
			
			TEscherContainerRecord r = CurrentObject.Patriarch.ContainedRecords[objectIndex - 1] as TEscherContainerRecord;
			TShapeProperties Result = CurrentChart.Drawing.GetObjectProperties(Workbook, r, objectIndex - 1, null, GetShapeOptions, TXlsxRecordLoaderFactory.Instance);

			// The stored fractional positions are scaled by TChartShapeProps.shpdiv, the unit that
			// FillUserShapes divides by. Rows map to the y values and columns to the x values.
			Result.Anchor = new TClientAnchor(false, TFlxAnchorType.MoveAndResize, (int)(CurrentObject.py1 * TChartShapeProps.shpdiv),
				0, (int)(CurrentObject.px1 * TChartShapeProps.shpdiv), 0, (int)(CurrentObject.py2 * TChartShapeProps.shpdiv), 0, (int)(CurrentObject.px2 * TChartShapeProps.shpdiv), 0);

			return Result;
		}

		/// <summary>
		/// Sets the text for a textbox in a chart.
		/// </summary>
		/// <param name="objectIndex">Object index of the textbox to modify.</param>
		/// <param name="objectPath">If the textbox is grouped, the objectPath is used to determine which object to modify. Consult <see cref="ExcelFile.GetImageAlternate"/> for details on how this parameter gets interpreted.
		/// If the object is not inside any group, you can pass an empty string.</param>
		/// <param name="text">Text to insert in the textbox.</param>
		public override void SetObjectText(int objectIndex, string objectPath, string text)
		{
			CheckConnected();
			CheckRangeObjPath(objectPath, objectIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			// Plain text is passed without rich text, so SetObjectText receives it as a string.
			CurrentChart.Drawing.SetObjectText(Workbook, null, objectIndex - 1, objectPath, (TRichString)null, text, Workbook, null, 0);
		}

		/// <summary>
		/// Sets the text for a textbox in a chart.
		/// </summary>
		/// <param name="objectIndex">Object index of the textbox to modify.</param>
		/// <param name="objectPath">If the textbox is grouped, the objectPath is used to determine which object to modify. Consult <see cref="ExcelFile.GetImageAlternate"/> for details on how this parameter gets interpreted.
		/// If the object is not inside any group, you can pass an empty string.</param>
		/// <param name="text">Text to insert in the textbox.</param>
		public override void SetObjectText(int objectIndex, string objectPath, TRichString text)
		{
			CheckConnected();
			CheckRangeObjPath(objectPath, objectIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			// Rich text is also converted to drawing text aligned left, so both forms are
			// supplied.
			CurrentChart.Drawing.SetObjectText(Workbook, null, objectIndex - 1, objectPath, text, TDrawingRichString.FromRichString(text, Workbook, TDrawingAlignment.Left), Workbook, null, 0);
		}

		/// <summary>
		/// Sets the text for a textbox in a chart.
		/// </summary>
		/// <param name="objectIndex">Object index of the textbox to modify.</param>
		/// <param name="objectPath">If the textbox is grouped, the objectPath is used to determine which object to modify. Consult <see cref="ExcelFile.GetImageAlternate"/> for details on how this parameter gets interpreted.
		/// If the object is not inside any group, you can pass an empty string.</param>
		/// <param name="text">Text to insert in the textbox.</param>
		public override void SetObjectText(int objectIndex, string objectPath, FlexCel.Core.TDrawingRichString text)
		{
			CheckConnected();
			CheckRangeObjPath(objectPath, objectIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			CurrentChart.Drawing.SetObjectText(Workbook, null, objectIndex - 1, objectPath, (TRichString)null, text, Workbook, null, 0);
		}

		/// <summary>
		/// Deletes an object from the chart.
		/// </summary>
		/// <param name="objectIndex">Index of the object to delete.</param>
		public override void DeleteObject(int objectIndex)
		{
			CheckConnected();
			CheckRange(objectIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			CurrentChart.DeleteObject(objectIndex - 1);
		}

		/// <summary>
		/// Deletes an object from the chart.
		/// </summary>
		/// <param name="objectIndex">Index of the object container to delete.</param>
		/// <param name="objectPath">The object might represent an object inside a group. Use objectPath to specify which object inside the group should be deleted.
		/// This path is the same that would be returned in <see cref="ExcelFile.GetImageAlternate"/>. Set objectPath to a empty string to delete the first
		/// object inside the container.</param>
		public override void DeleteObject(int objectIndex, string objectPath)
		{
			CheckConnected();
			CheckRangeObjPath(objectPath, objectIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			CurrentChart.DeleteObject(objectIndex - 1, objectPath);
		}

		/// <summary>
		/// Returns an image from a chart. Only will work for image types supported by FlexCel.
		/// </summary>
		/// <param name="imageIndex">This index is normally the index in which the object is stored in our internal array. If usesObjectIndex is true, this is the same number that appears in the object name.</param>
		/// <param name="objectPath">If the shape is grouped, the objectPath is used to retrieve the correct shape inside the file. It is made by appending  a ";" and an index for each sub container in the shape.</param>
		/// <param name="imageType">Type of image returned. If null is passed, the image will be returned in the format it is inside the xls file.</param>
		/// <param name="outStream">Stream where to write the image.</param>
		/// <param name="usesObjectIndex">If true, imageIndex is used to look for the object name in the sheet when ObjectPath is empty. If the object name is "1024__3", the index to look for is 1024.
		/// If the object index can't be found in the sheet, or if UsesObjIndex is false, then imageIndex represents the index inside the sheets' <see cref="ObjectCount"/>.</param>
		public override void GetImage(int imageIndex, string objectPath, ref TXlsImgType imageType, Stream outStream, bool usesObjectIndex)
		{
			CheckConnected();
			if (usesObjectIndex)
			{
				CheckRangeObjPath(objectPath, imageIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			}
			else
			{
				// Without object indexes, the bound is the drawing count instead of the object
				// count.
				CheckRange(imageIndex, 1, CurrentChart.Drawing.DrawingCount, FlxParam.ImageIndex);
			}
			CurrentChart.Drawing.GetDrawingFromStream(imageIndex - 1, objectPath, outStream, ref imageType, usesObjectIndex, TShapeOption.ShapeText, true, false);
		}

		/// <summary>
		/// Returns an image from a chart. Will return OleImages if any are found.
		/// </summary>
		/// <param name="imageIndex">Image index from 1 to <see cref="ObjectCount"/>, if UsesObjIndex is true DrawingCount otherways. This is normally the index in which the object is stored in our internal array. If UsesObjIndex is true, this is the same number that appears in the object name.</param>
		/// <param name="objectPath">If the shape is grouped, the objectPath is used to retrieve the correct shape inside the file. It is made by appending  a ";" and an index for each sub container in the shape.</param>
		/// <param name="imageType">Type of image returned. If null is passed, the image will be returned in the format it is inside the xls file. If there are Ole Images or other formats not supported by FlexCel, the result will have type unknown.</param>
		/// <param name="outStream">Stream where to write the image.</param>
		/// <param name="usesObjectIndex">If true, imageIndex is used to look for the object name in the sheet when ObjectPath is empty. If the object name is "1024__3", the index to look for is 1024.
		/// If the object index can't be found in the sheet, or if UsesObjIndex is false, then imageIndex represents the index inside the sheets' DrawingCount.</param>
		public override void GetImageAlternate(int imageIndex, string objectPath, out TXlsImgType imageType, Stream outStream, bool usesObjectIndex)
		{
			CheckConnected();
			if (usesObjectIndex)
			{
				CheckRangeObjPath(objectPath, imageIndex, 1, ObjectCount, FlxParam.ObjectIndex);
			}
			else
			{
				CheckRange(imageIndex, 1, CurrentChart.Drawing.DrawingCount, FlxParam.ImageIndex);
			}
			// imageType is out, so it must be set before it is passed by ref; Unknown lets the
			// stored format be returned as is.
			imageType = TXlsImgType.Unknown;
			CurrentChart.Drawing.GetDrawingFromStream(imageIndex - 1, objectPath, outStream, ref imageType, usesObjectIndex, TShapeOption.ShapeText, false, false);
		}
	}
}
