using System.IO;

namespace Sherpa.ViewInterface
{
	/// <summary>
	/// Implemented by a device whose properties are stored outside the standard settings and moved
	/// as a memory stream.
	/// </summary>
	public interface IExternalProperties
	{
		/// <summary>
		/// This property returns true if the device has external properties
		/// </summary>
		bool HasExtProperties
		{ 
			// Settable as well as readable, so callers can mark a device as having or lacking
			// external properties.
			get;
			set;
		} 

		/// <summary>
		/// This property returns true if the device properties has been load
		/// </summary>
		bool IsPropsLoaded
		{ 
			// Lets callers skip LoadExtProperties when the properties are already in memory.
			get;
			set;
		} 

		/// <summary>
		/// This function loads the properties
		/// </summary>
		void LoadExtProperties(System.IO.MemoryStream stream);

		/// <summary>
		/// This function saves the properties
		/// </summary>
		void SaveExtProperties(System.IO.MemoryStream stream);

	}
}
