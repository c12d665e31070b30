/*
 * Checks that browser query settings survive a round trip. A parameter object is saved to a memory
 * stream and loaded into a BSTSample or BSTMonitor. The object read back from BaseISetupParams is
 * then compared with what was set. Loads that cannot yield the expected settings must raise
 * BSTierException.
 */
using System;
using System.Collections;
using System.IO;
using GalneNia.MetalsDemo.Data;
using Welbeto.WelbetoExceptions;
using Xunit;

namespace MetalsDemo.Tests
{
	public class SetupParamsTests
	{
		private static MemoryStream Saved(SampleBrowserParam param)
		{
			MemoryStream stream = new MemoryStream();
			param.Save(stream);
			// Save writes forward from the stream's position, so without rewinding the load would
			// start past the saved data.
			stream.Position = 0;
			return stream;
		}

		[Fact]
		public void SampleQueryIsRestoredThroughBSTSample()
		{
			SampleBrowserParam param = new SampleBrowserParam();
			param.StartDate = new DateTime(2026, 1, 2);
			param.EndDate = new DateTime(2026, 3, 4);
			param.MethodPropAdd("Steel");
			param.QualityPropAdd("316L");
			param.SmplStatusPropAdd("Channel Conc");
			// A status name matching no known status is expected to vanish, leaving only the
			// Channel Conc ID after loading.
			param.SmplStatusPropAdd("no such status");
			param.GetRepeats = false;
			param.SampleIDs.Add(12);

			BSTSample sample = new BSTSample();
			sample.LoadSetupParams(Saved(param));

			SampleBrowserParam restored = (SampleBrowserParam)sample.BaseISetupParams;
			Assert.Equal(new DateTime(2026, 3, 4), restored.EndDate);
			Assert.Equal(new[] { "Steel" }, restored.MethodPropList());
			Assert.Equal(new[] { "316L" }, restored.QualityPropList());
			Assert.Equal(new[] { (int)SampleStatus.ChannelConc }, restored.SmplStatusPropIDList());
			Assert.False(restored.GetRepeats);
			Assert.Equal(new ArrayList { 12 }, restored.SampleIDs);
		}

		[Fact]
		public void MonitorQueryKeepsItsFiltersAndDropsAnEmptyList()
		{
			MonitorBrowserParam param = new MonitorBrowserParam();
			param.MethodPropAdd("Steel");
			param.FilterList.Add("SampleName", "LIKE 'Fe%'");

			BSTMonitor monitor = new BSTMonitor();
			monitor.LoadSetupParams(Saved(param));
			MonitorBrowserParam restored = (MonitorBrowserParam)monitor.BaseISetupParams;
			Assert.Equal(new[] { "Steel" }, restored.MethodPropList());
			// A filter entry comes back as its key in brackets followed by its expression.
			Assert.Equal("[SampleName] LIKE 'Fe%'", restored.FilterList.BuildDataViewFilters());

			// Reloading the same monitor replaces its earlier settings, so the saved empty filter
			// list must come back empty.
			param.FilterList.Clear();
			monitor.LoadSetupParams(Saved(param));
			Assert.Equal(0, ((MonitorBrowserParam)monitor.BaseISetupParams).FilterList.Count);
			monitor.MonitorDispose();
		}

		[Fact]
		public void UnreadableQueryOrOneHoldingOtherTypesGivesBSTierException()
		{
			MemoryStream stream = new MemoryStream(new byte[] { 1, 2, 3 });
			Assert.Throws<BSTierException>(() => new BSTSample().LoadSetupParams(stream));

			MonitorBrowserParam param = new MonitorBrowserParam();
			// A Version object in the method list is not the expected string, so both loaders must
			// reject it.
			param.MethodList.Add(new Version(1, 0));
			Assert.Throws<BSTierException>(() => new BSTSample().LoadSetupParams(Saved(param)));
			Assert.Throws<BSTierException>(() => new BSTMonitor().LoadSetupParams(Saved(param)));
		}
	}
}
