/*
 * Hands out data-access objects that all share the provider's OleDb connection. Each getter builds
 * a new accessor, copies IsCriticalEncryption into its RestrictConnectionErrorMsg flag and returns
 * it; with no connection it returns null, so callers must check the result.
 */
using Sherpa.BSTierInterface;  

using Sherpa.DataTierInterface;
using Welbeto.TPDataTier;   

namespace GalneNia.MetalsDemo.Data
{
	public class ProviderMetalAccess : ProviderAccess
	{
		/// <summary>
		/// Holds only the most recent accessor made by GetSample, GetDataUser, GetElements or
		/// GetRepeats; each of those calls replaces it.
		/// </summary>
		private IGetData iGetData;

        public ProviderMetalAccess(){ }

        public Sherpa.DataTierInterface.IGetData GetSample()
		{
			if(Connection != null)
			{
				// A new accessor is built on every call rather than reused from the field.
				iGetData = new AccessSample(Connection);
				iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
				return iGetData;
			}
			return null;
		}

		public IGetDataMonitor GetMonitorSample()
		{
			if(Connection != null)
			{
				IGetDataMonitor iGetDataMonitor = new AccessMonitorSample(Connection);
				iGetDataMonitor.RestrictConnectionErrorMsg = IsCriticalEncryption;
				return iGetDataMonitor;
			}
			return null;
		}

		public IGetData GetDataUser()
		{
			if(Connection != null)
			{
				iGetData = new AccessUser(Connection);
				iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
				return iGetData;
			}
			return null;
		}

        public Sherpa.DataTierInterface.IGetData GetElements()
        {
            if(Connection != null)
			{
				iGetData =  new AccessElement(Connection);
				iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
				return iGetData;
			}
			return null;
        }
        public Sherpa.DataTierInterface.IGetData GetRepeats()
        {
            if(Connection != null)
            {
                iGetData = new AccessRepeat(Connection);
                iGetData.RestrictConnectionErrorMsg = IsCriticalEncryption;
                return iGetData;
            }
            return null;
        }

        public IGenPurpose GetGenPurpose()
		{
			if(Connection != null)
			{
				IGenPurpose iGenPurpose = new GenPurposeAccess(Connection);
				iGenPurpose.RestrictConnectionErrorMsg = IsCriticalEncryption;
				return iGenPurpose;
			}
			return null;
		}
	}
}
