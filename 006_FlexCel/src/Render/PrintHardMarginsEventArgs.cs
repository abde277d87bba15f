using System;
using System.Drawing;

namespace FlexCel.Render
{
    /// <summary>
    /// Event Arguments used when calling <see cref="FlexCelPrintDocument.GetHardMarginsAction"/>.
    /// </summary>
    public class PrintHardMarginsEventArgs :EventArgs
    {
        private double FXMargin;
        private double FYMargin;
        private Graphics FGraphics;

        ///<summary>
        ///Initializes a new instance of the <see cref="PrintHardMarginsEventArgs"/> class.
        ///</summary>
        ///<param name="aGraphics">A <see cref="Graphics"/> object representing printer DC.</param>
        ///<param name="aXMargin">Current printer hard margin offset in X.</param>
        ///<param name="aYMargin">Current printer hard margin offset in Y.</param>
        public PrintHardMarginsEventArgs(Graphics aGraphics, double aXMargin, double aYMargin)
        {
            // The handler may overwrite these margins, and the caller then reads the new values
            // back. In 1/100 in, a value of 25 is a quarter inch.
            this.FXMargin = aXMargin;
            this.FYMargin = aYMargin;
            this.FGraphics = aGraphics;
        }

        ///<summary>
        /// Current printer hard margin offset in X (in 1/100 in).
        ///</summary>
        public double XMargin
        {
            get { return FXMargin; }
            set { FXMargin = value; }
        }

        ///<summary>
        /// Current printer hard margin offset in Y (in 1/100 in).
        ///</summary>
        public double YMargin
        {
            get { return FYMargin; }
            set { FYMargin = value; }
        }

        ///<summary>
        ///Represents the device context of the printer. It is recommended that you don't modify or dispose this object.
        ///</summary>
        public Graphics Graphics
        {
            // Settable, so a handler can swap in a different device context for measuring.
            get { return FGraphics; }
            set { FGraphics = value; }
        }

    }
}
