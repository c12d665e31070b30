using System;
using System.Data;
using System.Reflection;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections;
using System.IO;
using Microsoft.Win32;
using System.Data.SqlClient;
using System.Timers;

using Sherpa.SherpaBSTier;
using Sherpa.SherpaDataTier;
using Sherpa.BSTierInterface;
using Sherpa.DataTierInterface;

using Welbeto.Utilities;
using Welbeto.Security;
using Welbeto.Config;
using Welbeto.WelbetoTypes;
using Welbeto.TPDataTier;
using Welbeto.TPDBConnection;
using Welbeto.WelbetoExceptions;
using Welbeto.Addins.SherpaUI;

namespace GalneNia.MetalsDemo.Data
{
	/// <summary>
	/// Summary description for BSTMonitor.
	/// </summary>
	public class BSTMonitor : BSTSample, IMonitor, IMonitorAdvanced, IMonitorBrowser
	{

    
    // Private instance data.
    // Interfaces to the data tier objects.
		private IGetDataMonitor mIGetMonitorDataSample = null;
    private IGenPurpose			mIGen					    = null;

    // This TPDataTier object gets the name of this providers object
    // Since we are saving this object, it will be restored (persisted) with binary
    // serialization. See the BSTSample (idata tier object) description for an 
    // explanation why we need use binary serialization intead of XML serialization.
    
    // Metals Demo
		private ProviderMetalAccess mProviderMetalAccess = null;

    private MonitorBrowserParam mMonBrwParam = null;

    // Stream used to save the setup parameters during querying.
    // This stream is required to save the query parameters if the user cancels
    // since the setup parameter stream is not saved and must be prevserved
    // to allow for the next monitor cycle to start.
    private Stream mSaveBrwParams = null;

    // Monitor eval timer
    private Timer mMonitorDB    = null;
 
    private int  mMonitorRTSampleCount    = 50;
    
    // last record retrieved from the db   
    private DataTable mLastTbl  = null;
 
    // Samples added to the database since last inquire.
    private DataTable mMonTbl   = null;

    // Dataset for a set of samples. Used for filtering
    private DataSet mDS         = null;

    // Views to be used for filtering.
    private DataView mDataView  = null;

    // All data will clear in the next read and will not update the dataset data
    // Not thread safe
    private bool mResetDataSet  = true;

    // test
    private bool mTest          = false;

    // sample count to evaluate for new data
    private int  mRequestedSampleCnt   = 0;
  
    // prevous samplecount beging evaluated.
    private int  mLastEvalSampleCnt = 0;
    
    // toggle to prontecting code from eval'ing while data is being gathered
    private bool mDataEvalInProgress   = false;
    private bool mGetDataInProgress    = false;
    private bool mProcessingData       = false;

    // Monitor polling key ID
    private int  mTestLastId   = -1;
    private int  mTestDBLastId = -1;
    private int  mLastProcID    = -1;

    private object mGetDataLock = null;

    // prevent spurious error message on monitor error.
    private int mErrorOverrunCnt = 0;
    private int mErrorOverrunMax = 5;
    private object mMsgLock      = null;
    private MonitorDataEventArg   mMonitorDataEventArg = null;

    private MonNewDataHandler     mDelegateNewData   = null;
    private MonMessageHandler     mDelegateMessage   = null;
    private MonPendingCntHandler  mDelegatePendingCnt= null;

    public BSTMonitor()
		{
      mDeleteEnabled        = false;
      mRequeryEnable        = false;
      mAppendEnable         = false;
      mRefreshEnable        = false;

      mIsMonitorMode      = true;
      mIsMonitorRT        = true;
      mIsMonitorRTState   = false;
      mIsMonitorStarted   = false;

      mTest               = true;
      mTestLastId         = 11;
      
      mLastTbl            = new DataTable();
      mMonTbl             = new DataTable();
      mDS                 = new DataSet();

      mGetDataLock        = new object();

      mMsgLock            = new object();

      mMonitorDataEventArg = new MonitorDataEventArg();

      if(!mTest)
        mMonitorDB            = new Timer(4000);
      else
        mMonitorDB            = new Timer(6000);

      mMonitorDB.Elapsed   += new ElapsedEventHandler(OnTimedEvent);

		}

