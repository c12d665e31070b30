using System.Drawing;
using System.Windows.Forms;

namespace Sherpa.ViewInterface
{
	/// <summary>
	/// This is a base class for table exports in Sherpa. It implements virtual functions which
	/// are intended to be overridden.
	/// </summary>
	public class TableExportBaseUC : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Canvas used to wrap the options UI
		/// </summary>
		protected System.Windows.Forms.Panel pnlCanvas;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The designer builds pnlCanvas here, so derived option screens can add their controls to
		/// it once the base constructor has run.
		/// </summary>
		public TableExportBaseUC()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				// components stays null unless the designer adds a component that needs it, so the
				// null check is required.
				if(components != null)
				{
					components.Dispose();
				}
			}
			// The base call must always run so the panel and other child controls get disposed
			// too.
			base.Dispose( disposing );
		}

		/// <summary>
		/// This function is called whenever the user check the 'Use Export" check box. 
		/// Override this function to enable/disable special buttons related to the export.
		/// </summary>
		public virtual void ExportToolbarStateChanged(bool state) {}

		/// <summary>
		/// This function is called whenever the user presses the advanced button
		/// Overrides this function of you need special processing after 'Advanced'
		/// </summary>
		public virtual void OnAdvancedClick() {}

		/// <summary>
		/// This function is called whenever the user presses the 'OK' button
		/// This function should return 'true' if the changes are accepted, otherwise 'false'
		/// </summary>
		public virtual bool OnAcceptChanges()
		{
			// The default accepts, so a screen with nothing to validate never blocks the OK
			// button; override to return false and keep the dialog open.
			return true;
		}

		/// <summary>
		/// This function is called whenever the user presses the 'Cancel' button
		/// </summary>
		public virtual void OnCancelChanges(){}

		/// <summary>
		/// This function is called whenever the user presses the 'OK or Cancel' button
		/// This function should return 'true' if changes are done, otherwise 'false'
		/// </summary>
		public virtual bool HasChanges(){return false;}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.pnlCanvas = new System.Windows.Forms.Panel();
			this.SuspendLayout();
			// 
			// pnlCanvas
			// 
			this.pnlCanvas.BackColor = System.Drawing.Color.Gainsboro;
			this.pnlCanvas.Location = new System.Drawing.Point(0, 0);
			this.pnlCanvas.Name = "pnlCanvas";
			this.pnlCanvas.Size = new System.Drawing.Size(584, 328);
			this.pnlCanvas.TabIndex = 0;
			// 
			// TableExportBaseUC
			// 
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.pnlCanvas);
			this.Name = "TableExportBaseUC";
			this.Size = new System.Drawing.Size(586, 328);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
