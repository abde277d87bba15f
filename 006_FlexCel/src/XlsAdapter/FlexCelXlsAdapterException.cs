using System;
using System.Resources;
using System.Security;
using System.Runtime.Serialization;
using FlexCel.Core;

namespace FlexCel.XlsAdapter
{
    /// <summary>
    /// Exception thrown by FlexCel. THis object can be serialized.
    /// </summary>
    [Serializable]
    public class FlexCelXlsAdapterException : FlexCel.Core.FlexCelException
    {
		/// <summary>
		/// The state is kept out of the normal serialization and handed over through
		/// SerializeObjectState and ISafeSerializationData instead.
		/// </summary>
		[NonSerialized]
		[Keep]
		private FlexCelXlsAdapterExceptionState FState;

		/// <summary>
		/// Creates a new instance of this exception.
		/// </summary>
		public FlexCelXlsAdapterException() : base()
		{
			InitState(XlsErr.Unknown);
		}

		/// <summary>
		/// Creates a new instance of this exception.
		/// </summary>
		public FlexCelXlsAdapterException (string message) : base (message)
		{
			InitState(XlsErr.Unknown);
		}

		/// <summary>
		/// Creates a new instance of this exception.
		/// </summary>
		public FlexCelXlsAdapterException(string message, XlsErr aErrorCode) : base(message)
		{
			InitState(aErrorCode);
		}

		/// <summary>
		/// Creates a new instance of this exception.
		/// </summary>
		public FlexCelXlsAdapterException (string message, Exception inner) : base (message, inner)
		{
			InitState(XlsErr.Unknown);
		}

		/// <summary>
		/// Every constructor has to call this, or the error code is lost after a serialization
		/// round trip.
		/// </summary>
		private void InitState(XlsErr aErrorCode)
		{
			FState.ErrorCode = aErrorCode;
			SerializeObjectState += (exception, eventArgs) =>
			{
				eventArgs.AddSerializedState(FState);
			};
		}

		/// <summary>
		/// Error code of this exception.
		/// </summary>
		public XlsErr ErrorCode {get {return FState.ErrorCode;}}

		[Serializable]
		[Keep]
		private struct FlexCelXlsAdapterExceptionState: ISafeSerializationData
		{
			private FlexCel.XlsAdapter.XlsErr FErrorCode;
			public FlexCel.XlsAdapter.XlsErr ErrorCode
			{
				get {return FErrorCode;}
				set {FErrorCode = value;}
			}

			/// <summary>
			/// Runs after deserialization and copies the restored error code back into the new
			/// exception.
			/// </summary>
			void ISafeSerializationData.CompleteDeserialization(object obj)
			{
				FlexCelXlsAdapterException fcee = obj as FlexCelXlsAdapterException;
				fcee.FState = this;

			}
		}
	}
}