    protected void Dispose(bool disposing)
    {
        if (disposing && mMonitorDB != null)
        {
              mMonitorDB.Enabled = false;
              mMonitorDB.Close();
              mMonitorDB.Dispose();
        }
    }

    // First column must contain an ID used to build the
    // comma seperated string
    // For example, if the table is -
    //      Identity  Name    Address     City
    //        1        John    222 Main    Littleton
    //        2        Bill    333 State   Billison
    // The return string will be
    //          ("1","2") 
    // If the first column is not "Identity" then specify a
    // a column name for idColName
    private string BuildManualWhereList(DataTable tbl, string idColName)
    {
      System.Text.StringBuilder str  = null;
      int idx = -1;

      if(tbl.Rows.Count > 0)
      {
        idx = tbl.Columns.IndexOf(idColName);
        if(idx != -1)
        {
          foreach(DataRow rd in tbl.Rows)
          {
            if(str == null)
            {
              str = new System.Text.StringBuilder();
              str.AppendFormat(" ('{0}'",Convert.ToString(rd[idx]).Replace("'", "''"));
            }
            else
              str.AppendFormat(",'{0}'",Convert.ToString(rd[idx]).Replace("'", "''"));
          }
          str.Append(") ");
          return(str.ToString());

        }
      }

      return(null);
    }
//
// IBSTier override functions.
//
    protected override void EstablishDataTiers()
    {
      if(mProviderMetalAccess != null)
      {
        mIGetMonitorDataSample = mProviderMetalAccess.GetMonitorSample();
        mIGen              = mProviderMetalAccess.GetGenPurpose();
        base.EstablishDataTiers();
      }
    }

    // Metals Demo
    protected override IBSTierSetup InvokeBSTierSetup()
    {
      return(null);
    }

    // This is an optional object that can be used for AdvancedAnalyst queries.
    // By default no ISetup object is created
    // Metals Demo
    protected override ISetupParams EstablishSetupParams()
    {
      mMonBrwParam = new MonitorBrowserParam();
      mISetupParams = mMonBrwParam;

      return(mISetupParams);
    }

    protected override ISetupParams EstablishSetupParams(Stream stream)
    {
      try
      {
        BinaryFormatter bFormatter = new BinaryFormatter();
        bFormatter.Binder = new SetupParamsBinder();
      
          mMonBrwParam = (MonitorBrowserParam)bFormatter.Deserialize(stream);
        if(mMonBrwParam == null)
          throw(new BSTierException("Failed reading Query Parameters"));
      }
      // Deserialization exceptions may be thrown for specific .NET Framework failures.
      catch(System.Runtime.Serialization.SerializationException exp)
      {
        throw(new BSTierException("Failed reading Query Parameters",exp));
      }
      catch(System.Reflection.TargetInvocationException exp)
      {
        throw(new BSTierException("Failed reading Query Parameters", exp));
      }
      catch(SystemException exp)
      {
        throw(new BSTierException("Failed reading Query Parameters",exp));
      }

    if(mMonBrwParam != null)
      mISetupParams = mMonBrwParam;

    return(mISetupParams);
    }

    // Get any IBSTier dependent session objects here.
    protected override void EstablishDepSessionObjects()
    {
    }

    // What Data Provider are we
    public override void EstablishProvider(DBConnection dbCon)
    {
      base.EstablishProvider (dbCon);

      mProviderMetalAccess = (ProviderMetalAccess)ProviderRef;
      
      // If there are no providers of this type found we can not
      // continue.
      if(mProviderMetalAccess == null)
        throw(new BSTierException("Failed to get a valid database provider"));
    }

    // Get the application info from the data tier.
    protected override DataSet GetData()
    {

        return(new DataSet());
    }

