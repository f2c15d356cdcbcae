/*
 * Finds SDO objects by a normalized name, so that an object can be paired with a differently
 * placed object of the same name. The constructor groups the dictionary's entries by that name,
 * and GetMatchingSRDOMappingObject normalizes the queried name the same way and picks from that
 * group.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions; 

namespace PELTELOR.ElreVia.DeviceEditorCANbus
{
	public class MappingFinder
	{
		Dictionary<string, ArrayList> _dObjectsByName = new Dictionary<string, ArrayList>();

		public MappingFinder(Dictionary<int, ArrayList> lOD)
		{
			foreach (ArrayList lODList in lOD.Values)
			{ 
				string strVariableName;
				foreach (SDO o in lODList)
				{
					// Each list is scanned only until its first object with an index below 0x2000;
					// later entries of that list are not grouped.
					if (o.uiIndex < 0x2000)
						break;

					strVariableName = NormalizeName(o.sName);
					if (!_dObjectsByName.ContainsKey(strVariableName))
					{
						_dObjectsByName.Add(strVariableName, new ArrayList());
					}
					_dObjectsByName[strVariableName].Add(o);
				}
			}
		}
		string NormalizeName(string strName)
		{
			string strReturn = strName.ToLowerInvariant();
			strReturn = Regex.Replace(strReturn, "[^0-9a-z/s]", string.Empty);
			strReturn = strReturn.Replace("plain", string.Empty);
			// Longer words are removed first: "DigitalInput_Inverted" becomes
			// "digitalinputinverted", then "digitalinput"; removing "invers" first would leave
			// "ted".
			strReturn = strReturn.Replace("inverted", string.Empty);
			strReturn = strReturn.Replace("inversed", string.Empty);
			strReturn = strReturn.Replace("inverse", string.Empty);
			strReturn = strReturn.Replace("invers", string.Empty);
			return strReturn;
		}

		public SDO GetMatchingSRDOMappingObject(SDO Object)
		{
			SDO mappedObject=null;

			if (Object == null)
				return null;

			ArrayList ListOfPossibleEntries;
			if (_dObjectsByName.TryGetValue(NormalizeName(Object.sName), out ListOfPossibleEntries))		// check if there is a matching variable
			{
				foreach (SDO possibleObject in ListOfPossibleEntries)
				{
					// Takes the first candidate at another index, or at the same index with
					// another subindex and the same data type; returns null if nothing qualifies.
					if (possibleObject.uiIndex != Object.uiIndex || (possibleObject.usSubIndex != Object.usSubIndex && Object.eDataType == possibleObject.eDataType))
					{
						mappedObject = possibleObject;
						break;
					}
				}
			}
			return mappedObject;
		}
	}
}
