using System;

namespace FlexCel.Core
{
	#region TChartAxis
    /// <summary>
    /// Chart axis and their properties.
    /// </summary>
	public class TChartAxis
	{
		private  int FIndex;
		private readonly TBaseAxis FCategoryAxis;
		private readonly TBaseAxis FValueAxis;


		/// <summary>
		/// Initializes a new <see cref="TChartAxis"/> class.
		/// </summary>
		/// <param name="aIndex">Axis Index.</param>
		/// <param name="aCategoryAxis">The category axis for a specific axis index.</param>
		/// <param name="aValueAxis">The value axis for a specific axis index.</param>
        public TChartAxis(int aIndex, TBaseAxis aCategoryAxis, TBaseAxis aValueAxis)
		{
			FIndex = aIndex;

            if (aCategoryAxis == null)
            {
                // A missing category axis is replaced by a blank axis marked Deleted, so
                // CategoryAxis is never null.
                FCategoryAxis = new TCategoryAxis() { Deleted = true};
            }
            else
            {
                // The supplied axis is kept by reference without cloning, so edits made through
                // the caller's object show up here.
                FCategoryAxis = aCategoryAxis;
            }

            if (aValueAxis == null)
            {
                // The value axis follows the same rule as the category axis, so ValueAxis is never
                // null.
                FValueAxis = new TValueAxis() { Deleted = true };
            }
            else
            {
                FValueAxis = aValueAxis;
            }


		}

        /// <summary>
        /// Axis index. Indicates if it's a primary or secondary axis.
        /// </summary>
		public  int Index
		{
			get {return FIndex;}
            set { FIndex = value; }
        }

        /// <summary>
        /// The category axis.
        ///</summary>
		public  TBaseAxis CategoryAxis
		{
			get {return FCategoryAxis;}
		}

        /// <summary>
        /// The value axis.
        /// </summary>
		public  TBaseAxis ValueAxis
		{
			get {return FValueAxis;}
		}
	}
	#endregion
}
