/*
 * Drives BSTSample as the client program does: it opens on a seeded database, fills the query
 * parameters, then browses, acquires, refreshes and tests the connection. Each test opens its own
 * copy of the database, so inserts in one test don't reach another.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using GalneNia.MetalsDemo.Data;
using Sherpa.SherpaBSTier;
using Welbeto.DatabaseTypes;
using Welbeto.WelbetoExceptions;
using Xunit;

namespace MetalsDemo.Tests
{
	public class BSTSampleTests
	{
		/// <summary>
		/// Sample ids in row order, so the assertions also check the order in which rows come back.
		/// </summary>
		internal static int[] Ids(DataTable table)
		{
			return table.Rows.Cast<DataRow>().Select(r => (int)r["SampleID"]).ToArray();
		}

		/// <summary>
		/// Returns the live parameter object held by the sample, so anything set on it applies to
		/// the next query; the date range covers the seeded samples.
		/// </summary>
		private static SampleBrowserParam Query(BSTSample sample)
		{
			SampleBrowserParam param = (SampleBrowserParam)sample.BaseISetupParams;
			param.StartDate = new DateTime(2026, 11, 30);
			param.EndDate = new DateTime(2026, 12, 31);
			return param;
		}

		[Fact]
		public void BrowseMatchesDatesMethodsStatusesAndQualitiesWithCodesAsText()
		{
			BSTSample sample = TestDatabase.Open<BSTSample>(TestDatabase.Seeded());
			SampleBrowserParam param = Query(sample);
			// Two qualities and two statuses are listed, and only samples 1 and 2 match the method
			// together with one value from each list.
			param.MethodPropAdd("Steel");
			param.QualityPropAdd("316L");
			param.QualityPropAdd("304");
			param.SmplStatusPropAdd("Concentration");
			param.SmplStatusPropAdd("Channel Conc");

			DataTable samples = sample.GetBrowserData().Tables["Samples"];
			Assert.Equal(new[] { 1, 2 }, Ids(samples));
			// Status and type come back as text because the browse translates the code columns.
			Assert.Equal(new object[] { "Concentration", "Channel Conc" }, samples.Rows.Cast<DataRow>().Select(r => r["SampleStatus"]));
			Assert.Equal(new object[] { "Single", "Average" }, samples.Rows.Cast<DataRow>().Select(r => r["ResultType"]));
			Assert.False(samples.Columns.Contains("Status") || samples.Columns.Contains("SampleType"));

			param.MethodPropClear();
			// A method containing a quote must match nothing instead of breaking the query.
			param.MethodPropAdd("O'Neil");
			Assert.Empty(sample.GetBrowserData().Tables["Samples"].Rows);
		}

		[Fact]
		public void AcquireLoadsAndAppendsSessionDataWithRelations()
		{
			BSTSample sample = TestDatabase.Open<BSTSample>(TestDatabase.Seeded());
			SampleBrowserParam param = Query(sample);
			param.SampleIDs = new ArrayList { 1, 2 };

			// A plain acquisition loads the chosen samples with their element and repeat tables
			// related, so child rows can be walked from each sample.
			DataSet session = sample.Acquire(BSTier.AcquisitionType.AcquireSamples);
			Assert.Equal(new[] { 1, 2 }, Ids(session.Tables["Samples"]));
			Assert.Equal(3, session.Tables["Elements"].Rows.Count);
			Assert.Equal(5, session.Tables["Repeats"].Rows.Count);
			DataRow first = session.Tables["Samples"].Rows[0];
			DataRow chromium = first.GetChildRows("Elements")[0];
			Assert.Equal(2, first.GetChildRows("Elements").Length);
			// Repeat results are compared as strings in the form the session gives them.
			Assert.Equal(new object[] { "18.0235", "18.2" }, chromium.GetChildRows("Repeats").Select(r => r["RptResults"]));

			param.SampleIDs = new ArrayList { 3 };
			// AppendSamplesEx adds sample 3 to the same DataSet instance instead of building a new
			// one.
			Assert.Same(session, sample.Acquire(BSTier.AcquisitionType.AppendSamplesEx));
			Assert.Equal(new[] { 1, 2, 3 }, Ids(session.Tables["Samples"]));
			Assert.Equal(4, session.Tables["Elements"].Rows.Count);

			// With elements and repeats switched off, the session holds the Samples table alone.
			param.GetElements = false;
			param.GetRepeats = false;
			DataSet samplesOnly = sample.Acquire(BSTier.AcquisitionType.AcquireSamples);
			Assert.Equal(new[] { "Samples" }, samplesOnly.Tables.Cast<DataTable>().Select(t => t.TableName));

			// The RT acquisition type is rejected with a BSTierException.
			Assert.Throws<BSTierException>(() => sample.Acquire(BSTier.AcquisitionType.RT));
		}

		[Fact]
		public void RefreshBringsTheRecentThenTheNewSamples()
		{
			string path = TestDatabase.Seeded();
			BSTSample sample = TestDatabase.Open<BSTSample>(path);
			// Refresh gives null when no sample is recent; sample 6, added an hour earlier, then
			// falls inside the range.
			Assert.Null(sample.Refresh());
			TestDatabase.AddSample(path, 6, DateTime.Now.AddHours(-1), "Steel", "316L", 1, 0);

			Assert.Equal(new[] { 6 }, Ids(sample.Refresh().Tables["Samples"]));

			// Once RefreshSetupParams reports true, the next Refresh must include samples 7 and 8
			// added after it.
			Assert.True(sample.RefreshSetupParams("Refresh"));
			TestDatabase.AddSample(path, 7, new DateTime(2026, 12, 20), "Alu", "304", 1, 0);
			TestDatabase.AddSample(path, 8, new DateTime(2026, 12, 21), "Steel", "304", 1, 0);
			int[] refreshed = Ids(sample.Refresh().Tables["Samples"]);
			Assert.Contains(7, refreshed);
			Assert.Contains(8, refreshed);
		}

		[Fact]
		public void ConnectionTestPassesOnTheDatabaseAndFailsOnAnotherFile()
		{
			// A freshly created empty database passes the connection test.
			BSTSample sample = TestDatabase.Open<BSTSample>(TestDatabase.Create());
			sample.TestConnection();
			Assert.Equal(new[] { ProviderType.SqlClient }, sample.GetProviderList());

			string notADatabase = Path.GetTempFileName();
			// A text file opened as a database must make TestConnection fail with a
			// BSTierException.
			File.WriteAllText(notADatabase, "these are not the samples you are looking for, not even one of them");
			BSTSample other = TestDatabase.Open<BSTSample>(notADatabase);
			Assert.Throws<BSTierException>(() => other.TestConnection());
		}
	}
}
