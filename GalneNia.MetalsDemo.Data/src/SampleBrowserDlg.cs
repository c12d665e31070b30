/*
 * Edits a SampleBrowserParam in place. The constructor fills the controls from the params. Browse
 * writes the controls back and lists the business tier's Samples table. OK writes them again and
 * stores the chosen SampleIDs before closing with OK. Because Browse already writes the query,
 * Cancel after a Browse leaves the params changed.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Welbeto.WelbetoExceptions;

namespace GalneNia.MetalsDemo.Data
{
	/// <summary>
	/// The Sample Browser: edits the query of a SampleBrowserParam, lists the matching samples and,
	/// on OK, puts the chosen SampleIDs into the params.
	/// </summary>
	public class SampleBrowserDlg : Form, IBSTierSetup
	{
		private BSTier mBSTier;
		private SampleBrowserParam mParam;

		protected DateTimePicker dtpStart;
		protected DateTimePicker dtpEnd;
		protected TextBox txtMethods;
		protected TextBox txtQualities;
		protected CheckedListBox clbStatus;
		protected CheckBox chkElements;
		protected CheckBox chkRepeats;
		protected Button btnBrowse;
		protected DataGridView grdSamples;
		protected Label lblMessage;
		protected Button btnOK;
		protected Button btnCancel;

		public SampleBrowserDlg(BSTier bstier, ISetupParams setupParams)
		{
			mBSTier = bstier;
			// The cast throws unless the params are a SampleBrowserParam.
			mParam = (SampleBrowserParam)setupParams;
			InitializeComponent();

			// A StartDate still at DateTime.MinValue is taken as unset, so start and end dates are
			// filled in first.
			if(mParam.StartDate == DateTime.MinValue)
				mParam.InitStartEndDates();
			dtpStart.Value = mParam.StartDate;
			dtpEnd.Value = mParam.EndDate;
			txtMethods.Text = String.Join(", ", mParam.MethodPropList());
			txtQualities.Text = String.Join(", ", mParam.QualityPropList());
			// Each saved status must match one of the nine item strings exactly; otherwise IndexOf
			// gives -1 and SetItemChecked throws.
			foreach(string status in mParam.SmplStatusPropList())
				clbStatus.SetItemChecked(clbStatus.Items.IndexOf(status), true);
			chkElements.Checked = mParam.GetElements;
			chkRepeats.Checked = mParam.GetRepeats;
		}

		/// <summary>
		/// Writes the controls into the params.
		/// </summary>
		private void WriteQuery()
		{
			mParam.StartDate = dtpStart.Value;
			mParam.EndDate = dtpEnd.Value;
			mParam.MethodPropClear();
			foreach(string method in SplitList(txtMethods.Text))
				mParam.MethodPropAdd(method);
			mParam.QualityPropClear();
			foreach(string quality in SplitList(txtQualities.Text))
				mParam.QualityPropAdd(quality);
			mParam.SmplStatusPropClear();
			foreach(string status in clbStatus.CheckedItems)
				mParam.SmplStatusPropAdd(status);
			mParam.GetElements = chkElements.Checked;
			mParam.GetRepeats = chkRepeats.Checked;
		}

		/// <summary>
		/// Splits on commas, trims each entry and drops blank ones, so "A, ,B," gives A and B.
		/// </summary>
		private static ArrayList SplitList(string text)
		{
			ArrayList list = new ArrayList();
			foreach(string item in text.Split(','))
			{
				if(item.Trim().Length > 0)
					list.Add(item.Trim());
			}
			return list;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			WriteQuery();
			try
			{
				// GetBrowserData runs the query just written into mParam. A BSTierException is
				// shown in the message label and the dialog stays open.
				DataTable samples = mBSTier.GetBrowserData().Tables["Samples"];
				grdSamples.DataSource = samples;
				grdSamples.ClearSelection();
				lblMessage.Text = samples.Rows.Count + " samples";
			}
			catch(BSTierException ex)
			{
				lblMessage.Text = ex.Message;
			}
		}

		/// <summary>
		/// Writes the query and takes the SampleIDs of the selected rows, or of all listed rows
		/// when none is selected.
		/// </summary>
		protected virtual void btnOK_Click(object sender, EventArgs e)
		{
			WriteQuery();
			mParam.SampleIDs.Clear();
			// With no row selected every listed row is taken. If Browse never ran, the grid has no
			// rows and SampleIDs stays empty.
			bool all = grdSamples.SelectedRows.Count == 0;
			foreach(DataGridViewRow row in grdSamples.Rows)
			{
				if(all || row.Selected)
					mParam.SampleIDs.Add(((DataRowView)row.DataBoundItem)["SampleID"]);
			}
			DialogResult = DialogResult.OK;
		}

		private Control Place(Control control, int x, int y, int width, int height)
		{
			control.SetBounds(x, y, width, height);
			Controls.Add(control);
			return control;
		}

		private void InitializeComponent()
		{
			Text = "Sample Browser";
			ClientSize = new Size(620, 470);
			StartPosition = FormStartPosition.CenterParent;

			Place(new Label(), 10, 13, 90, 20).Text = "Start date";
			dtpStart = (DateTimePicker)Place(new DateTimePicker(), 110, 10, 190, 20);
			Place(new Label(), 320, 13, 80, 20).Text = "End date";
			dtpEnd = (DateTimePicker)Place(new DateTimePicker(), 410, 10, 190, 20);
			dtpStart.Format = dtpEnd.Format = DateTimePickerFormat.Custom;
			dtpStart.CustomFormat = dtpEnd.CustomFormat = "yyyy-MM-dd HH:mm";

			Place(new Label(), 10, 43, 90, 20).Text = "Methods";
			txtMethods = (TextBox)Place(new TextBox(), 110, 40, 490, 20);
			Place(new Label(), 10, 73, 90, 20).Text = "Qualities";
			txtQualities = (TextBox)Place(new TextBox(), 110, 70, 490, 20);

			Place(new Label(), 10, 103, 90, 20).Text = "Statuses";
			clbStatus = (CheckedListBox)Place(new CheckedListBox(), 110, 100, 250, 110);
			clbStatus.CheckOnClick = true;
			for(int code = 1; code <= 9; code++)
				clbStatus.Items.Add(AddInUtils.SmplStatusToString(code));

			chkElements = (CheckBox)Place(new CheckBox(), 380, 100, 200, 22);
			chkElements.Text = "Get elements";
			chkRepeats = (CheckBox)Place(new CheckBox(), 380, 128, 200, 22);
			chkRepeats.Text = "Get repeats";
			btnBrowse = (Button)Place(new Button(), 380, 180, 90, 26);
			btnBrowse.Text = "Browse";
			btnBrowse.Click += new EventHandler(btnBrowse_Click);

			grdSamples = (DataGridView)Place(new DataGridView(), 10, 220, 600, 200);
			grdSamples.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			grdSamples.ReadOnly = true;
			grdSamples.AllowUserToAddRows = false;
			grdSamples.AllowUserToDeleteRows = false;
			grdSamples.SelectionMode = DataGridViewSelectionMode.FullRowSelect;

			lblMessage = (Label)Place(new Label(), 10, 438, 400, 20);
			lblMessage.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnOK = (Button)Place(new Button(), 430, 434, 85, 26);
			btnOK.Text = "OK";
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.Click += new EventHandler(btnOK_Click);
			btnCancel = (Button)Place(new Button(), 525, 434, 85, 26);
			btnCancel.Text = "Cancel";
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			CancelButton = btnCancel;
		}
	}
}
