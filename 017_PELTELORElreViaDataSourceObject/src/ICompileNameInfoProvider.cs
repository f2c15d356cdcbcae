using System;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// This interface is used by the Compiler. It gives access to
	/// Informations of Device and Application.
	/// </summary>
	public interface ICompileNameInfoProvider
	{
        /// <summary>
        /// Supplies names and language model GUIDs to the code generator for device and application
        /// objects.
        /// </summary>
        string GetNextNormalName(string stBaseName, bool bOriginalType);
        string Get2ndLevelName(string stObjectName, string stBaseName, bool bForceOld);
		Guid GetLanguageModelGuid (string stName);
	}
}
