/*
 * Groups object dictionary entries at index 0x2000 and above by a normalized name, so that an
 * object's plain and inverted variants share one key. GetMatchingSRDOMappingObject normalizes a
 * given object's name the same way and picks another entry from that group as its counterpart.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Collections;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Safety
{
	public class MappingFinder
	{
		public MappingFinder(Dictionary<int, ArrayList> lOD)
		{
			foreach (ArrayList lSubitems in lOD.Values)
			{
				foreach (ODObject Object in lSubitems)
				{
					// As soon as one subitem lies below 0x2000, the rest of this index's subitems
					// are left unregistered, but later indexes are still scanned.
					if (Object.uiIndex < 0x2000)
					{
						break;
					}
					string sName = NormalizeName(Object.sName);
					if (!_dObjectsByName.ContainsKey(sName))
					{
						_dObjectsByName.Add(sName, new ArrayList());
					}
					_dObjectsByName[sName].Add(Object);
				}
			}
		}

		private string NormalizeName(string strName)
		{
			// Lowercases the name and keeps only digits, letters and '/'.
			string strNormalized = Regex.Replace(strName.ToLowerInvariant(), @"[^0-9a-z/s]", string.Empty);
			// Strips the plain/inverse markers, longer spellings first so that 'inverted' is not
			// cut down to 'ted'. For example, 'Speed Inverted' and 'Speed_plain' both become
			// 'speed'.
			return strNormalized.Replace("plain", string.Empty).Replace("inverted", string.Empty).Replace("inversed", string.Empty).Replace("inverse",string.Empty).Replace("invers",string.Empty);
		}

		public ODObject GetMatchingSRDOMappingObject(ODObject Object)
		{
			ODObject found = null;
			if (Object != null)
			{
				ArrayList foundList;
				string sName = NormalizeName(Object.sName);
				if (_dObjectsByName.TryGetValue(sName, out foundList))
				{
					foreach (ODObject foundObject in foundList)
					{
						// Takes the first group member at a different index, or at the same index
						// with another subindex and the same data type. Returns null when none
						// qualifies or the name is unknown.
						if (foundObject.uiIndex != Object.uiIndex || foundObject.usSubIndex != Object.usSubIndex && Object.eDataType == foundObject.eDataType)
						{
							found = foundObject;
							break;
						}
					}
				}
			}
			return found;
		}

		private Dictionary<string, ArrayList> _dObjectsByName = new Dictionary<string, ArrayList>();
	}
}
