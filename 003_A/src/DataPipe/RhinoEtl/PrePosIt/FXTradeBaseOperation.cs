using System;
using System.Data;
using Devart.Data.SQLite;
using Rhino.Etl.Core;



namespace DataPipe.RhinoEtl.PrePosIt
{
	/// <summary>
	/// Base for trade posting operations; it holds the connection, import id and client id and
	/// gives subclasses a key table handler and account type dictionary on the same connection.
	/// </summary>
	public abstract class FXTradeBaseOperation
	{
		// allowing extended classes access
		protected readonly DataAccessDB.KeyTableHandler _keyTableHandler;
		protected readonly DataAccessDB.AccountTypeDictionary _accountTypeDictionary;

		// private data memebers
		private readonly SQLiteConnection _sqLiteConnection;
		private readonly int _importId;
		private readonly int _clientId;

		// constants
		protected const string RowsWritten = "rows written.";

		/// <summary>
		/// base class abstract method
		/// </summary>
		/// <param name="progressReport"></param>
		/// <returns></returns>
		public abstract InsertReturn Post(Action<int, Object> progressReport);

		/// <summary>
		/// rows cleared or counted before posting; none unless overridden
		/// </summary>
		/// <returns></returns>
		public virtual int GetRowCount() { return 0; }


		/// <summary>
		/// pass dbconnection to base to allow extended classes access to outside world data handlers 
		/// </summary>
		/// <param name="sqliteConnection"></param>
		/// <param name="importId"></param>
		/// <param name="clientId"></param>
		protected FXTradeBaseOperation(SQLiteConnection sqliteConnection, int importId, int clientId)
		{
			_sqLiteConnection = sqliteConnection;
			_importId = importId;
			_clientId = clientId;

			_keyTableHandler = new DataAccessDB.KeyTableHandler(sqliteConnection);
			_accountTypeDictionary = new DataAccessDB.AccountTypeDictionary(sqliteConnection, _keyTableHandler);
		}


		/// <summary>
		/// contains the PrePosIt database connection
		/// </summary>
		protected SQLiteConnection DbConnection
		{
			get { return _sqLiteConnection; }
		}

		/// <summary>
		/// the import id to use in posting
		/// </summary>
		protected int ImportId
		{
			get { return _importId; }
		}


		/// <summary>
		/// the client id to use in posting
		/// </summary>
		protected int ClientId
		{
			get { return _clientId; }
		}


		/// <summary>
		/// run the command
		/// </summary>
		/// <param name="sqlCommand"></param>
		/// <returns></returns>
		protected int RunCommand(string sqlCommand)
		{
            // The command is disposed in the finally block even when execution throws.
            SQLiteCommand cCommand = new SQLiteCommand(sqlCommand, DbConnection);

            try
            {
                // The SQL text must contain exactly one parameter, which is bound to the client
                // id; any other parameters it names are left unbound.
                SQLiteParameter clientIdParameter =  new SQLiteParameter() { DbType = System.Data.DbType.Decimal };

                cCommand.Parameters.Clear();
                cCommand.Parameters.Add(clientIdParameter);

                cCommand.Parameters[0].Value = ClientId;
                return cCommand.ExecuteNonQuery();
            }
            finally
            {
                if (cCommand != null)
                    cCommand.Dispose();
            }

		}

		/// <summary>
        /// Progress report 
		/// </summary>
        /// <param name="progressReport"></param>
		/// <param name="value"></param>
		protected static void Report(Action<int, Object> progressReport, int value)
		{
			if (progressReport != null)
			{ 
				// Reports only on multiples of 100, including zero, and a null callback is
				// ignored.
				if (value % 100 == 0)
					progressReport(value, "RHINOETL");
			}
		}

	}
}
