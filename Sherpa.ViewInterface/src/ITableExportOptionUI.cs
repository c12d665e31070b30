using Sherpa.Client.BaseClasses;

namespace Sherpa.ViewInterface
{
	/// <summary>
	/// Hooks called by the export dialog; accept, cancel and change checks mirror the virtual
	/// methods of TableExportBaseUC so an implementation can forward to TableExportUCRef.
	/// </summary>
	public interface ITableExportOptionUI
	{
		/// <summary>
		/// Return 'true' if the UI wants to use the standard UC
		/// </summary>
		bool UseLabSpeedExportFileUC();

		/// <summary>
		/// Return 'true' if the UI implements a advanced button, 'false otherwise
		/// </summary>
		bool SupportsAdvancedButton();

		/// <summary>
		/// This function will be called when the Advanced button is clicked.
		/// </summary>
		void OnAdvancedButtonClick();

		/// <summary>
		/// Get the extension for the exported file (i.e. 'txt' or dbf)
		/// </summary>
		string GetExportFileExtension{get;}

		/// <summary>
		/// The user interface created by the View. This should be a class derived
		/// from TableExportBaseUC.
		/// </summary>
		TableExportBaseUC TableExportUCRef {get; set;}

		/// <summary>
		/// The 'OK' button has been clicked. This function should return 'true' if the settings 
		/// are OK else 'false'
		/// </summary>
		bool OnAcceptChanges();

		/// <summary>
		/// The 'Cancel' button has been clicked
		/// </summary>
		void OnCancelChanges();

		/// <summary>
		/// Check if the TableExport UI has done any changes. Return 'true' if changes
		/// </summary>
		bool HasChanges();

	}
}
