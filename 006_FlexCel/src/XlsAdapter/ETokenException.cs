using System;
using System.Runtime.Serialization;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
	/// <summary>
    /// Exception thrown by FlexCel when parsing an invalid formula. THis object can be serialized.
	/// </summary>
    [Serializable]
    public class ETokenException : FlexCelXlsAdapterException
    {
		/// <summary>
		/// Kept apart from the base state, so both the error code and the token come through
		/// serialization.
		/// </summary>
		[NonSerialized]
		[Keep]
		private ETokenExceptionState FState;
		
		/// <summary>
		/// Creates a new Instance of this Exception.
		/// </summary>
		public ETokenException(string message)
			: base(message, XlsErr.ErrFirstTokenInvalid)
		{
			// The token is always 0 from this constructor; the constructor with an inner exception
			// neither sets it nor registers the handler.
			InitState(0);
        }
		
		/// <summary>
		/// Creates a new Instance of this Exception.
		/// </summary>
		public ETokenException(string message, Exception inner) : base(message, inner) {}

		private void InitState(int aToken)
		{
			FState.Token = aToken;
			SerializeObjectState += (exception, eventArgs) =>
			{
				eventArgs.AddSerializedState(FState);
			};
		}

		/// <summary>
		/// Token at which the exception was thrown.
		/// </summary>
		public int Token {get {return FState.Token;}}


		[Serializable]
		[Keep]
		private struct ETokenExceptionState: ISafeSerializationData
		{
			private int FToken;
			public int Token
			{
				get {return FToken;}
				set {FToken = value;}
			}

			/// <summary>
			/// Puts the restored token back onto the deserialized exception.
			/// </summary>
			void ISafeSerializationData.CompleteDeserialization(object obj)
			{
				ETokenException ete = obj as ETokenException;
				ete.FState = this;
			}
		}
	}
}
