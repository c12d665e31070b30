/*
 * Console driver that runs the add-in's business tiers on the database named by the first
 * argument; the second argument picks the command. Main returns 0 on success, 1 on a
 * BSTierException and 2 on bad usage. browse runs the query dialog and prints the acquired tables,
 * refresh polls for new samples, monitor drives the monitor through callbacks, and richtext
 * round-trips a rich-text property through a file.
 */
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

using GalneNia.MetalsDemo.Data;
using GalneNia.MetalsDemo.View;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Welbeto.TPDBConnection;
using Welbeto.WelbetoExceptions;

namespace MetalsDemoHost
{
	/// <summary>
	/// Plays the client program's part: creates the add-in's classes, opens them on a database and
	/// prints what they return.
	/// </summary>
	public class Program
	{
		/// <summary>
		/// Serializes console output between the monitor's callbacks and the main thread's final
		/// status line.
		/// </summary>
		private static readonly object mPrintLock = new object();

		[STAThread]
		public static int Main(string[] args)
		{
			if(args.Length < 2)
			{
				Console.Error.WriteLine("usage: MetalsDemoHost DATABASE browse [PARAMSFILE] | refresh SECONDS | monitor SECONDS [rt] [INTERVAL] [COUNT]");
				Console.Error.WriteLine("       MetalsDemoHost FILE richtext [TEXT]");
				return 2;
			}
			try
			{
				switch(args[1])
				{
					case "browse":
						Browse(args[0], args.Length > 2 ? args[2] : null);
						break;
					case "refresh":
						// A missing or non-numeric SECONDS argument throws out of Main, because
						// only BSTierException is caught.
						Refresh(args[0], int.Parse(args[2]));
						break;
					case "monitor":
						// With "rt" as the fourth argument, INTERVAL and COUNT shift one place
						// right, and each defaults to 2. For example, "db monitor 30 rt 5" gives
						// seconds 30, isRT true, interval 5 and count 2.
						bool isRT = args.Length > 3 && args[3] == "rt";
						int next = isRT ? 4 : 3;
						Monitor(args[0], int.Parse(args[2]), isRT, args.Length > next ? int.Parse(args[next]) : 2, args.Length > next + 1 ? int.Parse(args[next + 1]) : 2);
						break;
					case "richtext":
						RichText(args[0], args.Length > 2 ? args[2] : null);
						break;
					default:
						Console.Error.WriteLine("unknown command: " + args[1]);
						return 2;
				}
			}
			catch(BSTierException ex)
			{
				Console.Error.WriteLine(ex.Message + (ex.InnerException != null ? ": " + ex.InnerException.Message : ""));
				return 1;
			}
			return 0;
		}

		private static T Open<T>(string database) where T : BSTier, new()
		{
			T bstier = new T();
			// Each command opens its own tier on a Jet OLE DB connection string whose Data Source
			// is the database path.
			bstier.Open(new DBConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + database));
			return bstier;
		}

		private static void Browse(string database, string paramsFile)
		{
			BSTSample sample = Open<BSTSample>(database);
			Console.WriteLine("providers: " + String.Join(", ", sample.GetProviderList()));
			sample.TestConnection();
			Console.WriteLine("connection test: passed");
			// A params file that does not exist yet is not an error: nothing is loaded, and the
			// query is written there after Setup.
			if(paramsFile != null && File.Exists(paramsFile))
			{
				using(FileStream stream = File.OpenRead(paramsFile))
					sample.LoadSetupParams(stream);
				Console.WriteLine("query loaded from " + paramsFile);
			}
			if(!sample.Setup())
			{
				Console.WriteLine("cancelled: nothing was loaded");
				return;
			}
			// The file is written only after Setup succeeds, so a cancelled dialog leaves it
			// unchanged.
			if(paramsFile != null)
			{
				using(FileStream stream = File.Create(paramsFile))
					sample.BaseISetupParams.Save(stream);
				Console.WriteLine("query saved to " + paramsFile);
			}
			DataSet dataSet = sample.Acquire(BSTier.AcquisitionType.AcquireSamples);
			foreach(string name in new string[] { "Samples", "Elements", "Repeats" })
			{
				if(dataSet.Tables.Contains(name))
					Print(dataSet.Tables[name]);
			}
		}