    // Apply any configure filters and put the valid results in the sample ID collection.
    private void ApplyFilters(ArrayList sampleIDs, int sampleIdIndex)
    {
      bool valid = true;
      GalneNia.Data.ColFilterList fl = mMonBrwParam.FilterList;

      string[] filterARR = fl.FilterColNames();
      if(filterARR != null)
      {
        foreach(string s in filterARR)
        {
          if(!mMonTbl.Columns.Contains(s))
          {
            valid = false;
            break;
          }
        }
        if(valid)
        {
          mDataView.Table = mMonTbl;
          try
          {
            string whereList = fl.BuildDataViewFilters();
            mDataView.RowFilter = whereList;
            if(mDataView.Count > 0)
            {
              for(int i=0;i < mDataView.Count; i++ )
              {
                sampleIDs.Add(mDataView[i][sampleIdIndex]);
              }
            }

          }
          catch(System.Data.EvaluateException exp)
          {
              ++mErrorOverrunCnt;
              if(mErrorOverrunCnt < mErrorOverrunMax)
                  SendMonitorMessage(new MonitorMsgEventArg("Monitor Filter - Invalid Expression " + exp.Message));

          }
          catch(System.Data.DataException exp)
          {
              ++mErrorOverrunCnt;
              if(mErrorOverrunCnt < mErrorOverrunMax)
                  SendMonitorMessage(new MonitorMsgEventArg("Monitor Filter - " + exp.Message));

          }
          catch(SystemException exp)
          {
              ++mErrorOverrunCnt;
              if(mErrorOverrunCnt < mErrorOverrunMax)
                  SendMonitorMessage(new MonitorMsgEventArg("Monitor Filter - " + exp.Message));
          }
          finally
          {
            mDataView.RowFilter = null;
            mDataView.Table = null;
          }
        }

      }
    }

