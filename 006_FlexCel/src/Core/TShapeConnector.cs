#region Using directives


#endregion

namespace FlexCel.Core
{
	/// <summary>
	/// Represents the connection of a given shape line to another shape, so if those shapes move or grow/shrink,
	/// we can move/grow/shrink the lines toegheter.
	/// </summary>
	public struct TShapeConnector
	{
        private readonly int FShapeId;
        private readonly int FAnchorPoint;

		/// <summary>
		/// Both values are stored plus one, so a default-constructed struct reads back as -1 for
		/// each and can be told apart from a real id 0.
		/// </summary>
		public TShapeConnector(int aShapeId, int aAnchorPoint)
		{
            FShapeId = aShapeId + 1;
            FAnchorPoint = aAnchorPoint + 1;
		}

		public int ShapeId { get { return FShapeId - 1; } }
        public int AnchorPoint { get { return FAnchorPoint - 1; } }

	}
}
