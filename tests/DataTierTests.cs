/*
 * Calls the data-tier objects directly on their own opened provider, while a BSTSample on the same
 * file reads the results back as a session. The tests cover writing element statistics with a
 * concurrency check, inserting repeats, the monitor's row queries and loading users.
 */
using System;
using System.Collections;
using System.Data;
using GalneNia.MetalsDemo.Data;
using Sherpa.SherpaBSTier;
using Welbeto.TPDataTier;
using Xunit;

namespace MetalsDemo.Tests
{
	/// <summary>
	/// The data-tier calls, on the provider as BSTSample establishes and opens it.
	/// </summary>
	public class DataTierTests
	{
		/// <summary>
		/// xUnit builds the class again for each test, so every test gets a fresh seeded file.
		/// </summary>
		private readonly string mPath = TestDatabase.Seeded();
		private readonly ProviderMetalAccess mProvider = new ProviderMetalAccess();

		public DataTierTests()
		{
			// The provider must be opened before any data-tier object is asked for.
			mProvider.OpenConnection(TestDatabase.Connection(mPath));
		}

		/// <summary>
		/// Replaces the chosen sample ids and acquires again, giving a new view of what the
		/// database now holds.
		/// </summary>
		private DataSet Session(BSTSample sample, params int[] ids)
		{
			((SampleBrowserParam)sample.BaseISetupParams).SampleIDs = new ArrayList(ids);
			return sample.Acquire(BSTier.AcquisitionType.AcquireSamples);
		}

		[Fact]
		public void ElementStatisticsAreWrittenUnlessTheRowChangedUnderneath()
		{
			BSTSample sample = TestDatabase.Open<BSTSample>(mPath);
			DataTable elements = Session(sample, 1, 2).Tables["Elements"];
			AccessElement access = (AccessElement)mProvider.GetElements();

			elements.Rows[0]["StdDeviation"] = 0.1414;
			elements.Rows[0]["RSD"] = 0.7812;
			// The two edited statistics of element 11 are written and then read back from a new
			// acquisition.
			access.UpdateSessionData(elements.DataSet, sample.BaseISetupParams);
			DataRow stored = Session(sample, 1).Tables["Elements"].Rows[0];
			Assert.Equal(new object[] { 11, 0.1414, 0.7812 }, new[] { stored["ElemID"], stored["StdDeviation"], stored["RSD"] });

			// Changing element 21 behind the session leaves its original row values stale, so the
			// next update must fail with the concurrency message.
			TestDatabase.Execute(mPath, "UPDATE Elements SET RSD = ? WHERE ElemID = ?", 2.5, 21);
			elements.Rows[2]["RSD"] = 1.0;
			DataTierException error = Assert.Throws<DataTierException>(() => access.UpdateSessionData(elements.DataSet, sample.BaseISetupParams));
			Assert.Equal("Concurrency error Updating Elements", error.Message);
		}

		[Fact]
		public void NewRepeatsAreInserted()
		{
			BSTSample sample = TestDatabase.Open<BSTSample>(mPath);
			Session(sample, 2);
			DataSet added = new DataSet();
			DataTable repeats = added.Tables.Add("Repeats");
			foreach (string column in new[] { "RepeatNum", "Element", "Results", "Units", "SampleID", "ElemID" })
				repeats.Columns.Add(column);
			// These rows are new to the DataSet, so saving them inserts rather than updates;
			// sample 2 goes from 2 repeats to 4.
			repeats.Rows.Add(3, "Cr", 17.55, "%", 2, 21);
			repeats.Rows.Add(4, "Cr", 17.45, "%", 2, 21);

			((AccessRepeat)mProvider.GetRepeats()).SaveSessionData(added, sample.BaseISetupParams);
			Assert.Equal(4, Session(sample, 2).Tables["Repeats"].Rows.Count);
		}

		[Fact]
		public void MonitorQueriesFindTheNextMatchingSampleTheLastIdAndARange()
		{
			IGetDataMonitor monitor = mProvider.GetMonitorSample();
			SampleBrowserParam param = new SampleBrowserParam();
			param.MethodPropAdd("Steel");
			param.QualityPropAdd("316L");
			// After sample 1, the next sample matching Steel and 316L is 4; after 5 there is none,
			// so -1.
			Assert.Equal(4, monitor.GetRowCount(new DataTable(), param, 1));
			Assert.Equal(-1, monitor.GetRowCount(new DataTable(), param, 5));
			Assert.Equal(5, monitor.GetLastRow(new DataTable(), param));

			DataTable range = new DataTable();
			// The range excludes the lower id 1, includes the upper id 5 and returns the count of
			// rows it filled.
			Assert.Equal(2, monitor.GetDataRowRange(range, param, 1, 5));
			Assert.Equal(new object[] { 4, 5 }, new[] { range.Rows[0]["SampleID"], range.Rows[1]["SampleID"] });

			// On an empty database GetLastRow throws rather than returning a sentinel.
			IGetDataMonitor empty = EmptyProvider().GetMonitorSample();
			Assert.Throws<DataTierException>(() => empty.GetLastRow(new DataTable(), param));
		}

		[Fact]
		public void UsersAreLoaded()
		{
			// The users are inserted in reverse order, yet admin comes back first.
			TestDatabase.Execute(mPath, "INSERT INTO Users (UserID, UserName) VALUES (?, ?), (?, ?)", 2, "lab", 1, "admin");
			DataSet users = new DataSet();
			mProvider.GetDataUser().GetSessionData(users, null);
			Assert.Equal(new object[] { "admin", "lab" }, new[] { users.Tables["Users"].Rows[0]["UserName"], users.Tables["Users"].Rows[1]["UserName"] });

			DataSet none = new DataSet();
			// An empty database still gives a Users table, just with no rows.
			EmptyProvider().GetDataUser().GetSessionData(none, null);
			Assert.Empty(none.Tables["Users"].Rows);
		}

		private static ProviderMetalAccess EmptyProvider()
		{
			ProviderMetalAccess provider = new ProviderMetalAccess();
			provider.OpenConnection(TestDatabase.Connection(TestDatabase.Create()));
			return provider;
		}
	}
}
