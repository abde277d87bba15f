using System;
using System.IO;
using System.Drawing;

using FlexCel.Core;
using FlexCel;
using FlexCel.Render;

namespace FlexCel.XlsAdapter
{
	/// <summary>
	/// Base class for charts.
	/// </summary>
	public abstract class XlsBaseChart: ExcelChart
	{
		#region Variables
		/// <summary>
		/// The chart this object points to.
		/// </summary>
		[Borrower]
		internal readonly TFlxChart CurrentChart;

		/// <summary>
		/// An excel object that stores images, which may or not be associated to a range.
		/// </summary>
		[Borrower]
		protected readonly ExcelFile Workbook;

		/// <summary>
		/// The current sheet this chart belongs to.
		/// </summary>
		protected Guid CurrentSheet;


		internal readonly TCellList CellList;

		/// <summary>
		/// The default font.
		/// </summary>
		protected TFlxChartFont FDefaultFont;

		/// <summary>
		/// The default font used on labels.
		/// </summary>
		protected TFlxChartFont FDefaultLabelFont;

		/// <summary>
		/// The default font used on axis.
		/// </summary>
		protected TFlxChartFont FDefaultAxisFont;

		/// <summary>
		/// Default font for Charts titles.
		/// </summary>
		protected TFlxChartFont FDefaultTitleFont;

		/// <summary>
		/// Default font for axis titles.
		/// </summary>
		protected TFlxChartFont FDefaultAxisTitleFont;

		/// <summary>
		/// The default vertical scaling for rendering fonts.
		/// </summary>
		protected double FVerticalFontScaling;

		/// <summary>
		/// The default horizontal scaling for rendering fonts.
		/// </summary>
		protected double FHorizontalFontScaling;
		#endregion

		#region Constructors
		internal XlsBaseChart(ExcelFile aWorkbook, TFlxChart aCurrentChart, TCellList aCellList)
		{

			CurrentChart = aCurrentChart;
			Workbook = aWorkbook;
			CurrentSheet = aWorkbook.SheetID;
			CellList = aCellList;
			FHorizontalFontScaling = 1.107;
			FVerticalFontScaling = 1.005;
		}

        /// <summary>
        /// Fills in only the default fonts still null, so fonts set before this call are kept.
        /// Label and title fonts are cloned from the default font and the axis title font from the
        /// axis font, so the default and axis fonts must be built first.
        /// </summary>
        protected void DoAfterConstruction(bool IsXlsxChart)
        {
            if (FDefaultFont == null)
            {
                FDefaultFont = new TFlxChartFont();
                // Size20 is in twentieths of a point, so 200 gives a 10 point font.
                FDefaultFont.Font.Size20 = 200;
                // When the workbook has no minor theme font, the font keeps its own name and
                // scheme and only size, style and color are set.
                TThemeFont minorFont = Workbook.GetThemeFont(TFontScheme.Minor);
                if (minorFont != null)
                {
                    FDefaultFont.Font.Name = minorFont.Latin.TypefaceName(Workbook);
                    FDefaultFont.Font.Scheme = TFontScheme.Minor;
                }

                FDefaultFont.Font.Style = TFlxFontStyles.None;
                FDefaultFont.Font.Color = Workbook.GetColorTheme(TThemeColor.Dark1).ToColor(Workbook);

                FDefaultFont.Scale = 1;
            }

            if (FDefaultLabelFont == null)
            {
                // A clone, so later changes to the label font do not alter the default font.
                FDefaultLabelFont = (TFlxChartFont)FDefaultFont.Clone();
            }

            if (FDefaultAxisFont == null)
            {
                FDefaultAxisFont = new TFlxChartFont();

                FDefaultAxisFont.Scale = 1;
                if (IsXlsxChart == true)
                {
                    // Xlsx charts take their axis font from the standard cell format font instead
                    // of the theme.
                    FDefaultAxisFont.Font = Workbook.GetFormat(XlsConsts.STD_FONT_XF).Font;
                }
                else
                {
                    // Replaces the instance created above. With no minor theme font, the axis font
                    // is a bare TFlxFont whose name, size and color are left unset.
                    FDefaultAxisFont = new TFlxChartFont();

                    FDefaultAxisFont.Font = new TFlxFont();
                    TThemeFont minorFont = Workbook.GetThemeNoClone().Elements.FontScheme.MinorFont;
                    if (minorFont != null)
                    {
                        FDefaultAxisFont.Font.Name = minorFont.Latin.TypefaceName(Workbook);
                        // 160 twentieths of a point is an 8 point font.
                        FDefaultAxisFont.Font.Size20 = 160;
                        FDefaultAxisFont.Font.Scheme = TFontScheme.Minor;
                        FDefaultAxisFont.Font.Style = TFlxFontStyles.None;
                        FDefaultAxisFont.Font.Color = Workbook.GetColorTheme(TThemeColor.Text1).ToColor(Workbook);
                    }
                }

                FDefaultAxisFont.Scale = 1f;
            }


            if (FDefaultTitleFont == null)
            {
                // Starts from the default font, so a non-xlsx chart title uses the same 10 point,
                // regular font.
                FDefaultTitleFont = (TFlxChartFont)FDefaultFont.Clone();
                if (IsXlsxChart == true)
                {
                    // 230 twentieths of a point is 11.5 points.
                    FDefaultTitleFont.Font.Size20 = 230; //Excel2007 default title font.
                    FDefaultTitleFont.Font.Style = TFlxFontStyles.Bold;
                }
            }

            if (FDefaultAxisTitleFont == null)
            {
                // Cloned from the axis font, so the axis font must already be built above.
                FDefaultAxisTitleFont = (TFlxChartFont)FDefaultAxisFont.Clone();

                if (IsXlsxChart == true)
                {
                    FDefaultAxisTitleFont.Font.Style = TFlxFontStyles.Bold;
                }

            }
        }

