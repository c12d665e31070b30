/*
 * Reads sample records from the Samples table over OLE DB for a paged monitor. GetLastRow finds
 * the highest SampleID, GetRowCount finds the first matching ID after a given one, and
 * GetDataRowRange loads the full columns for an ID window. The two filtered queries append the
 * same Method, Status and Specification IN clauses, taken from a SampleBrowserParam and built by
 * AddInUtils. The range query text is cached in a field and reused until ClearSQLStatments resets
 * it.
 */
using System;
using System.Text;
using System.Data;
using System.Data.OleDb;

using Welbeto.TPDataTier;
using Sherpa.BSTier;
using Sherpa.BSTierInterface;
using Sherpa.DataTier;

namespace GalneNia.MetalsDemo.Data
{
	// Monitor Samples Table
	public class AccessMonitorSample : MSAccessOLE, IGetDataMonitor
	{
                /// <summary>
                /// Query text for GetDataRowRange, built from the filters of the first call after a
                /// reset; later calls reuse it whatever brParam they pass.
                /// </summary>
                private string mGetDataRowRangeQuery;

		#region IGetDataMonitor Members
		
		public AccessMonitorSample(OleDbConnection connection) : base(connection)
		{
			// TableName is also assigned to each loaded DataTable, and AddInUtils finds a table in
			// a DataSet by this same "Samples" name.
			TableName = "Samples";
			PrimaryKey = "SampleID";
		}

                public void ClearSQLStatments()
                {
                        // Setting null makes the next GetDataRowRange rebuild its query from the
                        // brParam it is given, so filter changes only reach the range query after
                        // this call.
                        mGetDataRowRangeQuery = null;
                }

		public int GetLastRow(DataTable tbl, ISetupParams brParam)
		{
            int count = -1;

            // Ordering descending and taking TOP 1 yields the highest SampleID, e.g. IDs 3, 5, 8
            // give 8; brParam is not used.
            OleDbCommand cmd = new OleDbCommand(@"SELECT TOP 1 SampleID FROM Samples S ORDER BY SampleID DESC", Connection);

            try
            {
                tbl.TableName = TableName;
                count = LoadDataTable(tbl, cmd);
            }
            catch (DataTierException dte)
            {
                throw new DataTierException("Failed Loading Sample Data", dte);
            }

            // An empty Samples table loads no row, so this throws with the reported count instead
            // of returning a value.
            if (count == 1 && tbl.Rows.Count == 1 && tbl.Columns.Contains("SampleID"))
				return (int)tbl.Rows[0][0];
			else
                throw new DataTierException("Get Last Sample Row resulted in counts read - " + count);

		}

		/// <summary>
		/// Returns the lowest SampleID above fromID that passes the current filters, or -1 if none
		/// does; e.g. matching IDs 3, 5, 8 with fromID 4 give 5. The query is rebuilt on every
		/// call, so filter changes take effect at once.
		/// </summary>
		public int GetRowCount(DataTable tbl, ISetupParams brParam, int fromID)
		{
            int count = -1;
            OleDbCommand cmd;
			StringBuilder sb;
            // The cast throws InvalidCastException if brParam is some other ISetupParams type.
            SampleBrowserParam setupParams = (SampleBrowserParam)brParam;

//          Build the SQL string
			sb = new StringBuilder(@"SELECT SampleID FROM Samples S");

            sb.Append(" WHERE SampleID > @FromID ");

            if (setupParams.MethodPropCount() > 0)
			{
                // Methods are quoted as text literals, while status IDs below go in as bare
                // numbers; a null list from the builder means no clause is added.
                string whereList = AddInUtils.BuildWhereListStr(setupParams.MethodList);
				if (whereList != null)
				{
					sb.Append(" AND S.Method IN " + whereList);
				}
            }

            if (setupParams.SmplStatusPropCount() > 0)
			{
                string whereList = AddInUtils.BuildWhereList(setupParams.SampleStatusIdList);
				if (whereList != null)
				{
					sb.Append(" AND S.Status IN " + whereList);
				}
            }

            if (setupParams.QualityPropCount() > 0)
			{
                string whereList = AddInUtils.BuildWhereListStr(setupParams.QualityList);
				if (whereList != null)
				{
					sb.Append(" AND S.Specification IN " + whereList);
				}
            }

			sb.Append(" ORDER BY SampleID");

            // This needs to always recreate the select query
//          SQL.StringBuilder doesn't have a clear, so just create a new one
			cmd = new OleDbCommand(sb.ToString(), Connection);
			// OLE DB binds parameters by position, not by name, so this value fills the single
			// @FromID placeholder.
			cmd.Parameters.AddWithValue("@FromID", SqlDbType.Int).Value = fromID;

            try
            {
                tbl.TableName = TableName;
                count = LoadDataTable(tbl, cmd);
            }
            catch (DataTierException dte)
            {
                throw new DataTierException("Failed Loading Sample Data", dte);
            }

            if (count > 0 && tbl.Rows.Count > 0 && tbl.Columns.Contains("SampleID"))
				return (int)tbl.Rows[0][0];
			else
				return -1;
		}

