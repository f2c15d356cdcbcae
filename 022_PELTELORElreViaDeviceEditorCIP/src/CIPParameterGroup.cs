/*
 * Parses one parameter group line into a group name, a declared member count and a list of
 * distinct member parameter numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	#region CIPParameterGroup
	public class CIPParameterGroup
	{
		public string					stGroupName			= string.Empty;    
		uint							uiNoOfMembers;								    
		public List<uint>			    MemberList			= new List<uint> ();

		/// <summary>
		/// Returns true only when at least one member number parsed; a group with a name but no
		/// valid members is rejected.
		/// </summary>
		public bool ParseGroupLine (string stLine)
		{
			string[] stParts = CIPHelper.SplitLine (stLine);
			int iElement = 0;
			NumberStyles ns = NumberStyles.None;
			foreach (string stKey in stParts) {
				string stVal = stKey.Trim ().ToLowerInvariant ();
				if (stVal.StartsWith ("0x")) {
					ns = NumberStyles.HexNumber;
					stVal = stVal.Replace ("0x", "");
				} else {
					ns = NumberStyles.Integer;
				}
				switch (iElement) {
				case 0:
					// name of the group -> remove quotes
					stGroupName = stKey.Replace ("\"", "");
					if (string.IsNullOrEmpty (stGroupName)) {
						return false;
					}
					break;
				case 1:
					uint.TryParse (stVal, ns, null, out uiNoOfMembers);
					break;
				case 2:
					uint uiPar = 0;
					if (uint.TryParse (stVal, ns, null, out uiPar)) {
						// Duplicate parameter numbers are kept once.
						if (!MemberList.Contains (uiPar)) {
							MemberList.Add (uiPar);
						}
					}
					break;
				default:
					break;
				}
				// The element index stops at 2, so every part after the count is read as a member
				// number.
				if (iElement != 2) {
					iElement++;
				}
			}
			return MemberList.Count > 0;
		}
	}
	#endregion
}