        #region Utility Functions
        /// <summary>
        /// Throws when the chart reference is null. Every public member that touches the chart
        /// calls this first.
        /// </summary>
        protected void CheckConnected()
		{
			if(CurrentChart == null) FlxMessages.ThrowException(FlxErr.ErrNotInitialized);
		}
		
		protected static void CheckRange(int val, int lowest, int highest, FlxParam paramName)
		{
			ExcelFile.CheckRange(val, lowest, highest, paramName);
		}

        protected static void CheckRangeObjPath(string ObjPath, int val, int lowest, int highest, FlxParam paramName)
        {
            ExcelFile.CheckRangeObjPath(ObjPath, val, lowest, highest, paramName);
        }

		/// <summary>
		/// Indexes are 1-based. With object indexes the range is 1..ObjectCount within objectPath,
		/// otherwise 1..ImageCount.
		/// </summary>
		protected void CheckRangeObjPathOrImageIndex(int imageIndex, bool usesObjectIndex, string objectPath)
		{
			if (usesObjectIndex)
				CheckRangeObjPath(objectPath, imageIndex, 1, ObjectCount, FlxParam.ImageIndex);
			else 
				CheckRange(imageIndex, 1, ImageCount, FlxParam.ImageIndex);
		}

        public override TImageProperties GetImageProperties(int imageIndex, bool usesObjectIndex, string objectPath)
        {
            CheckConnected();
            CheckRangeObjPathOrImageIndex(imageIndex, usesObjectIndex, objectPath);

            // The public index is 1-based and the drawing is 0-based, so index 1 maps to 0.
            return CurrentChart.Drawing.GetImageProperties(Workbook, imageIndex - 1, usesObjectIndex, objectPath).IncNoCopy();
        }

		public override bool HasImageAlternate(int imageIndex, string objectPath, bool usesObjectIndex)
		{
			CheckConnected();
			CheckRangeObjPathOrImageIndex(imageIndex, usesObjectIndex, objectPath);

			return CurrentChart.Drawing.HasImageAlternate(imageIndex - 1, objectPath, usesObjectIndex);
		}


        #endregion
        #endregion

        public override TFlxChartFont DefaultFont
        {
            get
            {
                return this.FDefaultFont;
            }
            set
            {
                // The default font is read-only here; fonts are set through SetChartFont.
                throw new Exception("Charts don't have Default Fonts implemented. To set the font for the chart use Chart3D.SetChartFont");
            }
        }

        public override TFlxChartFont DefaultLabelFont
        {
            get
            {
                return this.FDefaultLabelFont;
            }
        }

        public override TFlxChartFont DefaultAxisFont
        {
            get
            {
                return this.FDefaultAxisFont;
            }
        }


        public override TFlxChartFont DefaultAxisTitleFont
        {
            get
            {
                return this.FDefaultAxisTitleFont;
            }
        }


        public override TFlxChartFont DefaultTitleFont
        {
            get
            {
                return this.FDefaultTitleFont;
            }
        }

        #region ExcelChart Members

        /// <summary>
        /// Gets the count of images that were added to this chart.
        /// </summary>
        public override int ImageCount
        {
            get
            {
                CheckConnected();
                return CurrentChart.Drawing.DrawingCount;
            }
        }

        /// <summary>
        /// Adds an image to this chart.
        /// </summary>
        /// <param name="data">Data for the image.</param>
        /// <param name="imageType">Type of image. Must be Bitmap, JPEG, WMF, PICT, GIF, PNG</param>
        /// <param name="imageProperties">Properties of image.</param>
        public override void AddImage(Byte[] data, TXlsImgType imageType, TImageProperties imageProperties)
        {
            CheckConnected();

            // The JPEG orientation is read from the data for every image type, and no SVG
            // alternate is attached.
            CurrentChart.AddImage(Workbook, data, imageType, imageProperties.Dec(), imageProperties.Relative == true, imageProperties.ShapeName, Workbook.GetSheetIndexFromID(CurrentSheet), null, imageProperties.Print, ImageUtils.GetJPEGOrientation(data), TSVGBlip.Empty);
        }


