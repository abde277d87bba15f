using System;
using System.Security.Cryptography.Pkcs;

namespace FlexCel.Pdf
{
    /// <summary>
    /// Generates a signature for documents.
    /// </summary>
    public abstract class TPdfSigner: IDisposable
    {
		///<summary>
        ///Writes a portion of the source file to be signed.
		///</summary>
		///<param name="buffer">The buffer with the file contents.</param>
		///<param name="offset">Where to start reading the byte array.</param>
		///<param name="count">The number of bytes to write.</param>
		/// <remarks>Keep in mind that the original file does not include the signature, 
		/// as the signature won't exist yet.
		/// This method may be called more than once, and signing should occur
		/// when GetSignature is called.</remarks>
        public abstract void Write(byte[] buffer, int offset, int count);

        /// <summary>
        /// Returns the signature object as a raw octet array.
        /// </summary>
        /// <remarks>The object returned here must represent a serialization of a raw PKCS #7 signature
        /// as required by the PDF specification. In particular the array must be DER encoded, and the 
        /// object identifier for the signed-data (1.2.840.113549.1.7.2) must be present.</remarks>
        /// <returns>The signature as a byte array.</returns>
        public abstract byte[] GetSignature();

        /// <summary>
        /// Roughly predicts the length of a signature.
        /// </summary>
        /// <returns>A length in bytes that should be at least the length of the signature.</returns>
        /// <remarks>See http://tools.ietf.org/html/rfc5652 to estimate a signature length that is big enough.</remarks>
        public abstract int EstimateLength();

        /// <summary>
        /// Protected so that only subclasses can create signers.
        /// </summary>
        protected TPdfSigner()
		{
		}

        #region IDisposable Members
        ///<summary>
        ///Frees the resources used by this object.
        ///</summary>
        public void Dispose()
        {
            // Pass true so managed resources are released as well.
            Dispose(true);
            // After an explicit Dispose the finalizer has nothing left to do, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
		/// Disposes internal managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">Managed objects should be disposed as well as unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>
        /// Runs only if Dispose was never called. Passing false tells subclasses to leave managed
        /// objects alone, since they may already be finalized.
        /// </summary>
        ~TPdfSigner() 
        {
            Dispose(false);
        }
        #endregion
    }

    /// <summary>
    /// A factory that generates signers used to sign a document.
    /// </summary>
    public abstract class TPdfSignerFactory
    {
        /// <summary>
        /// Protected so that only subclasses can create factories.
        /// </summary>
        protected TPdfSignerFactory()
		{
		}

		/// <summary>
		/// Returns a signer that the caller owns and should dispose. It collects the bytes of one
		/// document and then produces that document's signature.
		/// </summary>
		public abstract TPdfSigner CreateSigner();
    }

    /// <summary>
    /// Generates signatures using the built in .NET framework signature library.
    /// </summary>
	public class TBuiltInSignerFactory : TPdfSignerFactory
	{
		/// <summary>
		/// One CmsSigner is shared by every signer this factory creates. It holds the certificate
		/// and the private key.
		/// </summary>
		private readonly CmsSigner FSigner;

		/// <summary>
		/// Creates an instance of <see cref="TBuiltInSignerFactory"/>.
		/// </summary>
		/// <param name="aSigner">A CmsSigner with links to the certificate and private key that will be used to sign the document.</param>
        public TBuiltInSignerFactory(CmsSigner aSigner)
		{
            FSigner = aSigner;
		}

        public override TPdfSigner CreateSigner()
		{
			// Each call returns a new signer with its own empty buffer, so signatures for separate
			// documents do not mix data.
			return new TBuiltInSigner(FSigner);
		}
	}
}
