/*
 * Holds a keyed validity window with start and end dates, plus an optional caption and a table of
 * extra values that is created only when first needed.
 */
using System;
using DataAccessDB;
using System.Collections;

namespace AppState
{
    internal class ValidityRecord
    {
        /// <summary>
        /// The caption is not set here, so Title stays null until the internal field is assigned.
        /// </summary>
        internal ValidityRecord(string key, DateTime validFrom, DateTime validUntil)
        {
            this.key = key;
            this.validFrom = validFrom;
            this.validUntil = validUntil;
        }
        public string Title
        {
            get
            {
                return this.caption;
            }
        }
        public DateTime ValidFrom
        {
            get
            {
                return this.validFrom;
            }
        }
        public DateTime ValidUntil
        {
            get
            {
                return this.validUntil;
            }
        }
        public string Key
        {
            get
            {
                return this.key;
            }
        }
        /// <summary>
        /// The table is created on first access, so even reading ExtraData allocates it.
        /// </summary>
        public global::System.Collections.IDictionary ExtraData
        {
            get
            {
                if (this.extras == null)
                {
                    this.extras = new Hashtable();
                }
                return this.extras;
            }
        }
        /// <summary>
        /// Checks the field directly so that no table is allocated. Returns false both when there
        /// is no table and when the table is empty.
        /// </summary>
        internal bool HasExtraData
        {
            get
            {
                return this.extras != null && this.extras.Count > 0;
            }
        }
        internal string caption;
        internal DateTime validFrom;
        internal DateTime validUntil;
        internal string key;
        internal Hashtable extras;
    }
}
