// Stand-in for the client program's framework (Sherpa.DataTierInterface and Sherpa.View): the data-tier
// contracts and the base of a view's saved properties, with only the members the add-in calls.
using System;
using System.Data;
using System.IO;
using System.Runtime.Serialization;

using Sherpa.BSTierInterface;

namespace Sherpa.DataTierInterface
{
	public interface IGetData
	{
		void GetBrowserData(DataSet dataSet, ISetupParams brParam);
		void GetSessionData(DataSet dataSet, ISetupParams brParam);
		bool RestrictConnectionErrorMsg { get; set; }
	}

	public interface IGenPurpose
	{
		void TestConnection();
		bool RestrictConnectionErrorMsg { get; set; }
	}
}

namespace Sherpa.View
{
	[Serializable]
	public abstract class SherpaViewProp : ISerializable
	{
		protected SherpaViewProp() {}

		protected SherpaViewProp(SerializationInfo info, StreamingContext ctxt) {}

		public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt) {}

		public abstract void SaveProp(Stream stream);
	}
}
