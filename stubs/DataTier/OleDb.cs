// Stand-in for the Access database engine behind System.Data.OleDb (Mono's own OleDb types throw
// NotImplementedException). It hands the add-in's SQL to SQLite through Mono.Data.Sqlite: the connection
// string's Data Source is the database file, `SELECT TOP n ...` becomes `SELECT ... LIMIT n`, each @name
// placeholder becomes ?, and parameters bind by position, those past the statement's placeholders ignored.
// Only the members the add-in and the data-tier stand-ins call; the framework's OleDbType enum is kept.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;

using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
	public class OleDbConnection : DbConnection
	{
		private string mConnectionString;
		private SqliteConnection mSqlite;

		public OleDbConnection(string connectionString)
		{
			mConnectionString = connectionString;
		}

		/// <summary>
		/// The SQLite connection, opened at the first command, so that a file that is not a database
		/// fails on its first query; a missing file fails, as it does for the Access engine.
		/// </summary>
		internal SqliteConnection Sqlite
		{
			get
			{
				if (mSqlite.State != ConnectionState.Open)
					mSqlite.Open();
				return mSqlite;
			}
		}

		public override string ConnectionString
		{
			get { return mConnectionString; }
			set { mConnectionString = value; }
		}

		public override string DataSource
		{
			get { return (string)new DbConnectionStringBuilder { ConnectionString = mConnectionString }["Data Source"]; }
		}

		public override ConnectionState State
		{
			get { return mSqlite == null ? ConnectionState.Closed : ConnectionState.Open; }
		}

		/// <summary>
		/// In this stub, Open only builds the SQLite connection and State reports Open at once. In
		/// .NET, OleDbConnection.Open connects immediately, so a bad database fails here rather
		/// than at the first command.
		/// </summary>
		public override void Open()
		{
			SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
			builder.DataSource = DataSource;
			builder.FailIfMissing = true;
			mSqlite = new SqliteConnection(builder.ToString());
		}

		public override void Close()
		{
			if (mSqlite != null)
				mSqlite.Close();
			mSqlite = null;
		}

		public override string Database { get { return DataSource; } }
		/// <summary>
		/// In this stub, ServerVersion, ChangeDatabase and transactions throw
		/// NotSupportedException, unlike OleDbConnection, which supports transactions.
		/// </summary>
		public override string ServerVersion { get { throw new NotSupportedException(); } }
		public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }
		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { throw new NotSupportedException(); }
		protected override DbCommand CreateDbCommand() { return new OleDbCommand(null, this); }
	}

	public class OleDbCommand : DbCommand
	{
		private static readonly Regex mTopRegex = new Regex(@"^\s*SELECT\s+TOP\s+(\d+)\s+(.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		private static readonly Regex mPlaceholderRegex = new Regex(@"'[^']*'|@\w+|\?");

		private OleDbConnection mConnection;
		private OleDbParameterCollection mParameters = new OleDbParameterCollection();

		public OleDbCommand(string cmdText, OleDbConnection connection)
		{
			CommandText = cmdText;
			mConnection = connection;
		}

		public new OleDbParameterCollection Parameters
		{
			get { return mParameters; }
		}

		public override string CommandText { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;

		protected override DbConnection DbConnection
		{
			get { return mConnection; }
			set { mConnection = (OleDbConnection)value; }
		}

		protected override DbParameterCollection DbParameterCollection
		{
			get { return mParameters; }
		}

		/// <summary>
		/// The SQLite command for this text: TOP n as LIMIT n, @name as ?, and one value bound for each
		/// placeholder in the order the parameters were added.
		/// </summary>
		private SqliteCommand ToSqlite()
		{
			string sql = mTopRegex.Replace(CommandText, "SELECT $2 LIMIT $1");
			int placeholders = 0;
			sql = mPlaceholderRegex.Replace(sql, delegate(Match m)
			{
				if (m.Value.StartsWith("'"))
					return m.Value;
				placeholders++;
				return "?";
			});

			SqliteCommand cmd = new SqliteCommand(sql, mConnection.Sqlite);
			for (int i = 0; i < placeholders && i < mParameters.Count; i++)
				cmd.Parameters.Add(new SqliteParameter { Value = mParameters[i].Value ?? DBNull.Value });
			return cmd;
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			return ToSqlite().ExecuteReader(behavior);
		}

		public override int ExecuteNonQuery()
		{
			using (SqliteCommand cmd = ToSqlite())
				return cmd.ExecuteNonQuery();
		}

		public override object ExecuteScalar()
		{
			using (SqliteCommand cmd = ToSqlite())
				return cmd.ExecuteScalar();
		}

		/// <summary>
		/// In this stub, CommandTimeout starts at 0 and CommandType at a value outside the enum,
		/// and both are ignored. In .NET, OleDbCommand defaults to 30 seconds and CommandType.Text.
		/// </summary>
		public override int CommandTimeout { get; set; }
		public override CommandType CommandType { get; set; }
		public override bool DesignTimeVisible { get; set; }
		protected override DbTransaction DbTransaction { get; set; }
		/// <summary>
		/// In this stub, Cancel throws and Prepare does nothing, unlike OleDbCommand, which tries
		/// to cancel or prepare on the data source.
		/// </summary>
		public override void Cancel() { throw new NotSupportedException(); }
		public override void Prepare() {}
		protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }
	}

	public class OleDbParameter : DbParameter
	{
		public OleDbParameter() {}

		public OleDbParameter(string name, OleDbType dataType, int size)
		{
			ParameterName = name;
			OleDbType = dataType;
			Size = size;
		}

		public OleDbParameter(string parameterName, OleDbType dbType, int size, ParameterDirection direction, bool isNullable,
			byte precision, byte scale, string srcColumn, DataRowVersion srcVersion, object value) : this(parameterName, dbType, size)
		{
			Direction = direction;
			IsNullable = isNullable;
			SourceColumn = srcColumn;
			SourceVersion = srcVersion;
			Value = value;
		}

		/// <summary>
		/// In this stub, OleDbType and DbType are independent and ResetDbType does nothing. In
		/// .NET, OleDbParameter keeps the two in step.
		/// </summary>
		public OleDbType OleDbType { get; set; }

		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
		public override DbType DbType { get; set; }
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; }
		public override int Size { get; set; }
		public override string SourceColumn { get; set; }
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }
		public override void ResetDbType() {}
	}

	public class OleDbParameterCollection : DbParameterCollection
	{
		private List<OleDbParameter> mItems = new List<OleDbParameter>();

		public new OleDbParameter this[int index]
		{
			get { return mItems[index]; }
		}

		public OleDbParameter Add(OleDbParameter value)
		{
			mItems.Add(value);
			return value;
		}

		public OleDbParameter Add(string parameterName, OleDbType oleDbType)
		{
			return Add(parameterName, oleDbType, 0);
		}

		public OleDbParameter Add(string parameterName, OleDbType oleDbType, int size)
		{
			return Add(new OleDbParameter(parameterName, oleDbType, size));
		}

		public OleDbParameter AddWithValue(string parameterName, object value)
		{
			OleDbParameter parameter = new OleDbParameter();
			parameter.ParameterName = parameterName;
			parameter.Value = value;
			return Add(parameter);
		}

		public override int Add(object value)
		{
			Add((OleDbParameter)value);
			return mItems.Count - 1;
		}

		public override int Count { get { return mItems.Count; } }
		public override object SyncRoot { get { return ((ICollection)mItems).SyncRoot; } }
		public override bool IsFixedSize { get { return false; } }
		public override bool IsReadOnly { get { return false; } }
		public override bool IsSynchronized { get { return false; } }
		public override IEnumerator GetEnumerator() { return mItems.GetEnumerator(); }
		public override void AddRange(Array values) { foreach (object value in values) Add(value); }
		public override void Clear() { mItems.Clear(); }
		public override bool Contains(object value) { return mItems.Contains((OleDbParameter)value); }
		public override bool Contains(string value) { return IndexOf(value) != -1; }
		public override void CopyTo(Array array, int index) { ((ICollection)mItems).CopyTo(array, index); }
		public override int IndexOf(object value) { return mItems.IndexOf((OleDbParameter)value); }
		public override int IndexOf(string parameterName) { return mItems.FindIndex(p => p.ParameterName == parameterName); }
		public override void Insert(int index, object value) { mItems.Insert(index, (OleDbParameter)value); }
		public override void Remove(object value) { mItems.Remove((OleDbParameter)value); }
		public override void RemoveAt(int index) { mItems.RemoveAt(index); }
		public override void RemoveAt(string parameterName) { mItems.RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) { return mItems[index]; }
		protected override DbParameter GetParameter(string parameterName) { return mItems[IndexOf(parameterName)]; }
		protected override void SetParameter(int index, DbParameter value) { mItems[index] = (OleDbParameter)value; }
		protected override void SetParameter(string parameterName, DbParameter value) { mItems[IndexOf(parameterName)] = (OleDbParameter)value; }
	}

	public class OleDbDataAdapter : DbDataAdapter
	{
		public OleDbDataAdapter() {}

		public OleDbDataAdapter(OleDbCommand selectCommand)
		{
			SelectCommand = selectCommand;
		}
	}
}
