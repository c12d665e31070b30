/*
 * Holds the query criteria for a sample browser session and serializes them under custom keys. The
 * date range and the method, specification and status lists feed AccessSample.GetBrowserData,
 * while ManualWhereList carries the SQL IN-list that AccessSample.GetSessionData builds and
 * AccessElement and AccessRepeat read. GetObjectData and the protected constructor must write and
 * read the same keys; the where-list strings are not among them, so they are null after loading
 * until rebuilt.
 */
using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;


using Sherpa.BSTierInterface;
using Sherpa.SherpaBSTier;
using Sherpa.DataTierInterface;
using Welbeto.WelbetoExceptions;

using GalneNia.Data;

namespace GalneNia.MetalsDemo.Data
{
	[Serializable]
	public class SampleBrowserParam : BrowserParam, ISerializable
	{
		#region (Variables)

		private ArrayList mQualityNames;
		private ArrayList mSampleStatusIds;
		private ArrayList mMethodNames;
		private DateTimeParams mDateTimeParams;

		/// <summary>
		/// IN-list text set by AccessSample.GetSessionData; while it is null the repeat loader
		/// skips its query and the element update writes nothing.
		/// </summary>
		private string mManualWhereList;
		private string mRepeatWhereList;

		/// <summary>
		/// Written as SampleBrowserVersion; the deserializing constructor reads that entry but does
		/// not use its value.
		/// </summary>
		private int mVersion = 1;
		private bool mGetElements = true;
		private bool mGetRepeats = true;

		#endregion

		public SampleBrowserParam()
		{
			mDateTimeParams = new DateTimeParams();
			mQualityNames = new ArrayList();
			mSampleStatusIds = new ArrayList();
			mMethodNames = new ArrayList();
		}

		/// <summary>
		/// GetRepeats is read with GetBoolean, which throws if the entry is absent, while
		/// GetElements is optional. The status list is stored under the key SampleStyleIds on both
		/// sides, so renaming one side breaks loading of saved queries.
		/// </summary>
		protected SampleBrowserParam(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
			info.GetValue("SampleBrowserVersion", typeof(int));
			mMethodNames = (ArrayList)info.GetValue("MethodNames", typeof(ArrayList));
			mQualityNames = (ArrayList)info.GetValue("QualityNames", typeof(ArrayList));
			mSampleStatusIds = (ArrayList)info.GetValue("SampleStyleIds", typeof(ArrayList));

			// A fresh DateTimeParams is built and filled from the same info, matching SaveItems in
			// GetObjectData.
			mDateTimeParams = new DateTimeParams();
			mDateTimeParams.LoadItems(info);
			mGetRepeats = info.GetBoolean("GetRepeats");
			// A query saved without GetElements keeps the default.
			foreach(SerializationEntry entry in info)
				if(entry.Name == "GetElements")
					mGetElements = (bool)entry.Value;
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			base.GetObjectData(info, ctxt);
							
			info.AddValue("SampleBrowserVersion", mVersion);

			info.AddValue("MethodNames", mMethodNames);
			info.AddValue("QualityNames", mQualityNames);
			info.AddValue("SampleStyleIds", mSampleStatusIds);
			mDateTimeParams.SaveItems(info);
			info.AddValue("GetRepeats", mGetRepeats);
			info.AddValue("GetElements", mGetElements);
		}

		#region Get/Set Properties

		public DateTimeParams RefDateTimeParams
		{
			get{ return mDateTimeParams;}
		}

		public void InitStartEndDates()
		{
			mDateTimeParams.InitStartEndDate();
			StartDate = mDateTimeParams.StartDate;
			EndDate = mDateTimeParams.EndDate;
		}

		/// <summary>
		/// The dates change only when a refresh range exists and its InitStartEndDate returns true;
		/// otherwise the previous range stays.
		/// </summary>
		public void InitRefreshStartEndDates()
		{
			if(RefDateTimeRefreshParams != null)
			{
				if(RefDateTimeRefreshParams.InitStartEndDate())
				{
					StartDate = RefDateTimeRefreshParams.StartDate;
					EndDate = RefDateTimeRefreshParams.EndDate;
				}
			}
		}

		public bool GetElements
		{
			get{return mGetElements;}
			set{mGetElements = value;}
		}

		public bool GetRepeats
		{
			get{return mGetRepeats;}
			set{mGetRepeats = value;}
		}

		public ArrayList QualityList
		{
			get{return mQualityNames;}
			set{mQualityNames = value;}
		}

		public ArrayList SampleStatusIdList
		{
			get{return mSampleStatusIds;}
			set{mSampleStatusIds = value;}
		}

		public ArrayList MethodList
		{
			get{return mMethodNames;}
			set{mMethodNames = value;}
		}

