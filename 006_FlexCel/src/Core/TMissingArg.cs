namespace FlexCel.Core
{
    /// <summary>
    /// As Frx files include parameters that are beyond the ones in FillWithFunctions, those
    /// extra parameters will be null. Instead of null, with this marker we will know that the
    /// user did not send this parameter at all.
    /// This allows to have default values automatically when the parameter is not sent.
    /// </summary>
    internal class TMissingArg
    {
        /// <summary>
        /// The private constructor keeps Instance the only object of this type, so tests against it
        /// can compare by reference.
        /// </summary>
        private TMissingArg()
        {

        }
        internal static readonly TMissingArg Instance = new TMissingArg();
        
        public override string ToString()
        {
            // Shows as an empty string wherever it is turned into text.
            return "";
        }
    }
}
