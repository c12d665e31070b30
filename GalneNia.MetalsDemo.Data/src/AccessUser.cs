/*
 * Loads the user list, UserID and UserName in UserID order, from the Access table Users into the
 * caller's DataSet. GetBrowserData leaves the DataSet unchanged.
 */
using System;
using System.Data;
using System.Data.OleDb;

using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

using Welbeto.TPDataTier;

namespace GalneNia.MetalsDemo.Data
{
	public class AccessUser : MSAccessOLE, IGetData
	{

		#region Constructor

		/// <summary>
		/// oleDb connection
		/// </summary>
		public AccessUser(OleDbConnection connection) : base(connection)
		{
			TableName = "Users";
			PrimaryKey = "UserID";
		}

		#endregion

		#region IDataBased Interface Implementation

		public void GetSessionData(DataSet dataSet, ISetupParams brParam)
		{
			OleDbCommand dsCommand = new OleDbCommand("SELECT `UserID`, `UserName` FROM Users ORDER BY UserID", Connection);

			try
			{
				LoadDataSet(dataSet, dsCommand);
			}
			catch(DataTierException e)
			{
				// A load failure is rethrown with this message, and the original exception is kept
				// as the inner one.
				throw new DataTierException("Failed Loading Users Data", e);
			}
		}

		public void GetBrowserData(System.Data.DataSet dataSet, ISetupParams brParam)
		{
		}

		#endregion
	}
}
