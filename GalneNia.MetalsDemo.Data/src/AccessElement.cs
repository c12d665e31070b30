/*
 * Reads and writes rows of the Elements table over an OleDb connection for the samples of a
 * session. GetSessionData loads every element row whose SampleID is in the IN-list text held in
 * the SampleBrowserParam's ManualWhereList, which AccessSample.GetSessionData builds from the
 * chosen sample IDs, so the sample load has to run first. UpdateSessionData writes back only
 * edited StdDeviation and RSD values, and uses each row's original values to detect changes made
 * elsewhere since the load.
 */
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Windows.Forms;

using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

using Welbeto.TPDataTier;

namespace GalneNia.MetalsDemo.Data
{
	public class AccessElement : MSAccessOLE, IGetData
	{

		#region (Constructor)

		public AccessElement(OleDbConnection connection) : base(connection)
		{
			// UpdateSessionData looks up the DataTable under this same name, so the loaded table
			// must carry it.
			TableName = "Elements";
			PrimaryKey = "ElemID";
		}

		#endregion

		#region IDataBased Interface Implementation

		public void GetBrowserData(System.Data.DataSet dataSet, ISetupParams brParam)
		{
		}

		public void GetSessionData(System.Data.DataSet dataSet, ISetupParams brParam)
		{
			SampleBrowserParam param = (SampleBrowserParam)brParam;
			StringBuilder progSQL = new StringBuilder("SELECT `Element`, `Results`, `Units`, `CalibFlag`, `OrderID`, `OrderNo`, `StdDeviation`, `RSD`, `RptResults`, `SampleID`, `ElemID` ");
			
			progSQL.Append(" FROM Elements E"); 	
			// ManualWhereList is pasted in as text and must already be a parenthesised list, so
			// the SQL is only complete once AccessSample has filled it.
			progSQL.Append(" WHERE E.SampleID IN " + param.ManualWhereList); 
			progSQL.Append(" ORDER BY ElemID, E.OrderNo");

			OleDbCommand dsCommand = new OleDbCommand(progSQL.ToString(), Connection);
			dsCommand.Parameters.Add("@StartDate", OleDbType.Date, 8).Value = param.StartDate;
			dsCommand.Parameters.Add("@EndDate", OleDbType.Date, 8).Value = param.EndDate;
			try
			{
				LoadDataSet(dataSet, dsCommand);
			}
			catch(DataTierException e)
			{
				throw new DataTierException("Failed Loading Elements Data", e);
			}
		}

		public void UpdateSessionData(System.Data.DataSet dataSet, ISetupParams brParam)
		{
			StringBuilder progSQL;
			OleDbDataAdapter dAdapter = new OleDbDataAdapter();
			OleDbCommand dsCommand;
			SampleBrowserParam param = (SampleBrowserParam)brParam;

			try
			{
				// Nothing is written when there is no DataSet or no sample list; only the Modified
				// row state is checked, and only an UpdateCommand is set up, so inserts and
				// deletes are not handled here.
				if(dataSet != null && param.ManualWhereList != null)
				{
					if(dataSet.HasChanges(DataRowState.Modified))
					{
						// Each column check passes when the stored value still equals the
						// original, or when both are NULL, since NULL = NULL is not true in SQL;
						// for example an original RSD of NULL still matches a stored NULL through
						// the second branch. A row changed by someone else since the load matches
						// nothing.
						progSQL = new StringBuilder("UPDATE `Elements` SET `StdDeviation` = ?, `RSD` = ? WHERE (`ElemID` = ?) AND (`StdDeviation` = ? OR ((`StdDeviation` IS NULL) AND (? IS NULL))) AND (`RSD` = ? OR ((`RSD` IS NULL) AND (? IS NULL)))");

						dsCommand = new OleDbCommand(progSQL.ToString(), Connection);
						// No values are read back into the DataRow after the update runs.
						dsCommand.UpdatedRowSource = System.Data.UpdateRowSource.None;
						// OleDb binds these by position, so this order must match the ? marks: the
						// two new values, the original ElemID, then each column's original value
						// twice, once for the equality and once for the NULL test.
						dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@StdDeviationCurrent", System.Data.OleDb.OleDbType.Double, 8, System.Data.ParameterDirection.Input, true, ((System.Byte)(15)), ((System.Byte)(0)), "StdDeviation", System.Data.DataRowVersion.Current, null));
						dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@RSDCurrent", System.Data.OleDb.OleDbType.Double, 8, System.Data.ParameterDirection.Input, true, ((System.Byte)(15)), ((System.Byte)(0)), "RSD", System.Data.DataRowVersion.Current, null));
						dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ElemIDOriginal", System.Data.OleDb.OleDbType.Integer, 4, System.Data.ParameterDirection.Input, false, ((System.Byte)(10)), ((System.Byte)(0)), "ElemID", System.Data.DataRowVersion.Original, null));
						dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@StdDeviationOriginal", System.Data.OleDb.OleDbType.Double, 8, System.Data.ParameterDirection.Input, true, ((System.Byte)(15)), ((System.Byte)(0)), "StdDeviation", System.Data.DataRowVersion.Original, null));
						dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@StdDeviationNullCheck", System.Data.OleDb.OleDbType.Double, 8, System.Data.ParameterDirection.Input, true, ((System.Byte)(15)), ((System.Byte)(0)), "StdDeviation", System.Data.DataRowVersion.Original, null));
						dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@RSDOriginal", System.Data.OleDb.OleDbType.Double, 8, System.Data.ParameterDirection.Input, true, ((System.Byte)(15)), ((System.Byte)(0)), "RSD", System.Data.DataRowVersion.Original, null));
						dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@RSDNullCheck", System.Data.OleDb.OleDbType.Double, 8, System.Data.ParameterDirection.Input, true, ((System.Byte)(15)), ((System.Byte)(0)), "RSD", System.Data.DataRowVersion.Original, null));
						
						dAdapter.UpdateCommand = dsCommand;
												
						if(dataSet.Tables.Contains(TableName))
						{
							UpdateTableRows(dAdapter, dataSet.Tables[TableName]);            
						}
					}		
				}
			}
			catch(DataTierConcurrencyException e)
			{
				throw new DataTierException("Concurrency error Updating Elements",e);
			}
			catch(DataTierException e)
			{
				throw new DataTierException("Failed Updating Elements",e);
			}
		}

		#endregion

	}
}
