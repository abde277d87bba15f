/*
 * Defines a tagger that takes all its behavior from TPdfTagger and implements IPdfTeardownTagger.
 */
namespace FlexCel.Pdf
{
	internal class TPdfTeardownTagger: TPdfTagger, IPdfTeardownTagger
	{
        /// <summary>
        /// Adds no setup of its own beyond what the base constructor does.
        /// </summary>
        public TPdfTeardownTagger(TPdfStream aDataStream, TXRefSection aXRef, TPdfStructureTreeRoot aStructTreeRoot)
            :base(aDataStream, aXRef, aStructTreeRoot)
        {
        }
	}
}
