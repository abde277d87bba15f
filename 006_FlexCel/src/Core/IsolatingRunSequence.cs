using System;
using A=FlexCel.Core.MPB;

namespace FlexCel.Core
{
	/// <summary>
	/// Represents an isolating run sequence, as described in
	/// http://www.unicode.org/reports/tr9/#BD13
	/// As the reference is intended as a model, porting the private fields and functions here have no memory penalty.
	/// </summary>
	internal class IsolatingRunSequence
    {
		/// <summary>
		/// Indices to the data for the text reordering
		/// </summary>
	    private readonly int[] indexes;

	    /// <summary>
	    /// Initial types for the chars in this Isolating run sequence.
	    /// </summary>
	    private readonly sbyte[] types;

	    /// <summary>
	    /// Resolved levels. Only available after BD-16 has been executed.
	    /// </summary>
	    private sbyte[] resolvedLevels;

		[Borrower]
		BidiReference enclosingInstance;
		public BidiReference Enclosing_Instance => enclosingInstance;
		private void InitBlock(BidiReference enclosingInstance)
		{
			this.enclosingInstance = enclosingInstance;
		}
		/// <summary>
		/// Implementation of Bidi Rule BD-13.
		/// Constructor. Create an isolating run sequence
		/// refering to the runs in the given list. The runs are
		/// assumed to be contiguous as here produced by the method
		/// createIsolatingRunsSequences.
		/// </summary>
		/// <param name="enclosingInstance"></param>
		/// <param name="indexes">Indexes of the original chars</param> 
		/// <param name="types">Types of the chars in the run sequence.</param>
		/// <param name="level"></param>
		/// <param name="sos">start-of-sequence type</param>
		/// <param name="eos">end-of-sequence type</param>		
		internal IsolatingRunSequence(BidiReference enclosingInstance, int[] indexes, sbyte[] types, sbyte level, sbyte sos, sbyte eos)
		{
			InitBlock(enclosingInstance);
			irlength = types.Length;
			this.indexes = indexes;
			this.types = types;
			this.level = level;

			this.sos = sos;
			this.eos = eos;
		}

	    private readonly int irlength;

	    private readonly sbyte level;

	    private readonly sbyte sos;

	    private readonly sbyte eos;

		public void resolvePairedBrackets()
		{
			Enclosing_Instance.pba = new BidiPBAReference();
			Enclosing_Instance.pba.resolvePairedBrackets(indexes, Enclosing_Instance.initialTypes, types, Enclosing_Instance.pairTypes, Enclosing_Instance.pairValues, sos, level);
		}