    private void OnTimedEvent(object sender, ElapsedEventArgs e)
    {
      int id = -1;
      bool success = false;


      // Don't allow too many timer calls
      if(!mDataEvalInProgress && !mGetDataInProgress)
      {
        try
        {
          mDataEvalInProgress = true;

          // Get last row
          mLastTbl.Clear();
          id = mIGetMonitorDataSample.GetLastRow(mLastTbl, mISetupParams);
          if (mTest)
          {
            if (id == mLastProcID)
                mLastProcID = mTestLastId;

            mTestDBLastId = id;
            id = mLastProcID + 1;
          }
          if(id > mLastProcID)
          {
            mMonTbl.Clear();
            int recCnt = mIGetMonitorDataSample.GetDataRowRange(mMonTbl, mISetupParams, mLastProcID, id);
            mLastProcID = id;

            if(recCnt > 0 && mMonBrwParam != null && mMonTbl != null && mMonTbl.Rows.Count > 0)
            {

              int sId = mMonTbl.Columns.IndexOf("SampleID");  

              if(sId != -1)
              {
                // we want to get all the valid sample IDs that meet the specified criteria
                // and ignor the data returned from the server. then all we have to do is
                // get the data from the database with a valid criteria/filter that we create
                lock(mGetDataLock)
                {
                  // No filers -just get the SampleIDs
                  if(mDataView == null)
                  {
                    foreach(DataRow row in mMonTbl.Rows)
                      mMonBrwParam.SampleIDs.Add(row[sId]);
                  }
                  else
                  {
                    AddInUtils.TranslateSampleStatus(mMonTbl,0);
                    AddInUtils.TranslateSampleType(mMonTbl,0);
                    ApplyFilters(mMonBrwParam.SampleIDs,mMonTbl.Columns.IndexOf("SampleID"));
                  }
                }

                if(mDelegatePendingCnt != null && mRequestedSampleCnt > 1 && mMonBrwParam.SampleIDs.Count > mLastEvalSampleCnt)
                  mDelegatePendingCnt(new MonitorStatEventArg(mMonBrwParam.SampleIDs.Count));
              }
            }
          }
                
          mDataEvalInProgress = false;

        }
        catch(DataTierException exp)
        {
            ++mErrorOverrunCnt;
            mDataEvalInProgress = false;
            if(mErrorOverrunCnt < mErrorOverrunMax)
                SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting Monitor Data",exp)));
        }
        // Metals Demo
        catch(BSTierException exp)
        {
            ++mErrorOverrunCnt;
            mDataEvalInProgress = false;
            if(mErrorOverrunCnt < mErrorOverrunMax)
                SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting Monitor Data",exp)));
        }
        catch(SystemException exp)
        {
            ++mErrorOverrunCnt;
            mDataEvalInProgress = false;
            if(mErrorOverrunCnt < mErrorOverrunMax)
                SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting Monitor Data",exp)));
        }
      }
      
      if(!mDataEvalInProgress && !mGetDataInProgress && !mProcessingData && mMonBrwParam.SampleIDs.Count >= mRequestedSampleCnt)
      {
        mGetDataInProgress = true;
        mProcessingData = true;
        try
        {
            if(mDelegateNewData != null)
            {
                mErrorOverrunCnt = 0;
                if(!mIsMonitorRTState)
                {
                    lock(mGetDataLock)
                    {
                        success = GetMonitorData();
                        mGetDataInProgress = false;
                    }
                    mMonitorDataEventArg.Init(MonitorAcqType.Pending, false);
                    if(success)
                        mDelegateNewData(mMonitorDataEventArg);
                    mProcessingData = false;
                }
                else
                {
                  if(mDataSet.Tables.Count == 0)
                  {
                    AppendId = 0;
                    lock(mGetDataLock)
                    {
                          success = GetMonitorData();
                          mGetDataInProgress = false;
                    }

                    mMonitorDataEventArg.Init(MonitorAcqType.Pending, false);
                    if(success)
                      mDelegateNewData(mMonitorDataEventArg);
                    mProcessingData = false;
                  }
                  else
                  {
                    mMonitorDataEventArg.Init(MonitorAcqType.RT, true);
                    mDelegateNewData(mMonitorDataEventArg);
                        mProcessingData = false;
                  }
                }
                if(mTest)
                {
                    if (mTestDBLastId == mLastProcID)
                        mLastProcID = mTestLastId;
                }

            }
        }
        catch(DataTierException exp)
        {
            ++mErrorOverrunCnt;

            // Metals Demo - Also Delegates can only be invoked from main thread 
            // so invoke is needed if the defaulted db monitor is not STA but MTA.
            // using NUnit invoke /thread /apartment=STA
            if(mErrorOverrunCnt < mErrorOverrunMax)
                SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting Monitor Data",exp)));
        }
        // Metals Demo
        catch(BSTierException exp)
        {
            ++mErrorOverrunCnt;
            // Metals Demo - Also Delegates can only be invoked from main thread 
            // so invoke is needed if the defaulted db monitor is not STA but MTA.
            // using NUnit invoke /thread /apartment=STA
            if(mErrorOverrunCnt < mErrorOverrunMax)
                SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting Monitor Data",exp)));
        }
        catch(SystemException exp)
        {
            ++mErrorOverrunCnt;
            if(mErrorOverrunCnt < mErrorOverrunMax)
                SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting Monitor Data",exp)));
        }
        finally
        {
          mGetDataInProgress = false;
          mProcessingData = false;
        }
      }
      else
      {
        // Here we need to inform the user that we didn't get the requested
        // sample count for the specified period of time. This could be an
        // indicator of misconfigured server or a Monitor Only server.
        if(mMonBrwParam.SampleIDs.Count > mRequestedSampleCnt && mMonBrwParam.SampleIDs.Count > mLastEvalSampleCnt)
        {
            ++mErrorOverrunCnt;
            if(mErrorOverrunCnt < mErrorOverrunMax)
               SendMonitorMessage(new MonitorMsgEventArg(
                    String.Format("Requested sample count of {1} has been exceeded and could result in a processing delay. Samples pending - {0}.\nPossible causes - \n1. Something has interupted the processing of the last Monitor set of samples, such as a request for user input, or\n2. Another long-running LabSpeed operation was started in a different Session, such as loading a large number of samples.",
                    mMonBrwParam.SampleIDs.Count, mRequestedSampleCnt)));
        }

      }

      mLastEvalSampleCnt = mMonBrwParam.SampleIDs.Count;
    }