		public string ManualWhereList
		{
			get{return mManualWhereList;}
			set{mManualWhereList = value;}
		}

		public string RepeatWhereList
		{
			get{return mRepeatWhereList;}
			set{mRepeatWhereList = value;}
		}

		public int SmplStatusPropCount()
		{
			int rtn = 0;
			if(mSampleStatusIds != null)
				rtn = mSampleStatusIds.Count;
			return rtn;
		}

		/// <summary>
		/// Unlike the count methods, the Clear and Add helpers assume the list is not null, as it
		/// is after construction; a null assigned through the setter makes them throw.
		/// </summary>
		public void SmplStatusPropClear()
		{
			mSampleStatusIds.Clear();
		}

		/// <summary>
		/// Names that AddInUtils.SmplStatusToInt maps to -1 are dropped without notice, so the list
		/// holds only converted int IDs.
		/// </summary>
		public void SmplStatusPropAdd(string typename)
		{
			int id = AddInUtils.SmplStatusToInt(typename);
			if(id != -1)
				mSampleStatusIds.Add(id);
		}

		public string[] SmplStatusPropList()
		{
			string[] list = new string[mSampleStatusIds.Count];

			int i = 0;
			// The foreach unboxes each entry to int, so the list must hold ints only, as
			// SmplStatusPropAdd ensures.
			foreach(int id in mSampleStatusIds)
			{
				list[i++] = AddInUtils.SmplStatusToString(id);
			}
			return list;
		}

		public int[] SmplStatusPropIDList()
		{
			int[] list = new int[mSampleStatusIds.Count];

			int i = 0;
			foreach(int id in mSampleStatusIds)
			{
				list[i++] = id;
			}
			return list;
		}

		/// <summary>
		/// Maps 1 to 4 and 7 to 1; every other ID, including ones that may already be valid,
		/// becomes -1.
		/// </summary>
		private int ConvertV1StatusToV2Status(int statusID)
		{
			int retID = statusID;
			switch(statusID)
			{
				case 1:
					retID = 4;
					break;
				case 7:
					retID = 1;
					break;
				default:
					retID = -1;
					break;
			}
			return retID;
		}

		public int MethodPropCount()
		{
			int rtn = 0;
			if(mMethodNames != null)
				rtn = mMethodNames.Count;
			return rtn;
		}

		public void MethodPropClear()
		{
			mMethodNames.Clear();
		}

		public void MethodPropAdd(string method)
		{
			mMethodNames.Add(method);
		}

		public string[] MethodPropList()
		{
			string[] list = new string[mMethodNames.Count];

			int i = 0;
			foreach(string method in mMethodNames)
			{
				list[i++] = method;
			}
			return list;
		}

		public int QualityPropCount()
		{
			int rtn = 0;
			if(mQualityNames != null)
				rtn = mQualityNames.Count;
			return rtn;
		}

		public void QualityPropClear()
		{
			mQualityNames.Clear();
		}

		public void QualityPropAdd(string quality)
		{
			mQualityNames.Add(quality);
		}

		public string[] QualityPropList()
		{
			string[] list = new string[mQualityNames.Count];

			int i = 0;
			foreach(string quality in mQualityNames)
			{
				list[i++] = quality;
			}
			return list;
		}

		public int SmplIDPropCount()
		{
			int rtn = 0;
			if(mSampleStatusIds != null)
			{
				rtn = SampleIDs.Count;
			}
			return rtn;
		}

		/// <summary>
		/// Copies SampleIDs into an int array; every entry must be an int or the foreach throws.
		/// </summary>
		public int[] SmplIDPropIDList()
		{
			int[] list = new int[SampleIDs.Count];

			int i = 0;
			foreach(int id in SampleIDs)
			{
				list[i++] = id;
			}
			return list;
		}

		#endregion

		/// <summary>
		/// This is a protective wrapper around the binary formated save
		/// Originally, the Save in each of the derived classes was directly
		/// it was decided to add protective try/catch statements
		/// </summary>
		/// <param name="stream"></param>
		public override void Save(System.IO.Stream stream)
		{
			// Serializing runs GetObjectData here and in the base class. TargetInvocationException
			// is not a SystemException, so it needs its own catch; the final catch wraps any other
			// system error, such as an I/O failure on the stream, as a BSTierException.
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				formatter.Serialize(stream, this);
			}
			catch(SerializationException e)
			{
				throw new BSTierException("Failed Saving Session Query params",e);
			}
			catch(TargetInvocationException e)
			{
				throw new BSTierException("Failed Saving Session Query params",e);
			}
			catch(System.SystemException e)
			{
				throw new BSTierException("Failed Saving Session Query Params",e);
			}
		}
	}
}