		/// <summary>
		/// Applies rules W1-W7.
		/// </summary>
		public void resolveWeakTypes()
		{
			// The rules below hold only for the types listed here; assertOnly throws on any other
			// type, so the earlier phases must already have removed the rest.
			sbyte[] assertedTypes = new sbyte[A.BPB.T(286351)];
			A.BPB.SB(assertedTypes, 286355);
	    
			// now perform steps W1 to W7
      
			//  FSI not assumed to be resolved.
			assertOnly(assertedTypes);
      
			// W1. NSM
      
			// Rule W1 requires to look at the previous character also
			// This has already been handled by the method createRunsFromCharTypes
      
			sbyte prevType = sos;
	    
			// W1 runs before W2 so that a mark that takes on the type of the character before it
			// is then treated like that character by the number rules.
			for (int i = A.BPB.T(286373); i < irlength; i += A.BPB.T(286381))
			{
				sbyte type = types[i];
				if (type == A.BPB.T(286377))
				{
					// Taking over prevType also carries a run of marks along, since prevType is
					// not updated when a mark is replaced.
					types[i] = prevType;
				}
				else
				{
					prevType = type;
				}
			}

			// W2. European Numbers
	    
			for (int i = A.BPB.T(286385); i < irlength; i += A.BPB.T(286429))
			{
				if (types[i] == A.BPB.T(286389))
				{
					// The backward scan stops at the first type in the strong set; if it reaches
					// the start without one, the type stays as it is.
					for (int j = i - A.BPB.T(286393); j >= A.BPB.T(286421); j -= A.BPB.T(286417))
					{
						sbyte jType = types[j];
						if (jType == 0 || jType == A.BPB.T(286397)
							|| jType == A.BPB.T(286401))
						{
							if (jType == A.BPB.T(286409))
							{
								types[i] = (sbyte)A.BPB.T(286413);
							}
							break;
						}
					}
				}
			}
      
			// W3. Change ALTypes to R
      
			for (int i = A.BPB.T(286433); i < irlength; i += A.BPB.T(286445))
			{
				if (types[i] == A.BPB.T(286437))
				{
					types[i] = (sbyte)A.BPB.T(286441);
				}
			}
      
			// W4. Single Number Separator
      
			for (int i = A.BPB.T(286449); i < irlength - A.BPB.T(286513); i += A.BPB.T(286509))
			{
				if (types[i] == A.BPB.T(286453) || types[i] == A.BPB.T(286457))
				{
					// Each check reads types already changed earlier in this loop, so a chain of
					// separators is judged from left to right.
					sbyte prevSepType = types[i - A.BPB.T(286465)];
					sbyte succSepType = types[i + A.BPB.T(286469)];
					if (prevSepType == A.BPB.T(286473) && succSepType == A.BPB.T(286477))
					{
						types[i] = (sbyte)A.BPB.T(286485);
					}
					else if (types[i] == A.BPB.T(286489) && prevSepType == A.BPB.T(286493)
						&& succSepType == A.BPB.T(286497))
					{
						types[i] = (sbyte)A.BPB.T(286505);
					}
				}
			}
      
			// W5. European Number Terminator
      
			for (int i = A.BPB.T(286517); i < irlength; i += A.BPB.T(286557))
			{
				if (types[i] == A.BPB.T(286521))
				{
					int runstart = i;
					int runlimit = runstart;
					// The run is searched up to the end of the sequence, so a terminator run can
					// reach irlength.
					int isolateStatus = irlength;
					sbyte[] set = new sbyte[A.BPB.T(286525)];
					set[A.BPB.T(286529)] = (sbyte)A.BPB.T(286533);
					int limit = findRunLimit(runlimit, isolateStatus, set);
					
					// The neighbour on the left wins; only when it does not match is the neighbour
					// on the right checked, with eos past the end.
					sbyte c1 = runstart == 0 ? sos : types[runstart - A.BPB.T(286537)];
					if (c1 != A.BPB.T(286541))
					{
						c1 = limit == irlength ? eos : types[limit];
					}
					if (c1 == A.BPB.T(286549))
					{
						setTypes(runstart, limit, (sbyte)A.BPB.T(286553));
					}
					// multiple ET will be handled in the next iteration
					// of the main loop, indexOf values of l set for ET
					i = limit;
				}
			}
      
			// W6. Otherwise change separators to ON
			for (int i = A.BPB.T(286561); i < irlength; i += A.BPB.T(286585))
			{
				sbyte type = types[i];
				if (type == A.BPB.T(286565) || type == A.BPB.T(286569)
					|| type == A.BPB.T(286573))
				{
					types[i] = (sbyte)A.BPB.T(286581);
				}
			}
      
			// W7. European numbers
      
			for (int i = A.BPB.T(286589); i < irlength; i += A.BPB.T(286629))
			{
				if (types[i] == A.BPB.T(286593))
				{
					// set default if we reach start of run
					sbyte prevStrongType = sos;
					// Only the nearest strong type counts; when none is found the value is sos.
					for (int j = i - A.BPB.T(286597); j >= A.BPB.T(286613); j -= A.BPB.T(286609))
					{
						sbyte jType = types[j];
						if (jType == 0 || jType == A.BPB.T(286601))
						{ // AL's have been changed to R
							prevStrongType = jType;
							break;
						}
					}
					if (prevStrongType == A.BPB.T(286621))
					{
						types[i] = (sbyte)A.BPB.T(286625);
					}
				}
			}
		}
    
		public void resolveNeutralTypes()
		{
			sbyte[] set = new sbyte[A.BPB.T(286633)];
			A.BPB.SB(set, 286637);

			// need to NSM-resolve these assertions
			assertOnly(set);

			for (int i = A.BPB.T(286650); i < irlength; i += A.BPB.T(286743))
			{
				sbyte type = types[i];
				// A run starts at any type in this neutral set and grows through the types in
				// validset, so all the neutrals between two strong neighbours get one resolved
				// type.
				if (type == A.BPB.T(286654) || type == A.BPB.T(286658) || type == A.BPB.T(286662) || type == A.BPB.T(286666) || type == A.BPB.T(286670) || type == A.BPB.T(286674) || type == A.BPB.T(286678) || type == A.BPB.T(286682))
				{
					//
					// N1-2. Resolving neutrals
					//
					// find bounds of run of neutrals
					int runstart = i, runlimit = runstart;
					int isolateStatus = irlength;
					sbyte[] validset = new sbyte[A.BPB.T(286690)];
					A.BPB.SB(validset, 286694);
					int limit = findRunLimit(runlimit, isolateStatus, validset);

					// determine effective type of  and 
					sbyte lType;
					if (runstart == A.BPB.T(286703))
					{
						lType = sos;
					}
					else
					{
						// Numbers count as the strong type they are turned into here, so a neutral
						// between a number and a strong character of the same kind follows that
						// character.
						lType = types[runstart - A.BPB.T(286707)];
						if (lType == A.BPB.T(286711) || lType == A.BPB.T(286715))
						{
							lType = (sbyte)A.BPB.T(286723);
						}
					}

					sbyte rType;
					// At the end of the sequence eos takes the place of the neighbour on the
					// right, the same way sos does at the start.
					if (limit == irlength)
					{
						rType = eos;
					}
					else
					{
						rType = types[limit];
						if (rType == A.BPB.T(286727) || rType == A.BPB.T(286731))
						{
							rType = (sbyte)A.BPB.T(286739);
						}
					}

					sbyte resolvedType;
					if (lType == rType)
					{
						// Rule N1
						resolvedType = lType;
					}
					else
					{
						// Rule N2
						resolvedType = BidiReference.typeForLevel(level);
					}
					// N1 gives the shared neighbour type; N2 gives the type set by the embedding
					// level of this sequence.
					setTypes(runstart, limit, resolvedType);

					// skip over run of (former) neutrals
					i = limit;
				}
			}
		}
    