        /// <summary>
        /// Adds an alternate PNG image for a chart that has an associated vector representation.
        /// </summary>
        /// <param name="PNGData">Data for the image in PNG format.</param>
        /// <param name="imageProperties">Properties of image.</param>
        /// <param name="aSVGBlip">Alternate SVG image to link to (in object SVGBlip.Image).</param>
        public override void AddImageAlternate(Byte[] PNGData, TImageProperties imageProperties, TSVGBlip aSVGBlip)
        {
            CheckConnected();

            // The data is always stored as PNG, whatever format the bytes hold.
            CurrentChart.AddImage(Workbook, PNGData, TXlsImgType.Png, imageProperties.Dec(), imageProperties.Relative == true, imageProperties.ShapeName, Workbook.GetSheetIndexFromID(CurrentSheet), null, imageProperties.Print, ImageUtils.GetJPEGOrientation(PNGData), aSVGBlip);
        }

        /// <summary>
        /// Deletes an image from this chart.
        /// </summary>
        /// <param name="imageIndex">Index of the image to delete (From 1 to ImageCount).</param>
        /// <remarks><para>If we have 2 charts with ImageCounts of 1 and 2 respectively, and we delete the image from the first chart, the image count on the second one won't be changed
        /// to be 1.</para></remarks>
        public override void DeleteImage(int imageIndex, bool usesObjectIndex, string objectPath)
		{
			CheckConnected();
			CheckRangeObjPathOrImageIndex(imageIndex, usesObjectIndex, objectPath);

			CurrentChart.DeleteImage(imageIndex - 1, usesObjectIndex, objectPath);
		}

		/// <summary>
		/// Removes the image, but keeps its properties. This way, we can save the image properties on a new image even without the data.
		/// </summary>
		/// <param name="imageIndex">Index of the image to keep properties.</param>
		public override void ClearImage(int imageIndex, bool usesObjectIndex, string objectPath)
		{
			CheckConnected();
			CheckRangeObjPathOrImageIndex(imageIndex, usesObjectIndex, objectPath);

			CurrentChart.Drawing.ClearImage(imageIndex - 1, usesObjectIndex, objectPath);
		}

		/// <summary>
		/// Adds an AutoShape to chart.
		/// </summary>
		/// <param name="shapeOptions">Shape options to add. Note that this method will ignore the "drawing" parameter, as autoshapes inside a chart have no drawing layer assigned to them.</param>
		/// <returns>Index of new autoshape.</returns>
		public override int AddAutoShape(TShapeProperties shapeOptions)
		{
			// Does not call CheckConnected, so a null chart fails here and not with the
			// not-initialized error.
			CurrentChart.AddAutoShape(Workbook, Workbook.GetSheetIndexFromID(CurrentSheet), shapeOptions, null);
			// The new shape is the last object, so the object count is its 1-based index.
			return CurrentChart.Drawing.ObjectCount;
		}

        /// <summary>
        /// Sets the value of the shape link for the indicated Shape. This works for shapes only. For images, you can set this
        /// value with <see cref="TImageProperties.LinkCell"/>.
        /// </summary>
        /// <param name="objectIndex">Index of the shape.</param>
        /// <param name="objectPath">Path of the object.</param>
        /// <param name="linkedCell">Linked cell to set as a string.</param>
        public override void SetShapeLinkedCell(int objectIndex, string objectPath, string linkedCell)
        {
            CheckConnected();
            // Shapes are counted by object index, so the range is checked against ObjectCount and
            // not ImageCount.
            CheckRangeObjPath(objectPath, objectIndex, 1, ObjectCount, FlxParam.Shape);

            CurrentChart.Drawing.SetShapeLinkAndGetNewFieldId(Workbook, Workbook.GetSheetIndexFromID(CurrentSheet), linkedCell, objectIndex - 1, objectPath);
        }

        /// <summary>
        /// Gets the value that has been set for the shape link for the indicated shape.
        /// </summary>
        /// <param name="objectIndex">Index of the shape. The first shape has an index of 1.</param>
        /// <param name="objectPath">Path of the object.</param>
        /// <returns>The value of the indicated linked cell (if any), or null if there is no linked cell to the referenced shape.</returns>
        public override string GetShapeLinkedCell(int objectIndex, string objectPath)
        {
            CheckConnected();
            CheckRangeObjPath(objectPath, objectIndex, 1, ObjectCount, FlxParam.Shape);

            // Passes the cell list and its globals so the stored link can be turned back into
            // text.
            return CurrentChart.Drawing.GetShapeLink(objectIndex - 1, objectPath, CellList, CellList.Globals);
        }

		/// <summary>
		/// Gets the Object Path of the specified image. You should always use ObjectPath instead of ImageIndex.
		/// </summary>
		/// <param name="imageIndex">Index of the image in <see cref="XlsFile"/>. The first image has an index of 1.</param>
		/// <returns>The Object Path of the specified image</returns>
		public override string ImageIndexToObjectPath(int imageIndex)
		{
			CheckConnected();
			CheckRange(imageIndex, 1, ImageCount, FlxParam.ImageIndex);

			return CurrentChart.Drawing.ImageIndexToObjectPath(imageIndex - 1);
		}

        #endregion
    }
}
