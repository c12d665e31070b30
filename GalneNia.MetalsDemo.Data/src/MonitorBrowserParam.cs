using System;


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
	public class MonitorBrowserParam : SampleBrowserParam, ISerializable
	{
		#region (Variables)

		// Use in the special case of changing the query criteria while 
		// the MonitorBrowser is showing.
		ColFilterList mFilterList;

		private int mVersion = 1;

		#endregion

		public MonitorBrowserParam(){}

		private MonitorBrowserParam(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
		{
			info.GetInt32("MonitorBrowserVersion");

			mFilterList = (ColFilterList)info.GetValue("FilterList", typeof(ColFilterList));
		}

		public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			base.GetObjectData(info, ctxt);

			info.AddValue("MonitorBrowserVersion", mVersion);

			if(mFilterList != null && mFilterList.Count > 0)
			{
				info.AddValue("FilterList",  mFilterList);
			}
			else
			{
				mFilterList = null;
				info.AddValue("FilterList",  null);
			}
		}

		#region Get Set methods

		public ColFilterList FilterList
		{
			get
			{
				if(mFilterList == null)
					mFilterList = new ColFilterList();
				return mFilterList;
			}
		}

		public void DeleteFilterList()
		{
			mFilterList = null;
		}

		public ColFilterList GetNewFilterList()
		{
			return mFilterList = new ColFilterList();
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