    // Pull data from the server.
    // This function is wrapped by a try block and exceptions are thrown
    // to the caller (TimerCallback).
    private bool GetMonitorData()
    {
    bool success = false;

      try
      {
        mDataSet = base.GetData();
        // Clear the pending collection.
        if(mMonBrwParam != null)
          mMonBrwParam.SampleIDs.Clear();
        success = true;
      }
      catch(DataTierException exp)
      {
        ++mErrorOverrunCnt;
        if(mErrorOverrunCnt < mErrorOverrunMax)
          SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting instrument Data",exp)));
      }
      catch(BSTierException exp)
      {
        ++mErrorOverrunCnt;
        if(mErrorOverrunCnt < mErrorOverrunMax)
          SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting instrument Data", exp)));
      }

      return(success);

    }

    protected void AddConstraint(DataSet ds, 
                                         string parentTable,
                                         string parentColumn,
                                         string childTable,
                                         string childColumn,
                                         string constraintName)
    {
        if(ds.Tables.Contains(parentTable) && ds.Tables.Contains(childTable))
        {
            if(!ds.Tables[childTable].Constraints.Contains(constraintName))
            {
                DataColumn parentCol = ds.Tables[parentTable].Columns[parentColumn];
                DataColumn childCol  = ds.Tables[childTable].Columns[childColumn];
                ForeignKeyConstraint cons = new ForeignKeyConstraint(constraintName,parentCol,childCol);
                ds.Tables[childTable].Constraints.Add(cons);
            }
        }

    }

    //
    // IMonitor (BSTierInterface) interface functions.
    //

    // Client provider polling call for new data.
    // If not new data is available and empty dataset is returned.
    // Under debug mode - make sure that this happens within the guidelines
    // set forth in LabSpeedSuite.doc.
    public bool GetMonitorDataUI()
    {
      bool stat = false;


      // status is not useful at this time
      AppendState();
      AppendSetup();
      ++AppendId;
      AppendDefault();

      DataTable tbl = null;

      lock(mGetDataLock)
      {
        stat = GetMonitorData();
        // This fetch appends to the session, so a failed one may have left part of the samples
        // there: they are not asked for again.
        if(!stat && mMonBrwParam != null)
          mMonBrwParam.SampleIDs.Clear();

        tbl = mDataSet.Tables["Samples"];

        if(tbl != null && tbl.Rows.Count > mMonitorRTSampleCount)
        {
            // Set constraint so that child records are deleted along when parent is deleted.
            if(tbl.Constraints.Count == 0 && mDataSet.Tables.Contains("Elements"))
            {
                AddConstraint(mDataSet,"Samples","SampleId","Elements","SampleId","SampleElements");
                if(mDataSet.Tables.Contains("Repeats"))
                    AddConstraint(mDataSet,"Samples","SampleId","Repeats","SampleId","SampleRepeats");                    
            }

            for(int i = tbl.Rows.Count - mMonitorRTSampleCount - 1; i >= 0; --i)
                tbl.Rows[i].Delete();

            mDataSet.AcceptChanges();
        }

        mGetDataInProgress = false;
        
      }

      return(stat);
                      
    }

