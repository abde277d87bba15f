using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace FlexCel.Core
{
    /// <summary>
    /// Creates an image together with the graphics used to draw on it.
    /// </summary>
    [Keep]
    internal abstract class TUIGraphicsCreator : IDisposable
    {
        /// <summary>
        /// Canvas that draws on the image this creator is building.
        /// </summary>
        internal abstract IFlxGraphics GetCanvas();

        internal abstract TUIGraphics GetGraphics();

        /// <summary>
        /// Gives back the finished image once drawing is done.
        /// </summary>
        internal abstract TUIImage UnlockImage();

        internal abstract TUISmoothingMode SmoothingMode { get; set; }

        protected TUIGraphicsCreator()
        {
        }

		/// <summary>
		/// Creates a new <see cref="TUIGraphicsCreator"/>.
		/// </summary>
		/// <param name="Dpi">Dpi of the image where this creator will draw.</param>
		/// <param name="aSmoothingMode">Smoothing mode that will be used for the image.</param>
		/// <param name="AntiAliased">Whatever or not the image will be antialiased.</param>
		/// <param name="aInterpolationMode">Interpolation mode that will be used for the image.</param>
		/// <param name="BackgroundColor">Color that will be set for image clearing. It should be opaque.</param>
		/// <param name="wPix">Width in pixels of the image that will be created.</param>
		/// <param name="hPix">Height in pixels of the image that will be created.</param>
        [Keep]
        internal static TUIGraphicsCreator Create(double Dpi, TUISmoothingMode aSmoothingMode, bool AntiAliased, TUIInterpolationMode aInterpolationMode,
            TUIColor BackgroundColor, int wPix, int hPix)
        {
            // Always gives the GDI+ implementation.
            return new FlexCel.Draw.TGdipUIGraphicsCreator(Dpi, aSmoothingMode, AntiAliased, aInterpolationMode, BackgroundColor, wPix, hPix);
        }

        /// <summary>
        /// Returns a canvas that draws on the passed graphics.
        /// </summary>
        internal static IFlxGraphics GetNativeCanvas(TUIGraphics imgData)
        {
            // The cast fails unless imgData is the GDI+ implementation. The canvas draws on the
            // same underlying Graphics.
            return new FlexCel.Draw.GdiPlusGraphics(((FlexCel.Draw.TGdipUIGraphics)imgData).Handle);
        }

        #region IDisposable Members

        /// <summary>
        /// Releases all resources used by this UIGraphicsCreator.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="TUIGraphicsCreator"/> and optionally releases the managed resources. 
        /// </summary>
        /// <param name="disposing">Whatever to also dispose managed objects.</param>
        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// Each property reads the current Windows system colour at the time it is called, so the
    /// values change with the user's theme and are not cached.
    /// </summary>
    [Keep]
    [constexpr]
    internal static class TUISystemColors
    {
        /// <summary>Gets a color that is a darker shadow of SystemColors.ControlDark.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ControlDarkDark" id="1"/>
        public static TUIColor ControlDarkDark
        { get { return System.Drawing.SystemColors.ControlDarkDark; } }
        /// <summary>Gets a color that is a lighter shade of SystemColors.Control.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ControlLight" id="1"/>
        public static TUIColor ControlLight
        { get { return System.Drawing.SystemColors.ControlLight; } }
        /// <summary>Gets a color that is the border color of the active window.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ActiveBorder" id="1"/>
        public static TUIColor ActiveBorder
        { get { return System.Drawing.SystemColors.ActiveBorder; } }
        /// <summary>Gets a color that is the active title bar color.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ActiveCaption" id="1"/>
        public static TUIColor ActiveCaption
        { get { return System.Drawing.SystemColors.ActiveCaption; } }
        /// <summary>Gets a color that is the background color of the multiple-document interface (MDI) application.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.AppWorkspace" id="1"/>
        public static TUIColor AppWorkspace
        { get { return System.Drawing.SystemColors.AppWorkspace; } }
        /// <summary>Gets a color that is the face shading on command buttons.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.Control" id="1"/>
        public static TUIColor Control
        { get { return System.Drawing.SystemColors.Control; } }
        /// <summary>Gets a color that is the face shading color on command buttons.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ButtonFace" id="1"/>
        public static TUIColor ButtonFace
        { get { return System.Drawing.SystemColors.ButtonFace; } }
        /// <summary>Gets a color that is the highlight shading on command buttons.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ButtonHighlight" id="1"/>
        public static TUIColor ButtonHighlight
        { get { return System.Drawing.SystemColors.ButtonHighlight; } }
        /// <summary>Gets a color that is the shadow shading on command buttons.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ButtonShadow" id="1"/>
        public static TUIColor ButtonShadow
        { get { return System.Drawing.SystemColors.ButtonShadow; } }
        /// <summary>Gets a color that is the text color on command buttons.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ControlText" id="1"/>
        public static TUIColor ControlText
        { get { return System.Drawing.SystemColors.ControlText; } }
        /// <summary>Gets a color that is the text color in an active caption.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ActiveCaptionText" id="1"/>
        public static TUIColor ActiveCaptionText
        { get { return System.Drawing.SystemColors.ActiveCaptionText; } }
        /// <summary>Gets a color that is the starting color of the gradient used on the title bar of the active window.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.GradientActiveCaption" id="1"/>
        public static TUIColor GradientActiveCaption
        { get { return System.Drawing.SystemColors.GradientActiveCaption; } }
        /// <summary>Gets a color that is the ending color of the gradient used on the title bar of an inactive window.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.GradientInactiveCaption" id="1"/>
        public static TUIColor GradientInactiveCaption
        { get { return System.Drawing.SystemColors.GradientInactiveCaption; } }
        /// <summary>Gets a color that is the grayed (disabled) text color.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.GrayText" id="1"/>
        public static TUIColor GrayText
        { get { return System.Drawing.SystemColors.GrayText; } }
        /// <summary>Gets a color that is the background color for selected items.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.Highlight" id="1"/>
        public static TUIColor Highlight
        { get { return System.Drawing.SystemColors.Highlight; } }
        /// <summary>Gets a color that is the text color for selected items.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.HighlightText" id="1"/>
        public static TUIColor HighlightText
        { get { return System.Drawing.SystemColors.HighlightText; } }
        /// <summary>Gets a color that is the highlight color of a control's 3-D element.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ControlLightLight" id="1"/>
        public static TUIColor ControlLightLight
        { get { return System.Drawing.SystemColors.ControlLightLight; } }
        /// <summary>Gets a color that is the border color of a window that does not have the focus.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.InactiveBorder" id="1"/>
        public static TUIColor InactiveBorder
        { get { return System.Drawing.SystemColors.InactiveBorder; } }
        /// <summary>Gets a color that is the background color of an inactive window title bar.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.InactiveCaption" id="1"/>
        public static TUIColor InactiveCaption
        { get { return System.Drawing.SystemColors.InactiveCaption; } }
        /// <summary>Gets a color that is the color of the text in an inactive caption.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.InactiveCaptionText" id="1"/>
        public static TUIColor InactiveCaptionText
        { get { return System.Drawing.SystemColors.InactiveCaptionText; } }
        /// <summary>Gets a color that is the background color of a tooltip.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.Info" id="1"/>
        public static TUIColor Info
        { get { return System.Drawing.SystemColors.Info; } }
        /// <summary>Gets a color that is the text color of a tooltip.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.InfoText" id="1"/>
        public static TUIColor InfoText
        { get { return System.Drawing.SystemColors.InfoText; } }
        /// <summary>Gets a color that is the background color for a menu.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.Menu" id="1"/>
        public static TUIColor Menu
        { get { return System.Drawing.SystemColors.Menu; } }
        /// <summary>Gets the background color for the menu bar.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.MenuBar" id="1"/>
        public static TUIColor MenuBar
        { get { return System.Drawing.SystemColors.MenuBar; } }
        /// <summary>Gets the background color used when a menu item is selected.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.MenuHighlight" id="1"/>
        public static TUIColor MenuHighlight
        { get { return System.Drawing.SystemColors.MenuHighlight; } }
        /// <summary>Gets the color of the text on menus.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.MenuText" id="1"/>
        public static TUIColor MenuText
        { get { return System.Drawing.SystemColors.MenuText; } }
        /// <summary>Gets a color that is the background color in the scroll bar gray area.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ScrollBar" id="1"/>
        public static TUIColor ScrollBar
        { get { return System.Drawing.SystemColors.ScrollBar; } }
        /// <summary>Gets a color that is the background color in the client area of a window.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.Window" id="1"/>
        public static TUIColor Window
        { get { return System.Drawing.SystemColors.Window; } }
        /// <summary>Gets a color that is the color of window frames.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.WindowFrame" id="1"/>
        public static TUIColor WindowFrame
        { get { return System.Drawing.SystemColors.WindowFrame; } }
        /// <summary>Gets a color that is the text color in the client area of a window.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.WindowText" id="1"/>
        public static TUIColor WindowText
        { get { return System.Drawing.SystemColors.WindowText; } }
        /// <summary>Gets a color that is the dark shadow color of a control's 3-D element.</summary>
        /// <seealso cref="P:System.Drawing.SystemColors.ControlDark" id="1"/>
        public static TUIColor ControlDark
        { get { return System.Drawing.SystemColors.ControlDark; } }
    }

    /// <summary>
    /// One drawing step of a hatch pattern, given by an action and a rectangle inside the pattern
    /// cell.
    /// </summary>
    [Keep]
    internal struct TUIHatchCommand
    {
        public readonly TUIHatchAction Action;
        public readonly TUIRectangle Rect;
        public readonly double LineWidth;

        public TUIHatchCommand(TUIHatchAction aAction, double x, double y, double w, double h)
        {
            Action = aAction;
            Rect = new TUIRectangle(x, y, w, h);
            // A line width of 0 is used for commands that do not take a width.
            LineWidth = 0;
        }

        public TUIHatchCommand(TUIHatchAction aAction, double aLineWidth, double x, double y, double w, double h)
        {
            Action = aAction;
            Rect = new TUIRectangle(x, y, w, h);
            LineWidth = aLineWidth;
        }
    }

    /// <summary>
    /// A hatch pattern: a square cell of MatrixSize units and the commands that draw it.
    /// </summary>
    [Keep]
    internal class TUIHatchDef
    {
        public readonly int MatrixSize;
        public readonly TUIHatchCommand[] Command;        

        public TUIHatchDef(int aMatrixSize, TUIHatchCommand[] aCommand)
        {
            // The array is kept as given, not copied, so changes made by the caller show through.
            Command = aCommand;
            MatrixSize = aMatrixSize;
        }
    }
}
