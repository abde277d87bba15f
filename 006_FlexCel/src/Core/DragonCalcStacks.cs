using System.Collections.Generic;

namespace FlexCel.Core
{
    #region TStringStack
    internal class TStringStack
    {
		private readonly Stack<string> FList;

		public TStringStack()
		{
			FList = new Stack<string>();
		}

		public int Count
		{
			get
			{
				return FList.Count;
			}
		}

		public bool AtLeast(int ACount)
		{
			return FList.Count >= ACount;
		}	
	
		public virtual void Push(string s)
		{
			FList.Push(s);
		}
	
		public string Pop()
		{
			return FList.Pop();
		}
	
		public string Peek()
		{
			return FList.Peek();
		}
    }
	#endregion

	#region TFormulaStack
	internal class TFormulaStack: TStringStack
	{
		/// <summary>
		/// Used to store spaces during building a formula (hard spaces only)
		/// This belongs to the formula, not to the operator, so we need to place
		/// it in a formula string.
		/// </summary>
		public string FmSpaces; //I prefix this two letters to I can place it into a group.

		public string FmPreSpaces;
		public string FmPostSpaces;

		public TFormulaStack() : base()
		{
			FmSpaces = "";
			FmPreSpaces = "";
			FmPostSpaces = "";
		}
		
		/// <summary>
		/// Pending spaces belong to the string just pushed, so they are reset here and do not
		/// attach to the next one.
		/// </summary>
		public override void Push(string s)
		{
			base.Push(s);
			FmSpaces = "";
			FmPreSpaces = "";
			FmPostSpaces = "";
		}
	
	}
	#endregion

	#region TWhiteSpaceStack
	internal class TWhiteSpaceStack
	{
		private readonly Stack<TWhiteSpace> FList;

		public TWhiteSpaceStack()
		{
			FList = new Stack<TWhiteSpace>();
		}

		public int Count
		{
			get
			{
				return FList.Count;
			}
		}

		public bool AtLeast(int ACount)
		{
			return FList.Count >= ACount;
		}	
	
		public virtual void Push(TWhiteSpace s)
		{
			FList.Push(s);
		}
	
		public TWhiteSpace Pop()
		{
			return FList.Pop();
		}

        internal void NormalizeLastWhiteSpace()
        {
			//If this is the case, the whitespace is considered a new space, which can anchor at tops or lefts.
            TWhiteSpace ws = FList.Peek();
            // When the top entry has spaces or more than one line break, it is swapped for a copy
            // with the same counts and no attributes.
            if (ws.SpaceCount > 0 || ws.EnterCount > 1) //only one ";" "\n" is valid.
            {
                TWhiteSpace ws1 = FList.Pop();
                FList.Push(new TWhiteSpace(ws.EnterCount, FormulaAttr.fnNoAttr, ws.SpaceCount, FormulaAttr.fnNoAttr));
            }
        }
	}

	#endregion
}
