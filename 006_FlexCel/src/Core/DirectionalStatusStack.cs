using A=FlexCel.Core.MPB;
namespace FlexCel.Core
{
	/// <summary>
	/// Represents a stack of bidirectional direction status values,
	/// as needed by the reference implementation of the
	/// Unicode BIDI algorithm in http://www.unicode.org/reports/tr9/#X1
	/// </summary>
	class directionalStatusStack
	{
		BidiReference enclosingInstance;
		public BidiReference Enclosing_Instance => enclosingInstance;
		private void InitBlock(BidiReference enclosingInstance)
		{
			this.enclosingInstance = enclosingInstance;
			embeddingLevelStack = new sbyte[A.BPB.T(286920)];
			overrideStatusStack = new sbyte[A.BPB.T(286924)];
			isolateStatusStack = new bool[A.BPB.T(286928)];
		}
		/// <summary>
		/// Constructor.
		/// </summary>
		public directionalStatusStack(BidiReference enclosingInstance)
		{
			InitBlock(enclosingInstance);
		}

		// Rule X1
		private sbyte[] embeddingLevelStack;
		private sbyte[] overrideStatusStack;
		private bool[] isolateStatusStack;

		/// <summary>
		/// The counter points at the next free slot, so depth equals the number of triples pushed.
		/// </summary>
		private int stackCounter = A.BPB.T(286956);

		/// <summary>
		/// Resets this directional status stack to its
		/// empty state.
		/// </summary>
		public void empty()
		{
			stackCounter = A.BPB.T(286932);
		}

		/// <summary>
		/// Pushes a status triple onto this directional status stack.
		/// </summary>
		/// <param name="level">embedding level</param>
		/// <param name="overrideStatus">directional override status</param>
		/// <param name="isolateStatus">directional isolate status</param>
		public void push(sbyte level, sbyte overrideStatus, bool isolateStatus)
		{	
			// The arrays have a fixed size and push does not check it; callers must keep the depth
			// inside that size.
			embeddingLevelStack[stackCounter] = level;
			overrideStatusStack[stackCounter] = overrideStatus;
			isolateStatusStack[stackCounter] = isolateStatus;
			stackCounter += A.BPB.T(286936);
		}

		/// <summary>
		/// Pops a directional status tripel from this directional status stack.
		/// </summary>
		public void pop()
		{
			// pop only moves the counter back; the old slot stays and is overwritten by the next
			// push. Popping an empty stack makes later reads fail.
			stackCounter -= A.BPB.T(286940);
		}

		/// <summary>
		/// Returns the depth of this directional status stack. 
		/// </summary>
		public int depth()
		{
			return stackCounter;
		}

		/// <summary>
		/// Returns the embedding level of the last status triple on this stack.
		/// </summary>
		public sbyte lastEmbeddingLevel()
		{
			// The last* readers need depth of one or more; on an empty stack the index is below
			// zero.
			return embeddingLevelStack[stackCounter - A.BPB.T(286944)];
		}

		/// <summary>
		/// Returns the directional override status of the last status triple on this stack.
		/// </summary>
		public sbyte lastDirectionalOverrideStatus()
		{
			return overrideStatusStack[stackCounter - A.BPB.T(286948)];
		}		

		/// <summary>
		/// Returns the directional isolate boolean of the last status triple on this stack.
		/// </summary>
		public bool lastDirectionalIsolateStatus()
		{
			return isolateStatusStack[stackCounter - A.BPB.T(286952)];
		}
	}
}
