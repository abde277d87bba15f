/*
 * Tracks lambda parameter names while a formula is parsed, keeping one list per nested function
 * with the innermost last. AddFunction must come before AddParam and be paired with
 * RemoveFunction, and both throw an internal error on an empty stack. Contains searches every open
 * level, so names declared by outer functions stay visible inside nested ones.
 */
using System;
using System.Collections.Generic;
using FlexCel.Core;
using FlexCel.Formats;

namespace FlexCel.Core
{
	internal class TLambdaParameterParseStack
	{
		private readonly List<List<String>> Data = new List<List<string>>();

		public TLambdaParameterParseStack()
		{
		}

		public void AddFunction()
		{
			Data.Add(new List<string>());
		}

		public void AddParam(string paramName, string Fw, bool ReadingXlsx, bool R1C1)
		{
			if (Data.Count == 0) FlxMessages.ThrowException(FlxErr.ErrInternal);
			var curr = Data[Data.Count - 1];

			// Name rules are checked only when ReadingXlsx is true. Duplicates within the current
			// function are always rejected case-insensitively, so "x" after "X" throws.
			if (ReadingXlsx && !IsValidParameterName(paramName, R1C1)) FlxMessages.ThrowException(FlxErr.ErrInvalidParameter, paramName, Fw);

			for (int i = 0; i < curr.Count; i++)
				if (string.Equals(paramName, curr[i], StringComparison.InvariantCultureIgnoreCase)) FlxMessages.ThrowException(FlxErr.ErrDuplicateParameter, paramName, Fw);

			curr.Add(paramName);
		}

		private static bool IsValidParameterName(string Name, bool R1C1)
		{
			if (Name == null || Name.Length < 1 || Name.Length > 255) return false;
			if (!IsValidFirstChar(Name[0])) return false;

			for (int i = 0; i < Name.Length; i++)
			{
				if (!IsValidParameterChar(Name[i])) return false;
			}

			var style = R1C1 ? TReferenceStyle.R1C1 : TReferenceStyle.A1;
			if (TCellAddress.NameIsReserved(Name, true, style)) return false;

			return true;
		}

		public static bool IsValidParameterChar(char c)
		{
			if (c == '\\') return false;

			if (c < ' ') return false;

			if (c >= '\u1100' && c <= '\u11FF') return false;

			if (c == '[' || c == ']' || c == ':' || c == '*' || c == '?' || c == '/' || c == '\'') return false;

			if (c >= '\uFF00' && c <= '\uFFEF') return false;

			return true;
		}

		public static bool IsValidFirstChar(char c)
		{
			// Anything below 'A' fails here, including space, ASCII digits and '.'. '_' passes
			// this test and is rejected on the next line.
			if (c < 'A') return false;

			if (c == '_' || Char.IsNumber(c) || c == '.') return false;

			return IsValidParameterChar(c);
		}

		public void RemoveFunction()
		{
			if (Data.Count == 0) FlxMessages.ThrowException(FlxErr.ErrInternal);
			Data.RemoveAt(Data.Count - 1);
		}

		public bool Contains(string paramName)
		{
			for (int f = Data.Count - 1; f >= 0; f--)
			{
				var curr = Data[f];
				for (int i = curr.Count - 1; i >= 0; i--)
				{
					if (string.Equals(paramName, curr[i], StringComparison.InvariantCultureIgnoreCase)) return true;
				}
			}
			return false;
		}
	}

}
