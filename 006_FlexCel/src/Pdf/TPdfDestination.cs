using System;

namespace FlexCel.Pdf
{
	/// <summary>
	/// The destination for a link
	/// </summary>
	public class TPdfDestination: ICloneable
	{
		private int FPageNumber;
		private double FX;
		private double FY;
		private double FZoom;
		private TZoomOptions FZoomOptions;

		/// <summary>
		/// Creates a new TPdfDestination with the view set to fit the specified page.
		/// </summary>
		/// <param name="aPageNumber">Page number in this doc. First Page is 1.</param>
		public TPdfDestination(int aPageNumber)
		{
			// Only the page is set here; X, Y and Zoom stay 0. Only the four-argument constructor
			// sets them, together with XYZoom.
			PageNumber = aPageNumber;
		}

		/// <summary>
		/// Creates a new TPdfDestination with the view set to fit the specified page.
		/// </summary>
		/// <param name="aPageNumber">Page number in this doc. First Page is 1.</param>
		/// <param name="aZoomOptions">Specifies how will the page be shown in the reader</param>
		public TPdfDestination(int aPageNumber, TZoomOptions aZoomOptions)
			:this(aPageNumber)
		{
			FZoomOptions = aZoomOptions;
		}

		/// <summary>
		/// Creates a new TPdfDestination with the view set to fit the specified page.
		/// </summary>
		/// <param name="aPageNumber">Page number in this doc. First Page is 1.</param>
		/// <param name="aX">X coordinate to locate the initial view.</param>
		/// <param name="aY">Y coordinate to locate the initial view.</param>
		/// <param name="aZoom">Zoom factor to apply.</param>
		public TPdfDestination(int aPageNumber, double aX, double aY, double aZoom)
			:this(aPageNumber)
		{
			// Setting X, Y or Zoom through the properties later does not change ZoomOptions, so
			// those values need XYZoom set separately.
			FZoomOptions = TZoomOptions.XYZoom;
			FX = aX;
			FY = aY;
			FZoom = aZoom;
		}

		#region ICloneable Members
		/// <summary>
		/// Creates a clone of this object
		/// </summary>
		/// <returns></returns>
		public object Clone()
		{
			// All fields are value types, so a shallow copy shares no state with the original.
			return MemberwiseClone();
		}
		#endregion

		/// <summary>
		/// Page number in this document. The first page is 1.
		/// </summary>
		public int PageNumber
		{
			get
			{
				return FPageNumber;
			}
			set
			{
				// No range check is made; zero or negative page numbers are stored as given.
				FPageNumber = value;
			}
		}

		/// <summary>
		/// Specifies how will the destination page be shown in the reader.
		/// </summary>
		public TZoomOptions ZoomOptions
		{
			get
			{
				return FZoomOptions;
			}
			set
			{
				FZoomOptions = value;
			}
		}
	
		/// <summary>
		/// Specifies the x axis coordinate of the destination.
		/// </summary>
		public double X
		{
			get
			{
				return FX;
			}
			set
			{
				FX = value;
			}
		}

		/// <summary>
		/// Specifies the y axis coordinate of the destination.
		/// </summary>
		public double Y
		{
			get
			{
				return FY;
			}
			set
			{
				FY = value;
			}
		}

		/// <summary>
		/// Specifies the zoom of the destination.
		/// </summary>
		public double Zoom
		{
			get
			{
				return FZoom;
			}
			set
			{
				FZoom = value;
			}
		}
	
	}
}
