using System.Data;

namespace Sherpa.ViewInterface
{
	/// <summary>
	/// Contains functions that are device specific.
	/// Each device implements one class that implements this interface.
	/// </summary>
	public interface IViewInterface
	{
		/// <summary>
		/// Create a dataset containing all tables that are required to support
		/// the view.
		/// </summary>
		DataSet GetSessionDataSet();
	}
}
