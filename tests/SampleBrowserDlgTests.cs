/*
 * Opens the add-in's query dialogs through the calls the host makes and works their controls once
 * they are on screen. ShowDialog blocks, so the steps are queued on Application.Idle before the
 * dialog is shown. The tests check that OK writes the chosen sample or the changed query into the
 * parameters, and that Cancel puts the saved monitor query back.
 */
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GalneNia.MetalsDemo.Data;
using Xunit;

namespace MetalsDemo.Tests
{
	/// <summary>
	/// The Sample Browser as the host shows it (BSTier.Setup), driven under Xvfb once it is on screen.
	/// </summary>
	public class SampleBrowserDlgTests
	{
		/// <summary>
		/// Finds a control through the form's private field of that name, so the names must match
		/// the dialog's fields.
		/// </summary>
		internal static T Control<T>(Form form, string name)
		{
			return (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
		}

		/// <summary>
		/// Shows the dialog as the host does and, once it is on screen, runs the given steps on it.
		/// </summary>
		internal static bool Setup(Func<bool> show, Action<Form> steps)
		{
			// The handler removes itself first, so the steps run once on the first idle pass, when
			// the dialog is already open.
			EventHandler onIdle = null;
			onIdle = delegate
			{
				Application.Idle -= onIdle;
				steps(Application.OpenForms.OfType<SampleBrowserDlg>().Single());
			};
			Application.Idle += onIdle;
			return show();
		}

		[Fact]
		public void BrowseListsTheMatchingSamplesAndOkTakesTheChosenOne()
		{
			BSTSample sample = TestDatabase.Open<BSTSample>(TestDatabase.Seeded());
			string message = null;
			bool ok = Setup(sample.Setup, delegate(Form dialog)
			{
				Control<DateTimePicker>(dialog, "dtpStart").Value = new DateTime(2026, 11, 30);
				Control<DateTimePicker>(dialog, "dtpEnd").Value = new DateTime(2026, 12, 31);
				// Empty entries around the comma are ignored, leaving Steel, which matches 3
				// samples.
				Control<TextBox>(dialog, "txtMethods").Text = ", Steel,";
				Control<Button>(dialog, "btnBrowse").PerformClick();
				message = Control<Label>(dialog, "lblMessage").Text;
				// Choosing the second row and pressing OK must store only sample 2 in SampleIDs.
				Control<DataGridView>(dialog, "grdSamples").Rows[1].Selected = true;
				Control<Button>(dialog, "btnOK").PerformClick();
			});

			Assert.True(ok);
			Assert.Equal("3 samples", message);
			Assert.Equal(new ArrayList { 2 }, ((SampleBrowserParam)sample.BaseISetupParams).SampleIDs);
		}

		/// <summary>
		/// OK must keep Alu and the added filter and return true; Cancel must restore the saved
		/// Steel query with no filters and return false.
		/// </summary>
		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void MonitorQueryKeepsTheChangedQueryOnOkAndRestoresTheSavedOneOnCancel(bool ok)
		{
			BSTMonitor monitor = TestDatabase.Open<BSTMonitor>(TestDatabase.Monitored());
			((MonitorBrowserParam)monitor.BaseISetupParams).MethodPropAdd("Steel");
			bool changed = Setup(monitor.SetupMonitorQuery, delegate(Form dialog)
			{
				Control<TextBox>(dialog, "txtMethods").Text = "Alu";
				Control<DataGridView>(dialog, "grdFilters").Rows.Add("SampleStatus", "= 'Concentration'");
				Control<Button>(dialog, "btnBrowse").PerformClick();
				Control<Button>(dialog, ok ? "btnOK" : "btnCancel").PerformClick();
			});

			MonitorBrowserParam param = (MonitorBrowserParam)monitor.BaseISetupParams;
			Assert.Equal(ok, changed);
			Assert.Equal(new[] { ok ? "Alu" : "Steel" }, param.MethodPropList());
			Assert.Equal(ok ? 1 : 0, param.FilterList.Count);
		}
	}
}