    public bool GetMonitorDataPending()
    {
      bool stat = false;

      if(!mGetDataInProgress)
      {
        mGetDataInProgress = true;
        mProcessingData = true;
        if(mMonBrwParam.SampleIDs.Count > 0 && !mIsMonitorRTState)
        {
          try
          {
            lock(mGetDataLock)
            {
                mDataSet = base.GetData();
                // Clear the pending collection.
                if(mMonBrwParam != null)
                  mMonBrwParam.SampleIDs.Clear();
                mGetDataInProgress = false;
            }

            mMonitorDataEventArg.Init(MonitorAcqType.Pending, false);
            mDelegateNewData(mMonitorDataEventArg);
            mProcessingData = false;
            stat = true;
          }
          catch(DataTierException exp)
          {
              ++mErrorOverrunCnt;
              if(mErrorOverrunCnt < mErrorOverrunMax)
                  SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting instrument Data", exp)));
          }
          catch(BSTierException exp)
          {
              ++mErrorOverrunCnt;
              if(mErrorOverrunCnt < mErrorOverrunMax)
                  SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed getting instrument Data",exp)));
          }
          finally
          {
            mGetDataInProgress = false;
            mProcessingData = false;
          }
        }
        else
        {
          mGetDataInProgress = false;
          mProcessingData = false;
        }
      }

      return(stat);
    }

    // return the host (instrument server) object to the client
    public override object GetDepSessionObject()
    {
        return(this);
    }
 
    // Delegate for sending arriving data to the client. Client provided method.
    public bool SetNewDataDelegate(MonNewDataHandler newdata)
    {
      if(mDelegateNewData != null)
        return(false);

      mDelegateNewData = newdata;
      return(true);
    }

    // Delegate for sending messages to the client. Client provided method.
    public bool SetMessageDelegate(MonMessageHandler messageHandle)
    {
      if(mDelegateMessage != null)
        return(false);

      mDelegateMessage = messageHandle;
      return(true);
    }

    public bool SetPendingCntDelegate(MonPendingCntHandler cntHandler)
    {
      if(mDelegatePendingCnt != null)
        return(false);

      mDelegatePendingCnt = cntHandler;
      return(true);
    }

    // Monitor polling control calls.
    // Start
    public bool StartMonitoring()
    {

      try
      {
        if(mIGen != null)
        {
          mIGen.TestConnection();

          mMonTbl.Clear();

          mGetDataInProgress   = false;
          mDataEvalInProgress  = false;
          mProcessingData      = false;
          mErrorOverrunCnt     = 0;
          mLastEvalSampleCnt   = 0;

          if(mResetDataSet)
            mDataSet = new DataSet();

          // Next ResetDataSet operation MUST be initiated after a SetupMonitor
          mResetDataSet = true;

          mIGetMonitorDataSample.ClearSQLStatments();
          int id = mIGetMonitorDataSample.GetLastRow(mMonTbl, mISetupParams);
          if(id != -1)
            mLastProcID = id;

          if(mTest)
            mLastProcID = mTestLastId;

          if(mMonBrwParam != null)
            mMonBrwParam.SampleIDs.Clear();

          mMonitorDB.Enabled = true;           
        }
      }
      catch(DataTierException exp)
      {
        if(mDelegateMessage != null)
          SendMonitorMessage(new MonitorMsgEventArg(
            new BSTierException("Database Test Connection failure, Make sure SQL Server is running and there are no network problems", exp)));

      }
      finally
      {
        mIsMonitorStarted = mMonitorDB.Enabled;
      }
      return(mMonitorDB.Enabled);
    }

    // Stop
    public bool StopMonitoring()
    {
      mMonitorDB.Enabled = false;
      mIsMonitorStarted = false;
      return(mMonitorDB.Enabled);
    }
    // GetStatus
    public bool MonitorStatus()
    {
      mIsMonitorStarted = mMonitorDB.Enabled;
      return(mMonitorDB.Enabled);
    }

    // Set my internal monitor polling protocol.
    public void SetupMonitor(bool isMonRT, int interval, int sampleCnt)
    {
      mMonitorDB.Interval = (interval * 1000);
      mIsMonitorRTState    = isMonRT;
      if(!mIsMonitorRTState)
      {
        mRequestedSampleCnt = sampleCnt;
        if(mAcquisitionType == BSTier.AcquisitionType.RT)
          mAcquisitionType = BSTier.AcquisitionType.FIFO;
      }
      else
      {
        mRequestedSampleCnt = 1;
        mMonitorRTSampleCount = sampleCnt;
      }

      mDataView = null;

      // Create the filter dataview if any exist
      if(mMonBrwParam.FilterList != null && mMonBrwParam.FilterList.Count > 0)
        mDataView = new System.Data.DataView();

    }

