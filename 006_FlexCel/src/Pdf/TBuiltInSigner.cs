using System.IO;
using System.Security.Cryptography.Pkcs;
using FlexCel.Core;

namespace FlexCel.Pdf
{
	/// <summary>
	/// Buffers every written byte in memory and signs all of them when the signature is requested.
	/// </summary>
	internal class TBuiltInSigner: TPdfSigner
	{
		MemoryStream DataBuffer;
		/// <summary>
		/// The CmsSigner belongs to the factory. It is only held here, never disposed.
		/// </summary>
		[Borrower]
		private readonly CmsSigner FSigner;

        internal TBuiltInSigner(CmsSigner aSigner)
		{
			DataBuffer = new MemoryStream();
			FSigner = aSigner;
		}

        public CmsSigner Signer
		{
			get { return FSigner; }
		}

        public override void Write(byte[] buffer, int offset, int count)
		{
			DataBuffer.Write(buffer, offset, count);
		}

        /// <summary>
		/// Returns the signature object.
		/// </summary>
		/// <remarks>The object returned here must represent a serialization of a raw PKCS #7 signature
		/// as required by the PDF specification. In particular the array must be DER encoded, and the 
		/// object identifier for the signed-data (1.2.840.113549.1.7.2) must be present.</remarks>
		/// <returns>The signature as a byte array.</returns>
        public override byte[] GetSignature()
		{
            // The second argument is true, so the signature is detached: the buffered content
            // is not embedded in it.
            SignedCms SigArray = new SignedCms(new ContentInfo(DataBuffer.ToArray()), true);
			DataBuffer.Close();
			// The buffer is gone after this, so a second call to GetSignature or Write throws.
			DataBuffer = null;

            // With silent set to false, the framework may show a prompt, for example to pick a
            // certificate or enter a PIN.
            SigArray.ComputeSignature(FSigner, false);
            return SigArray.Encode();
		}

        public override int EstimateLength()
		{
			byte[] Fake = new byte[]{0xFF, 0, 42, 0xAA, 0x55, 42, 42, 42, 255, 255, 255, 20};
            // Signs a small fixed payload with the same signer, so the size follows the
            // certificate chain and the key.
            var SigArray = new SignedCms(new ContentInfo(Fake), false);            
            SigArray.ComputeSignature(FSigner, false);
            return SigArray.Encode().Length;
		}

        protected override void Dispose(bool disposing)
        {
        	base.Dispose(disposing);
            if (disposing)
			{
				if (DataBuffer != null)
				{
					DataBuffer.Close();
					DataBuffer = null;
				}
			}
        }
	}
}
