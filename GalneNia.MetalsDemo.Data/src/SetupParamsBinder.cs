using System;
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;

using Sherpa.SherpaBSTier;

namespace GalneNia.MetalsDemo.Data
{
	/// <summary>
	/// Binds the types a saved query stream names: only this add-in's own, the host's (the assembly of
	/// BrowserParam) and ArrayList. Any other type fails the read with a SerializationException before
	/// anything of that type is made.
	/// </summary>
	public class SetupParamsBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			Type type = null;
			string name = new AssemblyName(assemblyName).Name;

			if (typeName == typeof(ArrayList).FullName)
				type = typeof(ArrayList);
			else if (name == typeof(SetupParamsBinder).Assembly.GetName().Name)
				type = typeof(SetupParamsBinder).Assembly.GetType(typeName);
			else if (name == typeof(BrowserParam).Assembly.GetName().Name)
				type = typeof(BrowserParam).Assembly.GetType(typeName);

			if (type == null)
				throw new SerializationException("Query Parameters may not hold " + typeName);
			return type;
		}
	}
}
