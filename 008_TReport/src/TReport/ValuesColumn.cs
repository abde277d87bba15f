using System.Collections.Generic;

namespace TReport
{
    /// <summary>
    /// Some columns can contain groups of values, like nominal codes for instance, this class holds
    /// these values together for printing
    /// </summary>
    public class ValuesColumn : List<NominalValue>
    {
        public ValuesColumn()
            : base()
        {
        }

        /// <summary>
        /// Returns this same list, not a copy, so changes through the result alter the column.
        /// </summary>
        public ValuesColumn GetValues()
        {
            return this;
        }
    }
}
