/*
 * Runs BSTMonitor as the host would: delegates record what the monitor reports while the test
 * thread waits and then stops it. Deliveries are snapshots of the session DataSet taken inside the
 * delegate. The monitor is set up, started and stopped in that order, and the tests cover pending
 * and real-time delivery, failed loads, filters, start failure and forcing pending samples out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using GalneNia.MetalsDemo.Data;
using Sherpa.BSTierInterface;
using Xunit;

namespace MetalsDemo.Tests
{
	/// <summary>
	/// The monitor as the host drives it, on 1 s ticks: its demo mode replays samples 12-15, one a tick.
	/// </summary>
	public class MonitorTests
	{
		/// <summary>
		/// A copy of what one delivery held, taken before later ticks can change the session.
		/// </summary>
		private class Delivery
		{
			public MonitorAcqType Type;
			public int[] Samples;
			public int[] ElementSamples;
			public int Repeats;
		}

		/// <summary>
		/// The host's side: delegates that record each delivery (fetching it on RT), message and pending count.
		/// </summary>
		private class Host
		{
			public readonly BSTMonitor Monitor;
			public readonly List<Delivery> Deliveries = new List<Delivery>();
			public readonly List<string> Messages = new List<string>();
			public readonly List<int> PendingCounts = new List<int>();

			public Host(string path)
			{
				Monitor = TestDatabase.Open<BSTMonitor>(path);
				Monitor.SetNewDataDelegate(delegate(MonitorDataEventArg e)
				{
					// In RT mode the host must fetch the data itself with GetMonitorDataUI before
					// the session holds it.
					if (e.AcqType == MonitorAcqType.RT)
						Monitor.GetMonitorDataUI();
					DataSet session = Monitor.SessionDataSet;
					// The delegates run while the test thread sleeps, so writes to the lists are
					// taken under a lock.
					lock (this)
						Deliveries.Add(new Delivery { Type = e.AcqType, Samples = BSTSampleTests.Ids(session.Tables["Samples"]), ElementSamples = BSTSampleTests.Ids(session.Tables["Elements"]), Repeats = session.Tables["Repeats"].Rows.Count });
				});
				Monitor.SetMessageDelegate(delegate(MonitorMsgEventArg e) { lock (this) Messages.Add(e.Message); });
				Monitor.SetPendingCntDelegate(delegate(MonitorStatEventArg e) { lock (this) PendingCounts.Add(e.PendingCount); });
			}

			public bool Start(bool isRT, int sampleCount, string filterColumn = null, string condition = null)
			{
				if (filterColumn != null)
					((MonitorBrowserParam)Monitor.BaseISetupParams).FilterList.Add(filterColumn, condition);
				// Any filter must be added before SetupMonitor and StartMonitoring; Start returns
				// whether monitoring began.
				Monitor.SetupMonitor(isRT, 1, sampleCount);
				return Monitor.StartMonitoring();
			}

			/// <summary>
			/// Waits at most 15 s for the condition.
			/// </summary>
			public void WaitFor(Func<bool> condition)
			{
				// 150 checks 100 ms apart give the 15 s limit.
				for (int i = 0; i < 150 && !condition(); i++)
					Thread.Sleep(100);
			}

			/// <summary>
			/// Waits as WaitFor does, then stops the monitor.
			/// </summary>
			public void StopWhen(Func<bool> condition)
			{
				WaitFor(condition);
				Monitor.StopMonitoring();
				// The extra pause gives a tick that was already running time to finish before the
				// assertions read the lists.
				Thread.Sleep(300);
			}
		}

		[Fact]
		public void PendingModeDeliversTheSamplesWithElementsAndRepeatsOnceTheCountIsPending()
		{
			// With a count of 2, nothing is delivered until two samples are pending; the pending
			// count is reported as 1 and then 2.
			Host host = new Host(TestDatabase.Monitored());
			host.Start(false, 2);
			host.StopWhen(() => host.Deliveries.Count > 0);

			Delivery first = host.Deliveries[0];
			Assert.Equal(MonitorAcqType.Pending, first.Type);
			Assert.Equal(new[] { 12, 13 }, first.Samples);
			Assert.Equal(new[] { 12, 13 }, first.ElementSamples);
			Assert.Equal(2, first.Repeats);
			Assert.Equal(new[] { 1, 2 }, host.PendingCounts.Take(2));
		}

		[Fact]
		public void PendingSamplesThatFailToLoadStayPendingAndComeOnceTheyLoad()
		{
			string path = TestDatabase.Monitored();
			// With the Elements table renamed, loading fails and a message is reported; once it is
			// restored, the delivery holds 12 and 13, which stayed pending, plus 14.
			TestDatabase.Execute(path, "ALTER TABLE Elements RENAME TO Gone");
			Host host = new Host(path);
			host.Start(false, 2);
			host.WaitFor(() => host.Messages.Count > 0);
			TestDatabase.Execute(path, "ALTER TABLE Gone RENAME TO Elements");
			host.StopWhen(() => host.Deliveries.Count > 0);

			Assert.All(host.Messages, m => Assert.StartsWith("Failed getting instrument Data", m));
			Assert.Equal(new[] { 12, 13, 14 }, host.Deliveries[0].Samples.Take(3));
		}

		[Fact]
		public void RealTimeModeAppendsAndKeepsOnlyTheLatestSamplesWithTheirElements()
		{
			Host host = new Host(TestDatabase.Monitored());
			// In real-time mode the first sample comes as Pending, and each later one is appended
			// while only the latest two samples and their elements are kept: 12, then 12 and 13,
			// then 13 and 14.
			host.Start(true, 2);
			host.StopWhen(() => host.Deliveries.Count >= 4);

			Assert.Equal(new[] { MonitorAcqType.Pending, MonitorAcqType.RT, MonitorAcqType.RT }, host.Deliveries.Take(3).Select(d => d.Type).ToArray());
			Assert.Equal(new[] { 12 }, host.Deliveries[0].Samples);
			Assert.Equal(new[] { 12, 13 }, host.Deliveries[1].Samples);
			Assert.Equal(new[] { 13, 14 }, host.Deliveries[2].Samples);
			Assert.Equal(new[] { 13, 14 }, host.Deliveries[2].ElementSamples);
			Assert.Equal(2, host.Deliveries[2].Repeats);
		}

		[Fact]
		public void FilterDeliversOnlyTheMatchingSamples()
		{
			Host host = new Host(TestDatabase.Monitored());
			// The filter is applied to the text status, so only 12 and 15 reach the host and no
			// message is reported.
			host.Start(false, 1, "SampleStatus", "= 'Concentration'");
			host.StopWhen(() => host.Deliveries.Count >= 2);

			Assert.Equal(new[] { 12, 15 }, host.Deliveries.Take(2).SelectMany(d => d.Samples));
			Assert.Empty(host.Messages);
		}

		[Fact]
		public void FilterThatCannotBeEvaluatedGivesAMessageAndNoDelivery()
		{
			Host host = new Host(TestDatabase.Monitored());
			// Comparing the text Method column with a number can't be evaluated, which gives a
			// message instead of a delivery.
			host.Start(false, 1, "Method", "> 2");
			host.StopWhen(() => host.Messages.Count > 0);

			Assert.StartsWith("Monitor Filter - Invalid Expression", host.Messages[0]);
			Assert.Empty(host.Deliveries);
		}

		[Fact]
		public void StartStopAndStatusFollowTheMonitorAndStopEndsDeliveries()
		{
			Host host = new Host(TestDatabase.Monitored());
			Assert.True(host.Start(false, 1));
			Assert.True(host.Monitor.MonitorStatus());
			host.StopWhen(() => host.Deliveries.Count > 0);
			Assert.False(host.Monitor.MonitorStatus());

			int delivered = host.Deliveries.Count;
			// Two seconds span two ticks; after the stop, no further delivery may arrive.
			Thread.Sleep(2000);
			Assert.Equal(delivered, host.Deliveries.Count);
			host.Monitor.MonitorDispose();
		}

		[Fact]
		public void StartOnAnEmptySamplesTableFailsWithAMessage()
		{
			// An empty Samples table has no last row, so the start reports one message and the
			// monitor stays off.
			Host host = new Host(TestDatabase.Create());
			Assert.False(host.Start(false, 1));
			Assert.False(host.Monitor.MonitorStatus());
			Assert.Contains("Get Last Sample Row", host.Messages.Single());
		}

		[Fact]
		public void GetMonitorDataPendingDeliversThePendingSamplesAtOnce()
		{
			Host host = new Host(TestDatabase.Monitored());
			// A count of 50 is never reached, so samples only pile up as pending until
			// GetMonitorDataPending delivers them at once; a second call finds nothing and returns
			// false.
			host.Start(false, 50);
			host.StopWhen(() => host.PendingCounts.Count >= 2);

			Assert.True(host.Monitor.GetMonitorDataPending());
			Delivery delivery = host.Deliveries.Single();
			Assert.Equal(MonitorAcqType.Pending, delivery.Type);
			Assert.Equal(new[] { 12, 13 }, delivery.Samples.Take(2));
			Assert.False(host.Monitor.GetMonitorDataPending());
		}
	}
}