		public void resolveImplicitLevels()
		{
			sbyte[] set = new sbyte[A.BPB.T(286747)];
			A.BPB.SB(set, 286751);

			assertOnly(set);

			// Each level starts at the sequence level and is then raised by type; this array is
			// what applyLevelsAndTypes copies out, so it must be filled first.
			resolvedLevels = new sbyte[irlength];

			// Rules I1, I2

			Enclosing_Instance.setLevels(resolvedLevels, A.BPB.T(286756), irlength, level);

			// The parity test picks the rule: I1 is for even levels and I2 for odd ones, and the
			// two raise the level by different amounts.
			if ((level & A.BPB.T(286760)) == A.BPB.T(286764))
			{ // even level
				for (int i = A.BPB.T(286768); i < irlength; i += A.BPB.T(286788))
				{
					sbyte type = types[i];
					if (type == A.BPB.T(286772))
					{
						// no change
					}
					else if (type == A.BPB.T(286776))
					{
						resolvedLevels[i] = (sbyte)(resolvedLevels[i] + A.BPB.T(286780));
					}
					else
					{
						resolvedLevels[i] = (sbyte)(resolvedLevels[i] + A.BPB.T(286784));
					}
				}
			}
			else
			{ // odd level
				for (int i = A.BPB.T(286792); i < irlength; i += A.BPB.T(286804))
				{
					sbyte type = types[i];
					if (type == A.BPB.T(286796))
					{
						// no change
					}
					else
					{
						resolvedLevels[i] = (sbyte)(resolvedLevels[i] + A.BPB.T(286800));
					}
				}
			}
		}

		public void applyLevelsAndTypes()
		{
			// Results are written through indexes, so one sequence can fill positions that are not
			// next to each other in the paragraph.
			sbyte[] resultTypes = Enclosing_Instance.resultTypes;
			sbyte[] resultLevels = Enclosing_Instance.resultLevels;

			// now apply the levels and types
			for (int i = A.BPB.T(286808); i < irlength; i += A.BPB.T(286812))
			{
				int pos = indexes[i];
				resultTypes[pos] = types[i];
				resultLevels[pos] = resolvedLevels[i];
			}			
		}
		//
		// private utility methods
		//

		/// <summary>
		/// Finds the level run limit. Assumes all the types have been resolved so only L or R.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="limit"></param>
		/// <param name="validSet">Valid types to search</param>
		/// <returns></returns>
		private int findRunLimit(int index, int limit, sbyte[] validSet)
		{
			// Returns the first index from the start whose type is not in validSet, or limit when
			// every type up to limit is in it.
			while (index < limit)
			{
				sbyte type = types[index];
				bool found = false;
				for (int i = A.BPB.T(286816); i < validSet.Length; i += A.BPB.T(286824))
				{
					if (type == validSet[i])
					{
						found = true;
						break;
					}
				}

				if (!found) return index;
				index += A.BPB.T(286820);
			}
			return limit;
		}

		private void setTypes(int start, int limit, sbyte newType)
		{
			for (int i = start; i < limit; i += A.BPB.T(286828))
			{
				types[i] = newType;
			}
		}

		/// <summary>
		/// Throws with the type name and the original character index, which lets a failing check
		/// be traced back to the input text.
		/// </summary>
		private void assertOnly(sbyte[] codes)
		{
			for (int i = A.BPB.T(286832); i < irlength; i += A.BPB.T(286844))
			{
				sbyte type = types[i];
				bool found = false;
				for (int j = A.BPB.T(286836); j < codes.Length; j += A.BPB.T(286840))
				{
					if (type == codes[j])
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					// typenames is indexed by type, so every type value must lie inside that
					// table.
					throw new Exception(A.MPB.J(115923) + BidiReference.typenames[type] + A.MPB.J(115960) + indexes[i].ToString());
				}
			}
		}
	}
}
