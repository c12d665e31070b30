/*
 * Contract for monitor-style sample access: last row, row counts and row ranges from a starting
 * ID, SQL reset, and error-message restriction.
 */
using System.Data;
using System.Data.OleDb;

using Sherpa.BSTierInterface;

namespace GalneNia.MetalsDemo.Data
{
	public interface IGetDataMonitor
	{
		int GetLastRow(DataTable tbl, ISetupParams brParam);
		int GetRowCount(DataTable tbl, ISetupParams brParam, int fromID);
		int GetDataRowRange(DataTable tbl, ISetupParams brParam, int fromID, int toID);
		void ClearSQLStatments();
		bool RestrictConnectionErrorMsg{get;set;}
	}
}
