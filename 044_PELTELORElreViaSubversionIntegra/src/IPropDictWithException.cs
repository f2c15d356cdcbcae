using System;
using System.Collections;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SubversionIntegration
{
	/// <summary>
	/// Mixed-in facet for property dictionnaries like ISvnObjectIdProperties or Dictionary&lt;string,ISvnPropertyValue&gt;
	/// to get exceptions when the extraction of all properties fails, e.g. the dictionary does not contain all properties.
	/// </summary>

	[global::PELTELOR.ElreVia.Core.Components.ReleasedInterfaceAttribute()]
	public interface IPropDictWithException : IDictionary<string, ISvnPropertyValue>
	{
		/// <summary>
		/// Get the exception if one ocurred on reading the properties in the dictionary.
		/// </summary>
		/// <returns>the exception or null</returns>
		SvnException Exception
		{
			// Null means every property was read. Otherwise the dictionary may hold only some of
			// the properties.
			get;
		}
	}
}