    // Passed from LabSpeed in the Loaded Method
    public void SetupMonitor(bool isMonRT, int interval, int sampleCnt, object monParams)
    {
      bool retDataSet = true;
      if(bool.TryParse(monParams.ToString(),out retDataSet))
        mResetDataSet = retDataSet;
      // Setup
      SetupMonitor(isMonRT, interval, sampleCnt);
    }

    // User has choose to enter a query against the database
    // to be prefix to the monitor eval.
    //
    // Return true if the user enters a query and exits.
    // Return false if the user cancels out.
    // Metals Demo
    public bool SetupMonitorQuery()
    {
      MonitorBrowserDlg dlg = new MonitorBrowserDlg(this, mISetupParams, this);
      mSaveBrwParams = new MemoryStream();
      mMonBrwParam.Save(mSaveBrwParams);
      // Get a copy of the current list in case the user cancels.
      dlg.FilterList = mMonBrwParam.FilterList;
      dlg.ShowDialog();

      bool changed = dlg.GetChangeStatus();
      dlg.Dispose();
      // We must restore the configuration back to where it started since the
      // configuration was changed during the browser session, unless the
      // user applys the changes.
      if(!changed)
      {
          if(mSaveBrwParams != null && mSaveBrwParams.Length > 0)
          {
              try
              {
                  mSaveBrwParams.Position = 0;
                  BaseISetupParams = EstablishSetupParams(mSaveBrwParams);
              }
              catch(BSTierException exp)
              {
                  ++mErrorOverrunCnt;
                  mDataEvalInProgress = false;
                  if(mErrorOverrunCnt < mErrorOverrunMax)
                      SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed restoring Monitor browser parameters",exp)));
              }
              catch(SystemException exp)
              {
                  ++mErrorOverrunCnt;
                  mDataEvalInProgress = false;
                  if(mErrorOverrunCnt < mErrorOverrunMax)
                      SendMonitorMessage(new MonitorMsgEventArg(new BSTierException("Failed restoring Monitor browser parameters",exp)));
              }
              finally
              {
                  if(mSaveBrwParams != null)
                  {
                      mSaveBrwParams.Close();
                      mSaveBrwParams = null;
                  }
              }
          }
      }

      if(mSaveBrwParams != null)
      {
          mSaveBrwParams.Close();
          mSaveBrwParams = null;
      }

      return(changed);

    }

    // Have to send a message from inside the monitor callback.
    protected void SendMonitorMessage(MonitorMsgEventArg evArg)
    {
      if(mDelegateMessage != null)
      {
        lock(mMsgLock)
        {
          mDelegateMessage(evArg);
        }
      }
    }

    public override void AddMonitorMessage(string msg)
    {
        MonitorMsgEventArg arg = new MonitorMsgEventArg(msg);

        SendMonitorMessage(arg);
    }

    public override void AddMonitorSampleStatus(string msg)
    {
        MonitorMsgEventArg arg = new MonitorMsgEventArg(msg,true);

        SendMonitorMessage(arg);
    }

    public void MonitorDispose()
    {
        Dispose(true);
    }
    public void MonitorBrowser(DataSet ds)
    {
        // dummy
    }

    public void MonitorSaveBrParams(DataSet ds)
    {
        if(mMonBrwParam.FilterList != null && mMonBrwParam.FilterList.Count == 0)
            mMonBrwParam.DeleteFilterList();
    }

    public MonitorType GetMonitorType
    {
        get{return(MonitorType.Evaluator);}
    }

    public object GetAddInProperties()
    {
        return(null);
    }

  }
}
