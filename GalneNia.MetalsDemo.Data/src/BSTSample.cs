/*
 * Builds and fills the DataSet behind a sample browser for metals analysis results, working
 * through a provider that hands out data-tier accessors for samples, elements, repeats and a
 * monitor of the latest rows. Setup parameters, either freshly created or deserialized from a
 * stream, steer every fetch: GetData always loads samples, adds elements and repeats only when the
 * parameters ask for them, and links the tables with relations. EstablishProvider must run before
 * EstablishDataTiers, because the accessors are taken from the provider and stay null until then.
 * Refresh works incrementally by tracking the last monitored row ID across calls and re-running
 * GetData for the sample IDs found since then.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Data;
using System.Reflection;

using Welbeto.DatabaseTypes;
using Welbeto.WelbetoExceptions;
using Welbeto.TPDataTier;
using Welbeto.TPDBConnection;
using Welbeto.Utility;
using Welbeto.UtilsCalc;

using Sherpa.DataTierInterface;
using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;

namespace GalneNia.MetalsDemo.Data
{
	public class BSTSample : BSTier
	{
		/// <summary>
		/// Created in EstablishProvider; every accessor and the monitor come from it.
		/// </summary>
		private ProviderMetalAccess mProviderMetalAccess;
		
		/// <summary>
		/// These three stay null until EstablishDataTiers runs with a provider present; GetData and
		/// GetBrowserData call them without a null check.
		/// </summary>
		private IGetData mIGetDataSample;
		private IGetData mIGetDataElements;
		private IGetData mIGetDataRepeats;
		
		/// <summary>
		/// Set by either EstablishSetupParams overload; GetData, GetRefreshData and
		/// RefreshSetupParams cast it to SampleBrowserParam, so any other type makes them throw
		/// InvalidCastException.
		/// </summary>
		protected ISetupParams mISetupParams = null;

		/// <summary>
		/// Column from which BuildSampleIDList reads sample IDs when refresh rows are turned into a
		/// query list.
		/// </summary>
		protected string mIdColName = "SampleID";
		private Random mRand = null;
		private StatsCalc mStatsCalc = null;
		/// <summary>
		/// Last monitored row ID seen; -1 means no baseline yet, and GetRefreshData then only
		/// records one and returns null.
		/// </summary>
		protected int mRefreshLastID = -1;
		/// <summary>
		/// Row counts that the tables held before the current fetch; GetData resets them to zero
		/// and passes the samples count as the starting row to the translation helpers.
		/// </summary>
		protected int mStartingSamplesRow = 0;
		protected int mStartingElementRow = 0;
		protected int mStartRepeatsRow = 0;

		public BSTSample()
		{
			// Capability flags read by the base tier: deletion is off, while requery, append and
			// refresh are on.
			mDeleteEnabled = false;
			mRequeryEnable = true;
			mAppendEnable = true;
			mRefreshEnable = true;
			mIsNewAddInViews = false;
			mAddInViewAssem = "GalneNiaMetalsDemoView";
		}

		protected override Provider ProviderRef
		{
			get { return this.mProviderMetalAccess; }
		}

		private void InitSampleTable(DataSet ds)
		{
			// Returning early lets requery and append reuse a table that already holds rows.
			if (ds.Tables.Contains("Samples") == true)
				return;
			DataTable samplesTable = ds.Tables.Add("Samples");
			DataColumn column = null;
			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.AllowDBNull = true;
			column.ColumnName = "SampleName";
			samplesTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.DateTime");
			column.AllowDBNull = true;
			column.ColumnName = "AcquireDate";
			samplesTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.AllowDBNull = true;
			column.ColumnName = "Method";
			samplesTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.AllowDBNull = true;
			column.ColumnName = "ResultType";
			samplesTable.Columns.Add(column);

			column = new DataColumn();
			column.DataType = System.Type.GetType("System.String");
			column.AllowDBNull = true;
			column.ColumnName = "SampleStatus";
			samplesTable.Columns.Add(column);
		}

		private void InitElementsTable(DataSet dataSet)
		{
			if (dataSet.Tables.Contains("Elements"))
				return;

			DataTable elementsTable = dataSet.Tables.Add("Elements");
			// These columns must exist before GetSessionData fills the table; CreateRepeats reads
			// SampleID and ElemID from it too.
			elementsTable.Columns.Add(new DataColumn("Element", System.Type.GetType("System.String")));
			elementsTable.Columns.Add(new DataColumn("Results", System.Type.GetType("System.Double")));
			elementsTable.Columns.Add(new DataColumn("Units", System.Type.GetType("System.String")));
			elementsTable.Columns.Add(new DataColumn("StdDeviation", System.Type.GetType("System.Double")));
			elementsTable.Columns.Add(new DataColumn("RSD", System.Type.GetType("System.Double")));
			elementsTable.Columns.Add(new DataColumn("CalibFlag", System.Type.GetType("System.String")));
			elementsTable.Columns.Add(new DataColumn("RptResults", System.Type.GetType("System.String")));
		}

		private void InitRepeatsTable(DataSet dataSet)
		{
			if (dataSet.Tables.Contains("Repeats"))
				return;

			DataTable repeatsTable = dataSet.Tables.Add("Repeats");
			repeatsTable.Columns.Add(new DataColumn("RepeatNum", typeof(string)));
			repeatsTable.Columns.Add(new DataColumn("Element", typeof(string)));
			repeatsTable.Columns.Add(new DataColumn("Results", typeof(double)));
			repeatsTable.Columns.Add(new DataColumn("Units", typeof(string)));
			repeatsTable.Columns.Add(new DataColumn("RptResults", typeof(string)));
		}

		/// <summary>
		/// Fills repResults with numReps simulated repeats whose mean equals avg. The first
		/// numReps-1 values are scattered around avg and the last one absorbs the remainder.
		/// Example with avg 1.0 and numReps 3: draws of 100 and -50 give 1.01 and 0.995, summing to
		/// 2.005, so the last value is 3.0 - 2.005 = 0.995. numReps must be at least 1, since 0
		/// indexes -1, and the array must hold numReps items.
		/// </summary>
		private void GenRepeats(double avg, double[] repResults, int numReps)
		{
			if (mRand == null)
			{
				// A fixed seed means one instance produces the same sequence of values each time.
				Int16 seed = 123;
				this.mRand = new Random(seed);
			}

			// Random.Next excludes its upper bound, so the draw falls in -150..149, which becomes
			// a spread of about plus or minus 1.5 percent after both divisions by 100. Averages
			// above 2.0 narrow this to 0.5 percent, and averages below 0.015 widen it to 3.5
			// percent.
			int maxPct = 150;
			int minPct = -150;
			if (avg > 2.0)
			{
				maxPct = 50;
				minPct = -50;
			}
			else if (avg < 0.015)
			{
				maxPct = 350;
				minPct = -350;
			}
			double devPct = 0.0;
			int myRndNum;
			double runningAvg = 0.0;

			for (int i = 0; i < (numReps - 1); i++)
			{
				myRndNum = this.mRand.Next(minPct, maxPct); 
				devPct = (double)myRndNum / 100.0;
				repResults[i] = avg + ((avg * devPct) / 100.0);
				runningAvg += repResults[i];
			}
			// The last repeat is set so that the total equals avg * numReps; with wide spreads it
			// can land far from avg.
			repResults[numReps-1] = (avg * numReps) - runningAvg;
		}
		
		protected override void EstablishDataTiers()
		{
			if (this.mProviderMetalAccess != null)
			{
				this.mIGetDataSample = this.mProviderMetalAccess.GetSample();
				this.mIGetDataElements = this.mProviderMetalAccess.GetElements();
				this.mIGetDataRepeats = this.mProviderMetalAccess.GetRepeats();
			}
		}

		protected override IBSTierSetup InvokeBSTierSetup()
		{
			return new SampleBrowserDlg(this, mISetupParams);
		}

		protected override ISetupParams EstablishSetupParams()
		{
			mISetupParams = new SampleBrowserParam();
			return mISetupParams;
		}

		/// <summary>
		/// Restores parameters saved as a binary stream, with a custom binder resolving the types.
		/// Every recognised failure, including a null result, is rethrown as BSTierException with
		/// the same message, and the cause is attached as the inner exception where there is one.
		/// </summary>
		protected override ISetupParams EstablishSetupParams(Stream stream)
		{
			SampleBrowserParam myParams = null;

			try
			{
				System.Runtime.Serialization.Formatters.Binary.BinaryFormatter myBinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
				myBinaryFormatter.Binder = new SetupParamsBinder();
				myParams = (SampleBrowserParam)myBinaryFormatter.Deserialize(stream);
				if (myParams != null)
				{
					// Stored only on success, so a failed read leaves earlier parameters in place.
					mISetupParams = myParams;
				}
				else
				{
					throw new BSTierException("Failed reading Query Parameters");
				}
			}
			catch (System.Runtime.Serialization.SerializationException ex)
			{
				throw new BSTierException("Failed reading Query Parameters", ex);
			}
			catch (TargetInvocationException ex)
			{
				throw new BSTierException("Failed reading Query Parameters", ex);
			}
			catch (SystemException ex)
			{
				throw new BSTierException("Failed reading Query Parameters", ex);
			}
			return mISetupParams;
		}

		/// <summary>
		/// Established dependents to the QP to fetch data.  Dependents could be as simple
		/// as an Enum or a Collection to more involved such as BSTier based DataSets or
		/// event other Session Data Objects
		/// </summary>
		protected override void EstablishDepSessionObjects()
		{
			return;
		}

		/// <summary>
		/// Format the repeat values using Display resolution.  AddIn dialog is responsible
		/// for converting to DB resolution for requery.
		/// </summary>
		private void FormatRepeatResults(DataSet dataSet)
		{
			// A missing table or column is skipped rather than treated as an error.
			if (dataSet.Tables.Contains("Repeats"))
			{
				DataTable repeats = dataSet.Tables["Repeats"];
				int resultsCol = repeats.Columns.IndexOf("Results");
				int rptResultsCol = repeats.Columns.IndexOf("RptResults");

				if ((resultsCol != -1) && (rptResultsCol != -1))
				{
					double myResults;
					foreach (DataRow repRow in repeats.Rows)
					{
						myResults = Convert.ToDouble(repRow[resultsCol]);
						// The value is rounded to four decimals and then stored in the string
						// column RptResults.
						repRow[rptResultsCol] = Convert.ToDouble(Utils.FormatDouble(myResults, 4));
					}
				}
			}
		}

		/// <summary>
		/// Adds a Repeats table with its own auto-numbered RepeatID and fills it from the simulated
		/// repeats of each element row, three per element. It then writes that element's
		/// StdDeviation and RSD back. Tables.Add throws if Repeats already exists, and an Elements
		/// table without SampleID or ElemID gives index -1, which throws when the row is read.
		/// </summary>
		private void CreateRepeats(DataSet dSet)
		{
			DataTable repeatsTable = dSet.Tables.Add("Repeats");
			int repNumCol = repeatsTable.Columns.Add("RepeatNum", typeof(string)).Ordinal;
			int elemNameCol = repeatsTable.Columns.Add("Element", typeof(string)).Ordinal;
			int elemResCol = repeatsTable.Columns.Add("Results", typeof(double)).Ordinal;
			int elemUnitCol = repeatsTable.Columns.Add("Units", typeof(string)).Ordinal;
			int rptResultsCol = repeatsTable.Columns.Add("RptResults", typeof(string)).Ordinal;
			int sampleIDCol = repeatsTable.Columns.Add("SampleID", typeof(int)).Ordinal;
			int elemIDCol = repeatsTable.Columns.Add("ElemID", typeof(int)).Ordinal;

			DataColumn c = new DataColumn("RepeatID", typeof(int));
			c.AutoIncrement = true;
			c.AutoIncrementStep = 1;
			c.AutoIncrementSeed = 1;
			repeatsTable.Columns.Add(c);

			DataTable elementsTable = dSet.Tables["Elements"];
			int elemNameIndex = elementsTable.Columns.IndexOf("Element");
			int resultsIndex = elementsTable.Columns.IndexOf("Results");
			int unitsIndex = elementsTable.Columns.IndexOf("Units");
			int sampleIDIndex = elementsTable.Columns.IndexOf("SampleID");
			int elemIDIndex = elementsTable.Columns.IndexOf("ElemID");
			int stdDevCol = elementsTable.Columns.IndexOf("StdDeviation");
			int rsdCol = elementsTable.Columns.IndexOf("RSD");

			int numRepeats = 3;
			DataRow newRow;
			double avg;
			double[] myResults = new double[numRepeats];
			int displayResDecimal = 4;
			int displayResAvg = 4;
			int tempDec = 6;

			foreach (DataRow elementsRow in elementsTable.Rows)
			{
				// The element's stored Results value serves as the mean that the repeats are
				// spread around.
				avg = (double)elementsRow[resultsIndex];

				GenRepeats(avg, myResults, numRepeats);

				for (int i = 0; i < numRepeats; i++)
				{
					newRow = repeatsTable.NewRow();

					// The integer is converted to text because RepeatNum is a string column.
					newRow[repNumCol] = (i + 1);
					newRow[sampleIDCol] = elementsRow[sampleIDIndex];
					newRow[elemIDCol] = elementsRow[elemIDIndex];
					newRow[elemNameCol] = elementsRow[elemNameIndex];
					newRow[elemUnitCol] = elementsRow[unitsIndex];
					newRow[elemResCol] = myResults[i];
					repeatsTable.Rows.Add(newRow);
				}

				if (mStatsCalc == null)
					mStatsCalc = new StatsCalc();
				mStatsCalc.SetData(myResults, numRepeats);

				// Very small deviations below 0.0001 get six decimals so they do not round to zero
				// at four.
				displayResDecimal = ( (mStatsCalc.StdDev < 0.0001) ? tempDec : 4);
				elementsRow[stdDevCol] = Utils.FormatDouble(mStatsCalc.StdDev, displayResDecimal);
				elementsRow[rsdCol] = Utils.FormatDouble(mStatsCalc.RSD, displayResAvg);
			}
		}

		protected override DataSet GetData()
		{
			DataSet dataSet;
			mStartingSamplesRow = 0;
			mStartingElementRow = 0;
			mStartRepeatsRow = 0;

			// Fresh acquisitions start a new DataSet. The Ex variants extend the session's
			// existing one and record its row counts first, so later steps can tell the new rows
			// from the old.
			if (this.mAcquisitionType == AcquisitionType.AcquireSamples ||
				this.mAcquisitionType == AcquisitionType.AcquireSamplesAuxData ||
				this.mAcquisitionType == AcquisitionType.AppendSamples)
			{
				dataSet = new DataSet();
				this.InitSampleTable(dataSet);
			}
			else if (this.mAcquisitionType == AcquisitionType.RequerySamplesEx ||
				this.mAcquisitionType == AcquisitionType.AppendSamplesEx)
			{
				if (mDataSet == null)
					throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");

				dataSet = this.mDataSet;
				if(dataSet.Tables.Contains("Samples"))
					mStartingSamplesRow = dataSet.Tables["Samples"].Rows.Count;
				if(dataSet.Tables.Contains("Elements"))
					mStartingElementRow = dataSet.Tables["Elements"].Rows.Count;
				if(dataSet.Tables.Contains("Repeats"))
					mStartRepeatsRow = dataSet.Tables["Repeats"].Rows.Count;
			}
			else
			{
				throw new BSTierException("Invalid or unsupported Data acquisition request for current Session");
			}
			
			try
			{
				this.mIGetDataSample.GetSessionData(dataSet, this.mISetupParams);
				AddInUtils.TranslateSampleStatus(dataSet, mStartingSamplesRow);
				AddInUtils.TranslateSampleType(dataSet, mStartingSamplesRow);

				//Get the related session data for Session Browser Setup
				SampleBrowserParam param = (SampleBrowserParam) this.mISetupParams;
				// Elements are fetched only after samples are in place, because the relation needs
				// the Samples parent table, and repeats in turn hang off Elements.
				if (param.GetElements == true)
				{
					InitElementsTable(dataSet);
					this.mIGetDataElements.GetSessionData(dataSet, this.mISetupParams);
					AddRelation(dataSet, "Samples", "SampleId",  //parent
									"Elements", "SampleId",  //child link column
									"Elements", false);
				}

				if (param.GetRepeats == true)
				{
					InitRepeatsTable(dataSet);
					this.mIGetDataRepeats.GetSessionData(dataSet, this.mISetupParams);
					FormatRepeatResults(dataSet);
					AddRelation(dataSet, "Elements", "ElemID", 
									"Repeats", "ElemID", 
									"Repeats", false);
				}

				//Refresh ids can only be loaded on IsRefreshNewSamplesState.  This flag
				//is loaded onto the sample browser setup when the method RefreshSetupParams is
				//invoked.  If this flag ever changes within Sample Browser itself then we
				//need to readjust adding the refresh ids.
				if (param.IsRefreshNewSamplesState == true && 
					this.mAcquisitionType != AcquisitionType.AppendSamples)
				{
					DataTable monitorDataTable = new DataTable();
					IGetDataMonitor monitorAccess = this.mProviderMetalAccess.GetMonitorSample();
					mRefreshLastID = monitorAccess.GetLastRow(monitorDataTable, this.mISetupParams);  
				}

			}
			catch (DataTierException ex)
			{
				throw new BSTierException("Failed getting Session Data", ex);
			}

			return dataSet;
		}

		public override void EstablishProvider (DBConnection dbCon )
		{
			// Every provider is a ProviderMetalAccess; the connection argument is not used here.
			this.mProviderMetalAccess = new ProviderMetalAccess(); 

			if (this.mProviderMetalAccess == null)
			{
				throw new BSTierException("Failed to get a valid database provider");
			}
		}

		public override DataSet GetBrowserData()
		{
			DataSet dataSet = new DataSet();
			InitSampleTable(dataSet);
			try
			{
				// The browser list always starts from an empty DataSet and translates from row 0,
				// unlike GetData, which may extend the session's existing DataSet.
				this.mIGetDataSample.GetBrowserData(dataSet, this.mISetupParams);
				AddInUtils.TranslateSampleStatus(dataSet, 0);
				AddInUtils.TranslateSampleType(dataSet, 0);
			}
			catch (DataTierException ex)
			{
				throw new BSTierException("Failed getting Browser Data", ex);
			}
			return dataSet;
		}

		/// <summary>
		/// Returns new session data for a refresh, or null when there is nothing to add. When
		/// refresh-new-samples mode is off, the whole browser list is reloaded for the reset date
		/// range. When it is on, only rows added since mRefreshLastID are read, and the first call
		/// in that mode just records the baseline.
		/// </summary>
		protected override DataSet GetRefreshData()
		{			
			DataTable monitorTable = null;
			IGetDataMonitor monitorAccess = this.mProviderMetalAccess.GetMonitorSample();

			if (mISetupParams != null)
			{
				SampleBrowserParam param = (SampleBrowserParam)mISetupParams;
				//populate current browser, this will be the first time in or if flag
				//has been loaded with false
				if (param.IsRefreshNewSamplesState == false)
				{
					//reset current range dates
					param.InitRefreshStartEndDates();	
					DataSet dataSet = GetBrowserData();
					monitorTable = dataSet.Tables["Samples"];
				}
				else
				{
					//first local last id
					if (mRefreshLastID == -1)
					{
						DataTable dtChkId = new DataTable();
						mRefreshLastID = monitorAccess.GetLastRow(dtChkId, this.mISetupParams);  
						return null;
					}

					//fetch since last time
					monitorTable = new DataTable();
					DataTable checkLastId = new DataTable();					
					int newLastIDNumber =  monitorAccess.GetLastRow(checkLastId, this.mISetupParams);

					//back up a few rows and try again
					mRefreshLastID = mRefreshLastID - 3;
					if (newLastIDNumber > mRefreshLastID)
					{
						int rowsFetched = monitorAccess.GetDataRowRange(monitorTable, mISetupParams, mRefreshLastID, newLastIDNumber);
						if (rowsFetched > 0)						
							mRefreshLastID = newLastIDNumber;
					}
				}				

				if (monitorTable != null && monitorTable.Rows.Count > 0)
				{
					param.SampleIDs = AddInUtils.BuildSampleIDList(monitorTable, mIdColName);
					if (param.SampleIDs != null && param.SampleIDs.Count > 0)
					{
						// GetData runs with SampleIDs now set on the parameters, so the follow-up
						// query covers just these samples.
						return GetData() ;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Takes a baseline last-row ID only on the change from refresh-new-samples off to on. The
		/// state is read before the base call because that call may reload the parameters.
		/// </summary>
		public override bool RefreshSetupParams(string templateName)
		{
			//save off for comparison
			SampleBrowserParam sampParam = (SampleBrowserParam)this.mISetupParams;
			bool startRefreshState = sampParam.IsRefreshNewSamplesState;

			bool ret = base.RefreshSetupParams(templateName);

			//check for first time refresh state is set
			if (ret == true && sampParam.IsRefreshNewSamplesState == true && startRefreshState == false)
			{
				DataTable checkLastId = new DataTable();
				IGetDataMonitor monitorAccess = this.mProviderMetalAccess.GetMonitorSample();
				mRefreshLastID = monitorAccess.GetLastRow(checkLastId, this.mISetupParams);  
			}

			return ret;
		}

		public override ProviderType[] GetProviderList()
		{
			ProviderType[] oDbTypeList = new ProviderType[1];

			// SQL Server through SqlClient is the only provider type offered.
			oDbTypeList[0] = ProviderType.SqlClient;

			return (oDbTypeList);
		}

		public override void TestConnection()
		{
			IGenPurpose igp = this.mProviderMetalAccess.GetGenPurpose();

			try
			{
				igp.TestConnection();
			}
			catch (DataTierException ex)
			{
				// Only the message is kept; the data-tier exception is not attached as an inner
				// exception.
				throw new BSTierException(ex.Message);
			}

		}
	}
}
