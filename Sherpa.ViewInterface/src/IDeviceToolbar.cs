namespace Sherpa.ViewInterface
{
	/// <summary>
	/// This interface is implemented if the device supports it's own toolbar.
	/// </summary>
	public interface IDeviceToolbar
	{
		/// <summary>
		/// Return array of toolbar buttons to add to the toolbar.
		/// </summary>
		System.Windows.Forms.ToolBarButton[] GetToolbarButtons();

		/// <summary>
		/// Event handler for all toolbar clicks.
		/// </summary>
		void OnToolbarClickEvent(object Sender, System.Windows.Forms.ToolBarButtonClickEventArgs args);
	}
}
