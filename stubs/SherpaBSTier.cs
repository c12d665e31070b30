// Stand-in for the client program's framework (Sherpa.SherpaBSTier): the business-tier base that the
// client program loads the add-in through, its query parameters and its provider base. It is not the
// client program: it holds only what the add-in uses and the few public entry points a host calls.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

using Sherpa.BSTierInterface;
using Welbeto.DatabaseTypes;
using Welbeto.TPDBConnection;

namespace Sherpa.SherpaBSTier
{
	public abstract class BSTier
	{
		public enum AcquisitionType
		{
			AcquireSamples,
			AcquireSamplesAuxData,
			AppendSamples,
			RequerySamplesEx,
			AppendSamplesEx,
			RT,
			FIFO
		}

		protected bool mDeleteEnabled;
		protected bool mRequeryEnable;
		protected bool mAppendEnable;
		protected bool mRefreshEnable;
		protected bool mIsNewAddInViews;
		protected string mAddInViewAssem;
		protected bool mIsMonitorMode;
		protected bool mIsMonitorRT;
		protected bool mIsMonitorRTState;
		protected bool mIsMonitorStarted;
		protected AcquisitionType mAcquisitionType;
		protected DataSet mDataSet;

		protected int AppendId { get; set; }

		/// <summary>
		/// The current query parameters, as EstablishSetupParams gave them.
		/// </summary>
		public ISetupParams BaseISetupParams { get; protected set; }

		/// <summary>
		/// The DataSet of the last acquisition.
		/// </summary>
		public DataSet SessionDataSet
		{
			get { return mDataSet; }
		}

		protected abstract Provider ProviderRef { get; }
		protected abstract void EstablishDataTiers();
		protected abstract IBSTierSetup InvokeBSTierSetup();
		protected abstract ISetupParams EstablishSetupParams();
		protected abstract ISetupParams EstablishSetupParams(Stream stream);
		protected abstract void EstablishDepSessionObjects();
		protected abstract DataSet GetData();
		protected abstract DataSet GetRefreshData();
		public abstract void EstablishProvider(DBConnection dbCon);
		public abstract DataSet GetBrowserData();
		public abstract ProviderType[] GetProviderList();
		public abstract void TestConnection();

		public virtual object GetDepSessionObject()
		{
			return null;
		}

		public virtual void AddMonitorMessage(string msg) {}

		public virtual void AddMonitorSampleStatus(string msg) {}

		/// <summary>
		/// Opens the add-in on a database as the client program does.
		/// </summary>
		public void Open(DBConnection dbCon)
		{
			EstablishProvider(dbCon);
			ProviderRef.OpenConnection(dbCon);
			EstablishDataTiers();
			BaseISetupParams = EstablishSetupParams();
			EstablishDepSessionObjects();
		}

		/// <summary>
		/// Shows the add-in's query dialog, if it has one; true when it closed with OK.
		/// </summary>
		public bool Setup()
		{
			IBSTierSetup setup = InvokeBSTierSetup();
			return setup != null && setup.ShowDialog() == DialogResult.OK;
		}

		public void LoadSetupParams(Stream stream)
		{
			BaseISetupParams = EstablishSetupParams(stream);
		}

		public DataSet Acquire(AcquisitionType acquisitionType)
		{
			mAcquisitionType = acquisitionType;
			mDataSet = GetData();
			return mDataSet;
		}

		public DataSet Refresh()
		{
			mAcquisitionType = AcquisitionType.AppendSamples;
			return GetRefreshData();
		}

		public virtual bool RefreshSetupParams(string templateName)
		{
			((BrowserParam)BaseISetupParams).IsRefreshNewSamplesState = true;
			return true;
		}

		protected bool AppendState()
		{
			return mAcquisitionType == AcquisitionType.AppendSamplesEx;
		}

		/// <summary>
		/// The next acquisition appends to the session DataSet.
		/// </summary>
		protected void AppendSetup()
		{
			mAcquisitionType = AcquisitionType.AppendSamplesEx;
		}

		/// <summary>
		/// The client program's default append options; this stand-in has none to set.
		/// </summary>
		protected void AppendDefault() {}

		protected void AddRelation(DataSet ds, string parentTable, string parentCol, string childTable, string childCol, string name, bool nested)
		{
			if (ds.Tables.Contains(parentTable) && ds.Tables.Contains(childTable) && !ds.Relations.Contains(name))
				ds.Relations.Add(name, ds.Tables[parentTable].Columns[parentCol], ds.Tables[childTable].Columns[childCol]).Nested = nested;
		}
	}

	[Serializable]
	public class BrowserParam : ISetupParams, ISerializable
	{
		private ArrayList mSampleIDs = new ArrayList();
		private DateTime mStartDate;
		private DateTime mEndDate;
		private bool mIsRefreshNewSamplesState;
		private DateTimeParams mDateTimeRefreshParams = new DateTimeParams();

		public BrowserParam() {}

		protected BrowserParam(SerializationInfo info, StreamingContext ctxt)
		{
			mSampleIDs = (ArrayList)info.GetValue("SampleIDs", typeof(ArrayList));
			mStartDate = info.GetDateTime("StartDate");
			mEndDate = info.GetDateTime("EndDate");
			mIsRefreshNewSamplesState = info.GetBoolean("IsRefreshNewSamplesState");
			mDateTimeRefreshParams = (DateTimeParams)info.GetValue("DateTimeRefreshParams", typeof(DateTimeParams));
		}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("SampleIDs", mSampleIDs);
			info.AddValue("StartDate", mStartDate);
			info.AddValue("EndDate", mEndDate);
			info.AddValue("IsRefreshNewSamplesState", mIsRefreshNewSamplesState);
			info.AddValue("DateTimeRefreshParams", mDateTimeRefreshParams);
		}

		public virtual void Save(Stream stream)
		{
			new BinaryFormatter().Serialize(stream, this);
		}

		public ArrayList SampleIDs
		{
			get { return mSampleIDs; }
			set { mSampleIDs = value; }
		}

		public DateTime StartDate
		{
			get { return mStartDate; }
			set { mStartDate = value; }
		}

		public DateTime EndDate
		{
			get { return mEndDate; }
			set { mEndDate = value; }
		}

		public bool IsRefreshNewSamplesState
		{
			get { return mIsRefreshNewSamplesState; }
			set { mIsRefreshNewSamplesState = value; }
		}

		public DateTimeParams RefDateTimeRefreshParams
		{
			get { return mDateTimeRefreshParams; }
		}
	}

	/// <summary>
	/// A date range of a number of days that ends now.
	/// </summary>
	[Serializable]
	public class DateTimeParams
	{
		private int mRangeDays = 7;
		private DateTime mStartDate;
		private DateTime mEndDate;

		public DateTime StartDate
		{
			get { return mStartDate; }
		}

		public DateTime EndDate
		{
			get { return mEndDate; }
		}

		public bool InitStartEndDate()
		{
			mEndDate = DateTime.Now;
			mStartDate = mEndDate.AddDays(-mRangeDays);
			return true;
		}

		public void SaveItems(SerializationInfo info)
		{
			info.AddValue("DateRangeDays", mRangeDays);
		}

		public void LoadItems(SerializationInfo info)
		{
			mRangeDays = info.GetInt32("DateRangeDays");
		}
	}

	/// <summary>
	/// A database provider: the client program opens its connection from a DBConnection.
	/// </summary>
	public abstract class Provider
	{
		public abstract void OpenConnection(DBConnection dbCon);
	}
}