        /// <summary>
        /// Loads rows with fromID &lt; SampleID &lt;= toID that pass the filters and returns the
        /// count from LoadDataTable; e.g. 10 and 20 load IDs 11 through 20.
        /// </summary>
        public int GetDataRowRange(DataTable tbl, ISetupParams brParam, int fromID, int toID)
        {
            int count = -1;
            StringBuilder sb;
            OleDbCommand cmd;

            if (mGetDataRowRangeQuery == null)
            {
                // The select list includes both the numeric Status and SampleType columns and the
                // SampleStatus and ResultType columns, giving the AddInUtils translation methods
                // their source and target columns.
                SampleBrowserParam setupParams = (SampleBrowserParam)brParam;

                //          Build the SQL string
                sb = new StringBuilder(@"SELECT SampleName, `AcquireDate`, `Method`, `ResultType`, `SampleStatus`, Specification, `CreateDate`, `ModDate`, `SampleType`, `Status`, `SampleID` ");
                sb.Append(" FROM Samples S");
                sb.Append(" WHERE SampleID > @FromID AND SampleID <= @ToID ");

                if (setupParams.MethodPropCount() > 0)
                {
                    string whereList = AddInUtils.BuildWhereListStr(setupParams.MethodList);
                    if (whereList != null)
                    {
                        sb.Append(" AND S.Method IN " + whereList);
                    }
                }

                if (setupParams.SmplStatusPropCount() > 0)
                {
                    string whereList = AddInUtils.BuildWhereList(setupParams.SampleStatusIdList);
                    if (whereList != null)
                    {
                        sb.Append(" AND S.Status IN " + whereList);
                    }
                }

                if (setupParams.QualityPropCount() > 0)
                {
                    string whereList = AddInUtils.BuildWhereListStr(setupParams.QualityList);
                    if (whereList != null)
                    {
                        sb.Append(" AND S.Specification IN " + whereList);
                    }
                }

                sb.Append(" ORDER BY SampleID");

                mGetDataRowRangeQuery = sb.ToString();
            }

            cmd = new OleDbCommand(mGetDataRowRangeQuery, Connection);
            // Order matters: OLE DB matches parameters by position, so @FromID must be added
            // before @ToID to follow their order in the WHERE clause.
            cmd.Parameters.AddWithValue("@FromID", SqlDbType.Int).Value = fromID;
            cmd.Parameters.AddWithValue("@ToID", SqlDbType.Int).Value = toID;

            try
            {
                tbl.TableName = TableName;
                count = LoadDataTable(tbl, cmd);
            }
            catch (DataTierException dte)
            {
                throw new DataTierException("Failed Loading Sample Data", dte);
            }

            return count;

        }
		#endregion
	}
}
