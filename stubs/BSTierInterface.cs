// Stand-in for the client program's framework (Sherpa.BSTierInterface): the contracts between the
// client program and an add-in's business tier, with only the members that the add-in and a host call.
using System;
using System.IO;
using System.Windows.Forms;

namespace Sherpa.BSTierInterface
{
	/// <summary>
	/// An add-in's query parameters; the host saves them to keep a query.
	/// </summary>
	public interface ISetupParams
	{
		void Save(Stream stream);
	}

	/// <summary>
	/// An add-in's query dialog.
	/// </summary>
	public interface IBSTierSetup
	{
		DialogResult ShowDialog();
	}

	/// <summary>
	/// A monitor of new data, as the host drives it.
	/// </summary>
	public interface IMonitor
	{
		bool SetNewDataDelegate(MonNewDataHandler newdata);
		bool SetMessageDelegate(MonMessageHandler messageHandle);
		bool SetPendingCntDelegate(MonPendingCntHandler cntHandler);
		bool SetupMonitorQuery();
		void SetupMonitor(bool isMonRT, int interval, int sampleCnt);
		bool StartMonitoring();
		bool StopMonitoring();
		bool MonitorStatus();
		bool GetMonitorDataUI();
		bool GetMonitorDataPending();
		void MonitorDispose();
	}

	/// <summary>
	/// Marks a monitor with advanced setup; no caller here uses its members.
	/// </summary>
	public interface IMonitorAdvanced {}

	/// <summary>
	/// Marks a monitor with its own browser; no caller here uses its members.
	/// </summary>
	public interface IMonitorBrowser {}

	public delegate void MonNewDataHandler(MonitorDataEventArg e);
	public delegate void MonMessageHandler(MonitorMsgEventArg e);
	public delegate void MonPendingCntHandler(MonitorStatEventArg e);

	public enum MonitorAcqType
	{
		Pending,
		RT
	}

	public enum MonitorType
	{
		Evaluator
	}

	/// <summary>
	/// A delivery: Pending when the session DataSet holds the new samples, RT when the host is
	/// to fetch them (GetMonitorDataUI), which appends them to the session.
	/// </summary>
	public class MonitorDataEventArg : EventArgs
	{
		private MonitorAcqType mAcqType;
		private bool mAppend;

		public void Init(MonitorAcqType acqType, bool append)
		{
			mAcqType = acqType;
			mAppend = append;
		}

		public MonitorAcqType AcqType
		{
			get { return mAcqType; }
		}

		public bool Append
		{
			get { return mAppend; }
		}
	}

	public class MonitorMsgEventArg : EventArgs
	{
		private string mMessage;
		private bool mIsSampleStatus;

		public MonitorMsgEventArg(string message) : this(message, false) {}

		public MonitorMsgEventArg(string message, bool isSampleStatus)
		{
			mMessage = message;
			mIsSampleStatus = isSampleStatus;
		}

		/// <summary>
		/// The message is the exception's, followed by those of its inner exceptions.
		/// </summary>
		public MonitorMsgEventArg(Exception exception)
		{
			for (Exception e = exception; e != null; e = e.InnerException)
				mMessage = mMessage == null ? e.Message : mMessage + ": " + e.Message;
		}

		public string Message
		{
			get { return mMessage; }
		}

		public bool IsSampleStatus
		{
			get { return mIsSampleStatus; }
		}
	}

	public class MonitorStatEventArg : EventArgs
	{
		private int mPendingCount;

		public MonitorStatEventArg(int pendingCount)
		{
			mPendingCount = pendingCount;
		}

		public int PendingCount
		{
			get { return mPendingCount; }
		}
	}
}
