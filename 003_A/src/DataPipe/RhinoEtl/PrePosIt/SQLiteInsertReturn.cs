/*
 * Holds insert results. InsertReturn carries an inserted count and a record-to-id dictionary for a
 * main set and for an "other" set, and InsertReturnWithJournals adds a third pair for journals.
 * Each dictionary is created in the constructor and exposed without a setter, so callers fill it
 * in place while setting the counts directly.
 */
using System.Collections.Generic;

namespace DataPipe.RhinoEtl.PrePosIt
{
    public class InsertReturn
    {
        private int _inserted;

		private readonly Dictionary<int, int> _recordToId;

		private int _insertedOther;
		private readonly Dictionary<int, int> _recordToIdOther;

        public InsertReturn()
        {
            _recordToId = new Dictionary<int, int>();
			_recordToIdOther = new Dictionary<int, int>();
		}

        public int Inserted
        {
            get { return _inserted; }
            set { _inserted = value; }
        }

        public Dictionary<int, int> RecordToId
        {
            get { return _recordToId; }
        }

		public int InsertedOther
		{
			get { return _insertedOther; }
			set { _insertedOther = value; }
		}

		public Dictionary<int, int> RecordToIdOther
		{
			get { return _recordToIdOther; }
		}
    }

	public class InsertReturnWithJournals : InsertReturn
	{
		private int _insertedJournals;
		private readonly Dictionary<int, int> _recordToIdJournals;

		/// <summary>
		/// The base constructor runs first, so the two inherited dictionaries already exist
		/// alongside the journal one.
		/// </summary>
		public InsertReturnWithJournals() : base()
		{
			_recordToIdJournals = new Dictionary<int, int>();
		}

        public int InsertedJournals
        {
            get { return _insertedJournals; }
            set { _insertedJournals = value; }
        }

		public Dictionary<int, int> RecordToIdJournals
		{
			get { return _recordToIdJournals; }
		}
	}
}