		private static void Refresh(string database, int seconds)
		{
			BSTSample sample = Open<BSTSample>(database);
			if(!sample.Setup())
			{
				Console.WriteLine("cancelled: nothing was loaded");
				return;
			}
			sample.RefreshSetupParams("MetalsDemoHost");
			// Polls every 2 seconds until the time is used up. For example, 7 seconds gives four
			// polls, at elapsed 0, 2, 4 and 6.
			for(int elapsed = 0; elapsed < seconds; elapsed += 2)
			{
				Thread.Sleep(2000);
				DataSet dataSet = sample.Refresh();
				Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " refresh: " + (dataSet == null ? "no new samples" : dataSet.Tables["Samples"].Rows.Count + " samples"));
				if(dataSet != null)
					Print(dataSet.Tables["Samples"]);
			}
		}

		private static void Monitor(string database, int seconds, bool isRT, int interval, int count)
		{
			BSTMonitor monitor = Open<BSTMonitor>(database);
			monitor.SetNewDataDelegate(delegate(MonitorDataEventArg e)
			{
				// For an RT delivery, GetMonitorDataUI is called before the session's Samples
				// table is printed.
				if(e.AcqType == MonitorAcqType.RT)
					monitor.GetMonitorDataUI();
				lock(mPrintLock)
				{
					Console.WriteLine(DateTime.Now.ToString("HH:mm:ss") + " delivery: " + e.AcqType);
					Print(monitor.SessionDataSet.Tables["Samples"]);
				}
			});
			monitor.SetMessageDelegate(delegate(MonitorMsgEventArg e) { lock(mPrintLock) Console.WriteLine("message: " + e.Message); });
			monitor.SetPendingCntDelegate(delegate(MonitorStatEventArg e) { lock(mPrintLock) Console.WriteLine("pending: " + e.PendingCount); });

			Console.WriteLine("query: " + (monitor.SetupMonitorQuery() ? "applied" : "cancelled, the saved query stays"));
			monitor.SetupMonitor(isRT, interval, count);
			Console.WriteLine("start: " + monitor.StartMonitoring());
			// The monitor runs for the given seconds and delivers through the callbacks before it
			// is stopped and disposed.
			Thread.Sleep(seconds * 1000);
			monitor.StopMonitoring();
			lock(mPrintLock)
				Console.WriteLine("stopped, status: " + monitor.MonitorStatus());
			monitor.MonitorDispose();
		}

		private static void RichText(string file, string text)
		{
			if(text != null)
			{
				MetalsDemoRichTextProp prop = new MetalsDemoRichTextProp();
				prop.RichText = text;
				using(FileStream stream = File.Create(file))
					prop.SaveProp(stream);
			}
			// The file is read back with BinaryFormatter, so it must hold a serialized
			// MetalsDemoRichTextProp. Without TEXT, an existing file is only printed.
			using(FileStream stream = File.OpenRead(file))
				Console.WriteLine(((MetalsDemoRichTextProp)new BinaryFormatter().Deserialize(stream)).RichText);
		}

		/// <summary>
		/// A header line, then one tab-separated line a row.
		/// </summary>
		private static void Print(DataTable table)
		{
			Console.WriteLine(table.TableName + " (" + table.Rows.Count + " rows)");
			string[] names = new string[table.Columns.Count];
			for(int i = 0; i < names.Length; i++)
				names[i] = table.Columns[i].ColumnName;
			Console.WriteLine(String.Join("\t", names));
			foreach(DataRow row in table.Rows)
				Console.WriteLine(String.Join("\t", row.ItemArray));
		}
	}
}
