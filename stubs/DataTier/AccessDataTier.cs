// Stand-in for the client program's framework (Welbeto.TPDataTier): the Access data-tier base classes.
// They take an OleDbConnection, so they are linked as source into the data part, beside the OleDb types.
using System.Data;
using System.Data.Common;
using System.Data.OleDb;

using Sherpa.DataTierInterface;
using Sherpa.SherpaBSTier;
using Welbeto.TPDBConnection;

namespace Welbeto.TPDataTier
{
	/// <summary>
	/// A table of an Access database, read and written through OleDb.
	/// </summary>
	public class MSAccessOLE
	{
		private OleDbConnection mConnection;
		private string mTableName;
		private string mPrimaryKey;
		private bool mRestrictConnectionErrorMsg;

		public MSAccessOLE(OleDbConnection connection)
		{
			mConnection = connection;
		}

		public OleDbConnection Connection
		{
			get { return mConnection; }
		}

		public string TableName
		{
			get { return mTableName; }
			set { mTableName = value; }
		}

		public string PrimaryKey
		{
			get { return mPrimaryKey; }
			set { mPrimaryKey = value; }
		}

		public bool RestrictConnectionErrorMsg
		{
			get { return mRestrictConnectionErrorMsg; }
			set { mRestrictConnectionErrorMsg = value; }
		}

		/// <summary>
		/// Appends the command's rows to the table TableName of the DataSet.
		/// </summary>
		protected void LoadDataSet(DataSet ds, OleDbCommand cmd)
		{
			try
			{
				new OleDbDataAdapter(cmd).Fill(ds, mTableName);
			}
			catch (DbException e)
			{
				throw new DataTierException(e.Message, e);
			}
		}

		/// <summary>
		/// Appends the command's rows to the table and returns how many were loaded.
		/// </summary>
		protected int LoadDataTable(DataTable tbl, OleDbCommand cmd)
		{
			try
			{
				return new OleDbDataAdapter(cmd).Fill(tbl);
			}
			catch (DbException e)
			{
				throw new DataTierException(e.Message, e);
			}
		}

		protected void UpdateTableRows(OleDbDataAdapter adapter, DataTable table)
		{
			try
			{
				adapter.Update(table);
			}
			catch (DBConcurrencyException e)
			{
				throw new DataTierConcurrencyException(e.Message, e);
			}
			catch (DbException e)
			{
				throw new DataTierException(e.Message, e);
			}
		}
	}

	/// <summary>
	/// The Access provider: its connection is opened from the DBConnection's connection string.
	/// </summary>
	public class ProviderAccess : Provider
	{
		private OleDbConnection mConnection;

		public OleDbConnection Connection
		{
			get { return mConnection; }
		}

		public bool IsCriticalEncryption
		{
			get { return false; }
		}

		public override void OpenConnection(DBConnection dbCon)
		{
			mConnection = new OleDbConnection(dbCon.ConnectionString);
			mConnection.Open();
		}
	}

	public class GenPurposeAccess : IGenPurpose
	{
		private OleDbConnection mConnection;
		private bool mRestrictConnectionErrorMsg;

		public GenPurposeAccess(OleDbConnection connection)
		{
			mConnection = connection;
		}

		public bool RestrictConnectionErrorMsg
		{
			get { return mRestrictConnectionErrorMsg; }
			set { mRestrictConnectionErrorMsg = value; }
		}

		/// <summary>
		/// Counts the rows of the add-in's Samples table; a database that can't answer gives
		/// DataTierException.
		/// </summary>
		public void TestConnection()
		{
			try
			{
				new OleDbCommand("SELECT COUNT(*) FROM Samples", mConnection).ExecuteScalar();
			}
			catch (DbException e)
			{
				throw new DataTierException("Test connection failed: " + e.Message, e);
			}
		}
	}
}
