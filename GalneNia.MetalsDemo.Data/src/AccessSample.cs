/*
 * Loads rows of the Samples table over OleDb in two ways. GetBrowserData picks samples by acquire
 * date plus optional method, status and specification filters. GetSessionData loads the samples
 * whose IDs are in the parameter object and, on the way, stores the IN-list text in
 * ManualWhereList, which the element and repeat loaders then reuse.
 */
using System;
using System.Data;
using System.Text;
using System.Data.OleDb;
using System.Collections;
using System.Windows.Forms;

using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

using Welbeto.TPDataTier;

namespace GalneNia.MetalsDemo.Data
{
	public class AccessSample : MSAccessOLE, IGetData
	{
		#region (Constructor)

		public AccessSample(OleDbConnection connection) : base(connection)
		{
			TableName = "Samples";
			PrimaryKey = "SampleID";
		}

		#endregion


		public void GetSessionData(DataSet dataSet, ISetupParams brParam)
		{
			// A null or other parameter type, or an empty ID list, loads nothing and leaves
			// ManualWhereList as it was.
			SampleBrowserParam param = brParam as SampleBrowserParam;
			
			if(param != null && param.SampleIDs.Count > 0)
			{
				param.ManualWhereList = null;
				// Rebuilt on every call so the element and repeat queries follow the current
				// selection.
				param.ManualWhereList = AddInUtils.BuildWhereList(param.SampleIDs);
				StringBuilder progSQL = new StringBuilder("SELECT SampleName, `AcquireDate`, `Method`, `ResultType`, `SampleStatus`, `Specification`, `CreateDate`, `ModDate`, `SampleType`, `Status`, `SampleID` ");
				
				progSQL.Append(" FROM Samples S"); 	
				progSQL.Append(" WHERE S.SampleID IN " + param.ManualWhereList); 		
				progSQL.Append(" ORDER BY S.SampleID"); 	
	
				OleDbCommand dsCommand = new OleDbCommand(progSQL.ToString(), Connection);

				try
				{
					LoadDataSet(dataSet, dsCommand);
				}
				catch(DataTierException e)
				{
					throw new DataTierException("Failed Loading Sample Data", e);
				}
			}
		}

		#region IDataBased Interface Implementation

		public void GetBrowserData(System.Data.DataSet dataSet, ISetupParams brParam)
		{
			SampleBrowserParam param = (SampleBrowserParam)brParam;
	
			StringBuilder progSQL = new StringBuilder("SELECT SampleName, `AcquireDate`, `Method`, `ResultType`, `SampleStatus`, `Specification`, `CreateDate`, `ModDate`, `SampleType`, `Status`, `SampleID` ");
				
			progSQL.Append(" FROM Samples S"); 	

			// OleDb binds parameters by position, not by name, so the two dates must be added
			// first, followed by the filter values in the order their ? marks appear.
			progSQL.Append(" WHERE S.AcquireDate >= @StartDate and S.AcquireDate <= @EndDate");

			OleDbCommand dsCommand;
			ArrayList filterValues = new ArrayList();

			if(param.MethodPropCount() > 0)
			{
				string methodWhere = BuildParamList(param.MethodList, filterValues);

                if(methodWhere != null)
					progSQL.Append(" AND S.Method IN " + methodWhere);
			}

            // Status IDs are written straight into the SQL by BuildWhereList, so they add no
            // parameters and do not disturb the positional order.
            if(param.SmplStatusPropCount() > 0)
            {
                string statusWhere = AddInUtils.BuildWhereList(param.SampleStatusIdList);

                if(statusWhere != null)
                    progSQL.Append(" AND S.Status IN " + statusWhere);
            }

            if(param.QualityPropCount() > 0)
            {
                string qualityWhere = BuildParamList(param.QualityList, filterValues);

                if(qualityWhere != null)
                    progSQL.Append(" AND S.Specification IN " + qualityWhere);
            }

			progSQL.Append(" ORDER BY SampleID"); 	
			
			dsCommand = new OleDbCommand(progSQL.ToString(), Connection);
			dsCommand.Parameters.Add("@StartDate", OleDbType.Date, 8).Value = param.StartDate;
			dsCommand.Parameters.Add("@EndDate", OleDbType.Date, 8).Value = param.EndDate;
			// Example: methods A and B with quality X give Method IN (?, ?) and Specification IN
			// (?), with A, B and X bound as @Filter0 to @Filter2 after the two dates.
			for(int i = 0; i < filterValues.Count; i++)
				dsCommand.Parameters.Add("@Filter" + i, OleDbType.VarWChar).Value = filterValues[i];
				
			try
			{
				LoadDataSet(dataSet, dsCommand);
			}
			catch(DataTierException e)
			{
				throw new DataTierException("Failed Loading Sample Data", e);
			}
		}

		/// <summary>
		/// Builds one ? per value, so three values give (?, ?, ?), and appends each value as a
		/// string, or DBNull for null, to filterValues in the same order. Returns null for a null
		/// or empty list, so the caller adds no clause.
		/// </summary>
		private static string BuildParamList(ArrayList values, ArrayList filterValues)
		{
			if(values == null || values.Count == 0)
				return null;

			StringBuilder list = new StringBuilder("(");
			for(int i = 0; i < values.Count; i++)
			{
				if(i > 0)
					list.Append(", ");
				list.Append("?");
				filterValues.Add(values[i] == null ? (object)DBNull.Value : values[i].ToString());
			}
			list.Append(")");
			return list.ToString();
		}

		public void DeleteBrowser(DataSet dataSet, ISetupParams brParam)
		{
		}

		public void DeleteData(DataSet dataSet, ISetupParams brParam)
		{
		}

		#endregion
	}
}
