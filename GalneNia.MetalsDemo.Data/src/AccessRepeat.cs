/*
 * Loads and inserts rows of the Repeats table over OleDb for the samples of a session.
 * GetSessionData reads the repeat rows whose SampleId is in the ManualWhereList text that
 * AccessSample.GetSessionData builds, and does nothing while that list is null. SaveSessionData
 * sends only newly added rows to the database through a positional INSERT; edited or deleted
 * repeat rows have no command here.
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
	public class AccessRepeat : MSAccessOLE, IGetData
	{

		#region Constructor

		/// <summary>
		/// oleDb connection
		/// </summary>
		public AccessRepeat(OleDbConnection connection) : base(connection)
		{
			// The DataTable of this name in the DataSet is the one SaveSessionData writes from.
			TableName = "Repeats";
			PrimaryKey = "RepeatID";
		}

		#endregion

		#region IDataBased Interface Implementation

		public void GetSessionData(DataSet dataSet, ISetupParams brParam)
		{
			SampleBrowserParam param = (SampleBrowserParam)brParam;
			
			if(param.ManualWhereList != null)
			{
				// RepeatID is selected so loaded rows carry the column set as PrimaryKey; there is
				// no ORDER BY, so rows come in whatever order the database returns.
				StringBuilder progSQL = new StringBuilder("SELECT `RepeatNum`, `Element`, `Results`, `Units`, `SampleID`, `ElemID`, RepeatID");
				
				progSQL.Append(" FROM Repeats"); 	
				progSQL.Append(" WHERE SampleId IN " + param.ManualWhereList); 		

				OleDbCommand dsCommand = new OleDbCommand(progSQL.ToString(), Connection);

				try
				{
					LoadDataSet(dataSet, dsCommand);
				}
				catch(DataTierException e)
				{
					throw new DataTierException("Failed Loading Repeats Data", e);
				}
			}
		}

		public void SaveSessionData(DataSet dataSet, ISetupParams brParam)
		{
			StringBuilder progSQL;
			OleDbDataAdapter dAdapter = new OleDbDataAdapter();
			OleDbCommand dsCommand;
			SampleBrowserParam param = (SampleBrowserParam)brParam;

			try
			{
				if(dataSet != null)
				{
					if(param.ManualWhereList != null)
					{
						// Only the Added state is checked; a DataSet holding only edits or
						// deletions writes nothing.
						if(dataSet.HasChanges(DataRowState.Added))
						{
							// RepeatID is not part of the insert, so any value the new DataRow
							// holds for it is not sent.
							progSQL = new StringBuilder("INSERT INTO `Repeats` (`RepeatNum`, `Element`, `Results`, `Units`, `SampleID`, `ElemID`) VALUES (?, ?, ?, ?, ?, ?)");

							dsCommand = new OleDbCommand(progSQL.ToString(), Connection);
							// No values, including any key the database assigns, are copied back
							// into the DataRow after the insert.
							dsCommand.UpdatedRowSource = System.Data.UpdateRowSource.None;
							// Parameters bind by position and follow the column order of the
							// INSERT; each takes the row's current value from its named source
							// column.
							dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@RepeatNumCurrent", System.Data.OleDb.OleDbType.SmallInt, 2, System.Data.ParameterDirection.Input, true, ((System.Byte)(5)), ((System.Byte)(0)), "RepeatNum", System.Data.DataRowVersion.Current, null));
							dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ElementCurrent", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, true, ((System.Byte)(0)), ((System.Byte)(0)), "Element", System.Data.DataRowVersion.Current, null));
							dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ResultsCurrent", System.Data.OleDb.OleDbType.Double, 8, System.Data.ParameterDirection.Input, true, ((System.Byte)(15)), ((System.Byte)(0)), "Results", System.Data.DataRowVersion.Current, null));
							dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@UnitsCurrent", System.Data.OleDb.OleDbType.VarWChar, 50, System.Data.ParameterDirection.Input, true, ((System.Byte)(0)), ((System.Byte)(0)), "Units", System.Data.DataRowVersion.Current, null));
							dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@SampleIDCurrent", System.Data.OleDb.OleDbType.Integer, 4, System.Data.ParameterDirection.Input, true, ((System.Byte)(10)), ((System.Byte)(0)), "SampleID", System.Data.DataRowVersion.Current, null));
							dsCommand.Parameters.Add(new System.Data.OleDb.OleDbParameter("@ElemIDCurrent", System.Data.OleDb.OleDbType.Integer, 4, System.Data.ParameterDirection.Input, true, ((System.Byte)(10)), ((System.Byte)(0)), "ElemID", System.Data.DataRowVersion.Current, null));

							dAdapter.InsertCommand = dsCommand;

							if(dataSet.Tables.Contains(TableName))
								UpdateTableRows(dAdapter, dataSet.Tables[TableName]);
						}
					}
				}
			}
			catch(DataTierConcurrencyException e)
			{
				throw new DataTierException("Concurrency error saving Repeats",e);
			}
			catch(DataTierException e)
			{
				throw new DataTierException("Failed Saving Repeats",e);
			}

		}

		public void GetBrowserData(System.Data.DataSet dataSet, ISetupParams brParam)
		{
		}

		#endregion
	}
}
