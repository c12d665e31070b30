/*
 * Adds a grid of column filters below the sample grid of the Sample Browser dialog. Setting
 * FilterList copies its entries into the grid. OK then refills that same list object from the
 * grid's rows before the base OK writes the query and the chosen samples. FilterList must be set
 * before OK is clicked, because btnOK_Click clears it without a null check.
 */
using System;
using System.Windows.Forms;

using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;

using GalneNia.Data;

namespace GalneNia.MetalsDemo.Data
{
	/// <summary>
	/// The monitor's query dialog: the Sample Browser with a grid of column filters, written into
	/// FilterList on OK.
	/// </summary>
	public class MonitorBrowserDlg : SampleBrowserDlg
	{
		private ColFilterList mFilterList;
		private DataGridView grdFilters;

		public MonitorBrowserDlg(BSTier bstier, ISetupParams setupParams, IMonitor monitor) : base(bstier, setupParams)
		{
			Text = "Monitor Browser";
			// Grows the form by 140 pixels to make room for the label and the filter grid placed
			// under grdSamples.
			ClientSize = new System.Drawing.Size(ClientSize.Width, ClientSize.Height + 140);

			Label lblFilters = new Label();
			lblFilters.SetBounds(10, grdSamples.Bottom + 8, 300, 20);
			lblFilters.Text = "Column filters (column, condition such as > 2)";
			Controls.Add(lblFilters);

			grdFilters = new DataGridView();
			grdFilters.SetBounds(10, lblFilters.Bottom + 2, 600, 105);
			grdFilters.Columns.Add("Column", "Column");
			grdFilters.Columns.Add("Condition", "Condition");
			grdFilters.Columns[1].AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			Controls.Add(grdFilters);
		}

		public ColFilterList FilterList
		{
			get{return mFilterList;}
			set
			{
				mFilterList = value;
				grdFilters.Rows.Clear();
				for(int i = 0; i < mFilterList.Count; i++)
					grdFilters.Rows.Add(mFilterList.ColName(i), mFilterList.Condition(i));
			}
		}

		/// <summary>
		/// True when the dialog closed with OK.
		/// </summary>
		public bool GetChangeStatus()
		{
			return DialogResult == DialogResult.OK;
		}

		protected override void btnOK_Click(object sender, EventArgs e)
		{
			mFilterList.Clear();
			foreach(DataGridViewRow row in grdFilters.Rows)
			{
				// The empty new-row and rows with no column name are skipped. A missing condition
				// becomes an empty string through Convert.ToString.
				if(!row.IsNewRow && row.Cells[0].Value != null)
					mFilterList.Add(row.Cells[0].Value.ToString(), Convert.ToString(row.Cells[1].Value));
			}
			base.btnOK_Click(sender, e);
		}
	}
}
