/*
 * Reads and writes a CIP device's user parameters in a connector's host parameter set, and builds
 * EPaths for CIP objects. Each parameter at position i uses three entries: a value at
 * CONF_BASE_VAR + i, a path at CONF_PATH_TO_PARAM_BASE + i, and a settings struct at
 * CONF_PARSA_BASE + i. A count entry says how many positions are in use. Reading walks those
 * positions and fills in details from the EDS file loaded when the object is built. Saving
 * rewrites the count, removes surplus positions, and recreates any entry whose name, type or
 * access no longer matches. CIPObject holds a class/instance/attribute address and turns it into
 * an EPath.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia;
using System.IO;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceEditorCIP
{
	public class CIPDeviceBase
	{
	
		protected IConnector		_con;
		private bool					_bGenericDevice;

		protected CIPDeviceType		_deviceType;	
		private CIPEDSFile				_EDSFile;

		/// <summary>
		/// Loads the EDS file through the same connector. The device counts as generic when that
		/// file reports no EDS data.
		/// </summary>
		public CIPDeviceBase(IConnector con)
		{
			_con = con;
			
			_EDSFile = new CIPEDSFile(_con);
			if(!_EDSFile.HasEDSFile)
			{
				_bGenericDevice=true;
			}
			
		}

		#region read/write CIPParameter
		
		/// <summary>
		/// Builds one CIPParameter per position from 0 to count-1, using the connector passed in
		/// here; EDS lookups use the file loaded in the constructor. A position is returned only if
		/// its settings struct exists and has sub-elements. Otherwise it is skipped, even when a
		/// value entry is present. When bLoadAll is false, read-only parameters are left out.
		/// </summary>
		public List <CIPParameter> ReadAllUserParameterFromConfig(IConnector con, bool bLoadAll)
		{		
			List <CIPParameter> list = new List<CIPParameter>();
			
			if (con != null)
			{
				string				str;
				uint				uiNoOfParams=0;
				list.Clear();
				
				if(con.HostParameterSet.Contains((long)CONFIG_SET_PARAM_IDs.CONF_TYPESA_OR_NOOFPARAMS))
				{					
					str			= ((IDataElement)con.HostParameterSet.GetParameter((long)CONFIG_SET_PARAM_IDs.CONF_TYPESA_OR_NOOFPARAMS)).Value;
					// If the count entry is missing or does not parse, uiNoOfParams stays 0 and an
					// empty list is returned.
					uint.TryParse(str,out uiNoOfParams);							
				}
				
				for (int i=0; i<uiNoOfParams; ++i)
				{
					CIPParameter param = new CIPParameter();
				
					// Starts as an empty packed path, which is replaced below when a stored path
					// entry exists.
					param.LinkPath = new EPath(EPath.EPathType.PACKED);			
					
					if(con.HostParameterSet.Contains((long)(CONFIG_SET_PARAM_IDs.CONF_BASE_VAR + i)))
					{
						IParameter			parameter = (IParameter)con.HostParameterSet.GetParameter((long) (CONFIG_SET_PARAM_IDs.CONF_BASE_VAR + i));
						if(parameter != null)
						{
							param.stValue			= ((IDataElement)parameter).Value;
							param.stDatatype		= ((IDataElement)parameter).GetTypeString();
	
							// Only an access right of exactly Read marks the parameter read-only.
							if(parameter.GetAccessRight(false) == AccessRight.Read)
							{
								param.bReadOnly = true;
							}
						}
					}
				
				
					if(con.HostParameterSet.Contains((long)(CONFIG_SET_PARAM_IDs.CONF_PATH_TO_PARAM_BASE + i)))
					{
						IParameter			parameter = (IParameter)con.HostParameterSet.GetParameter((long) (CONFIG_SET_PARAM_IDs.CONF_PATH_TO_PARAM_BASE + i));
						if(parameter != null)
						{
							param.LinkPath.SetEPath(((IDataElement)parameter).Value,true);
						}
					}
					
					if(con.HostParameterSet.Contains((long)(CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE+ i)))
					{
						IParameter			pData = (IParameter)con.HostParameterSet.GetParameter((long) (CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE + i));
						if (pData != null && ((IDataElement)pData).HasSubElements)
						{
							if(((IDataElement)pData).SubElements.Contains("Size"))
							{
								str		   = ((IDataElement)pData).SubElements["Size"].Value;
								// If Size does not parse, TryParse sets byDataSize to 0.
								byte.TryParse(str,out param.byDataSize);
							}
							if(((IDataElement)pData).SubElements.Contains("JumpToLine"))
							{
								str = ((IDataElement)pData).SubElements["JumpToLine"].Value;
								// Compared case-insensitively, so "True" written by the save
								// method reads back as true; any other text gives false.
								param.bJumpLineWhenError = (string.Compare(str, "true", true)==0 ? true : false);
							}
							if(((IDataElement)pData).SubElements.Contains("AbortIfError"))
							{
								str = ((IDataElement)pData).SubElements["AbortIfError"].Value;
								param.bAbortWhenError = (string.Compare(str, "true", true)==0 ? true : false);
							}
							if(((IDataElement)pData).SubElements.Contains("Line"))
							{
								str		   = ((IDataElement)pData).SubElements["Line"].Value;
								uint.TryParse(str,out param.uiJumpLine);
							}
							
							// The name and comment come from the section that holds the settings
							// struct, not from the value entry.
							param.stComment		= pData.Section.Description;
							param.stParameterName = pData.Section.Name;
							
							//search possible values in eds file
							foreach(CIPParameter eParam in _EDSFile.GetAllParameters)
							{
								if(eParam.LinkPath != null && param.LinkPath != null)
								{
									// Matches on an equal link path or an equal name. The loop
									// does not stop at the first match, so a later matching EDS
									// entry overwrites data copied from an earlier one, path
									// included.
									if(eParam.LinkPath.Equals(param.LinkPath) || eParam.stParameterName == param.stParameterName)
									{
										param.CloneOnlyEDSData(eParam);
										param.LinkPath.Clone(eParam.LinkPath);
									}
								}						
							}
              
							if(bLoadAll || !param.bReadOnly)
							{
								list.Add(param);
							}
						}
					}
				}
				
            }
            
            return list;
		}
		
		
		/// <summary>
		/// Writes the list into positions 0 to Count-1 of the host parameter set, under a "Device
		/// parameters" section that is created if needed.
		/// </summary>
		public void SaveAllUserParameterToConfig(IConnector con, List<CIPParameter> configparamlist)
		{
			if (con != null)
			{
				//work around when there is any changes the parameter are shuffled, when a parameter in the middle of the list is
				//deleted, all parameters behind are shuffled by one, thus when a new is added, part of it is writting in the wrong
				//parameter slot.

				IParameterSet2 		paramSet = null;
				IStringTable		strTable = null;
				IParameterSection2	hostSection = null;
				
				try{
					// If the set is not an IParameterSet2, the exception is swallowed and paramSet
					// and strTable stay null.
					paramSet = (IParameterSet2)con.HostParameterSet;
					strTable = paramSet.StringTable;
				}
				catch{}

				if (paramSet != null)
				{
					hostSection = SectionHelper.GetOrCreateSection(paramSet, null, "Device parameters", "");
					if(hostSection == null)
					{
						return;
					}
				}
								
				IStringRef 			refName;
					
				IStringRef			refDesc;
				
				int					iNoOfParams=0;
				
				//write the new noofparams
				if(con.HostParameterSet.Contains((long)CONFIG_SET_PARAM_IDs.CONF_TYPESA_OR_NOOFPARAMS))
				{
					// The old count is read before it is overwritten, so surplus positions can be
					// removed below. If the count entry is missing, the old count is 0 and nothing
					// is removed.
					int.TryParse(((IDataElement)con.HostParameterSet.GetParameter((long)CONFIG_SET_PARAM_IDs.CONF_TYPESA_OR_NOOFPARAMS)).Value,out iNoOfParams);
					((IDataElement)con.HostParameterSet.GetParameter((long)CONFIG_SET_PARAM_IDs.CONF_TYPESA_OR_NOOFPARAMS)).Value = configparamlist.Count.ToString();
				}

				//remove unused top parameter config labels
				if(iNoOfParams > configparamlist.Count)
				{
					// Example: an old count of 5 and a new list of 3 removes positions 3 and 4,
					// each with all three entries and their subsection.
					for(int i=configparamlist.Count;i<iNoOfParams;i++)
					{
						IParameterSection	sec = null;
						// The section is read before the settings entry is removed, so its
						// subsection can still be found and dropped afterwards.
						IParameter		pParameter = con.HostParameterSet.GetParameter((long) (CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE + i));
						if(pParameter != null)
						{
							sec = pParameter.Section;
						}

						con.HostParameterSet.RemoveParameter((long) (CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE + i));

						con.HostParameterSet.RemoveParameter((long) (CONFIG_SET_PARAM_IDs.CONF_BASE_VAR + i));

						con.HostParameterSet.RemoveParameter((long) (CONFIG_SET_PARAM_IDs.CONF_PATH_TO_PARAM_BASE + i));
						
						if(sec != null)
						{
							hostSection.RemoveSubSection(sec);
						}
					}
				}
							
				
				for (int i=0; i<configparamlist.Count; ++i)
				{
					
					CIPParameter	param 			= configparamlist[i];
					IParameter		pData 			= null;
					IParameter		pValue			= null;
					IParameter		pPath			= null;
					IParameterSection	section		= null;
					uint 			uiWords			= 0;
					string		stPathString		= "";
					bool		bRenamed		= false;

					// uiWords receives the path length. It sizes the path array type and is stored
					// as PathSize.
					stPathString	= 			configparamlist[i].LinkPath.GetIECArray(out uiWords); 

					if((con.HostParameterSet.Contains((long)(CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE + i))))
					{
						pData = con.HostParameterSet.GetParameter((long)(CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE + i));

						section = pData.Section;

						//workaround if there is no section, the "add" method does not work.
						if(section != null)
						{

							// A changed name or comment removes the settings entry and sets
							// bRenamed. That forces the value entry and the subsection to be
							// rebuilt as well.
							if(section.Name != param.stParameterName || section.Description != param.stComment)
							{
								paramSet.RemoveParameter((long)(CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE + i));
								pData = null;
								bRenamed = true;
							}
						}
					}
						
					if((con.HostParameterSet.Contains((long)(CONFIG_SET_PARAM_IDs.CONF_BASE_VAR + i))))
					{						
						pValue = (IParameter)con.HostParameterSet.GetParameter((long) (CONFIG_SET_PARAM_IDs.CONF_BASE_VAR + i));
						bool pvalIsReadOnly = (pValue.GetAccessRight(false)== AccessRight.Read);

						// An existing value entry is kept only when its type string, read-only
						// state and name all still match; otherwise it is removed and re-added.
						if(((IDataElement)pValue).GetTypeString() != param.stDatatype || pvalIsReadOnly != param.bReadOnly || bRenamed)
						{
							paramSet.RemoveParameter((long)(CONFIG_SET_PARAM_IDs.CONF_BASE_VAR + i));
							pValue = null;
						}
					
					}

					if(((con.HostParameterSet.Contains((long)(CONFIG_SET_PARAM_IDs.CONF_PATH_TO_PARAM_BASE + i)))))
					{						
						// The path entry is always removed when present and recreated below, so
						// its array type follows the current uiWords.
						paramSet.RemoveParameter((long)(CONFIG_SET_PARAM_IDs.CONF_PATH_TO_PARAM_BASE + i));
						pPath = null;
					
					}


					// pPath is always null here, so the section is dropped when both the settings
					// and value entries are gone, or on a rename.
					if ((pData == null && pValue == null && pPath == null) || bRenamed)
					{
						if(section != null)
						{
							hostSection.RemoveSubSection(section);
						}
						section = null;
					}

					if(section == null)
					{
						// A new subsection carries the parameter's name and comment, and all three
						// entries for this position are added under it.
						refName  = strTable.CreateStringRef("", "", param.stParameterName);
						refDesc  = strTable.CreateStringRef("", "", param.stComment);
						section = hostSection.AddSubSection(refName, refDesc, -1);
					}


					//base value
					if(pValue == null)
					{
						try
						{
							refName  = strTable.CreateStringRef("", "", param.stParameterName);
							refDesc  = strTable.CreateStringRef("", "", param.stComment);
							AccessRight rights = AccessRight.ReadWrite;
							if(param.bReadOnly)
							{
								rights = AccessRight.Read;
							}
							// The datatype gets a "std:" prefix. If adding fails, the error is
							// swallowed, pValue stays null and no value is written.
							pValue = paramSet.AddParameter((long)(CONFIG_SET_PARAM_IDs.CONF_BASE_VAR + i), refName, refDesc, rights, rights, ChannelType.NONE, "std:" + param.stDatatype, section);
						}
						catch{}
					}

					if(pValue != null)
					{
						((IDataElement)pValue).Value = param.stValue;
					}
										
					//path
					if(pPath == null)
					{
						try
						{
							// Example: uiWords 4 gives "std:ARRAY[0..3] OF BYTE".
							string pathtyp = String.Format("std:ARRAY[0..{0}] OF BYTE", uiWords-1);
							refName  = strTable.CreateStringRef("", "", "Parameter Path");
							refDesc  = strTable.CreateStringRef("", "", "");
							pPath = paramSet.AddParameter((long)(CONFIG_SET_PARAM_IDs.CONF_PATH_TO_PARAM_BASE + i), refName, refDesc, AccessRight.Read, AccessRight.Read, ChannelType.NONE, pathtyp, section);
						}
						catch{}
					}

					if(pPath != null)
					{
						((IDataElement)pPath).Value = stPathString;
					}
					
					//data items						
					if(pData == null)
					{
						try
						{
							refName  = strTable.CreateStringRef("", "", "Parameter Settings");
							refDesc  = strTable.CreateStringRef("", "", "");
							// Created as a read-only struct of type localTypes:StructCIPParameter.
							pData = paramSet.AddParameter((long)(CONFIG_SET_PARAM_IDs.CONF_PARSA_BASE + i), refName, refDesc, AccessRight.Read, AccessRight.Read, ChannelType.NONE, "localTypes:StructCIPParameter", section);
						}
						catch{}
					}
					
					//set values						
					if (pData != null && ((IDataElement)pData).HasSubElements)
					{
						// Only sub-elements that the struct actually has are written; the others
						// are silently skipped.
						if(((IDataElement)pData).SubElements.Contains("Size"))
						{
							((IDataElement)pData).SubElements["Size"].Value= param.byDataSize.ToString();
						}
						if(((IDataElement)pData).SubElements.Contains("PathSize"))
						{
							((IDataElement)pData).SubElements["PathSize"].Value= uiWords.ToString();
						}
						if(((IDataElement)pData).SubElements.Contains("JumpToLine"))
						{
							((IDataElement)pData).SubElements["JumpToLine"].Value = param.bJumpLineWhenError.ToString();
						}
						if(((IDataElement)pData).SubElements.Contains("AbortIfError"))
						{
							((IDataElement)pData).SubElements["AbortIfError"].Value = param.bAbortWhenError.ToString();
						}
						if(((IDataElement)pData).SubElements.Contains("Line"))
						{
							((IDataElement)pData).SubElements["Line"].Value= param.uiJumpLine.ToString();
						}
					}
				}
      }
		}
		#endregion
				
		#region properties

		public bool IsGenericDevice
		{
			get {return _bGenericDevice;}
		}
		
		public CIPDeviceType DeviceType
		{
			get {return _deviceType;}
		}

		public CIPEDSFile EDSFile
		{
			get {return _EDSFile;}
		}
		#endregion
	} //end class CIPDeviceBase

	#region CIPObject
	/// <summary>
	/// A CIP object address of class, instance and attribute, turned into an EPath by GetEPath.
	/// </summary>
	public class CIPObject
	{
		public enum CIPObjectType
		{
			GENERIC_OBJECT 		= 0,
			CONNECTION_POINT 	= 1,
		};

		/// <summary>
		/// Set only by the constructor; Clone does not copy it, so a clone keeps its own object
		/// type.
		/// </summary>
		private	CIPObjectType	eObjectType;
		public ushort			usClass				= 0x04;	//4: Assembly-Object
		public uint				uiInstance;
		public ushort			usAttribute;
		public string			stName				= "";
		
		public CIPObject(CIPObjectType eType)
		{
			eObjectType = eType;
		}
		
		public void Clone(CIPObject original)
		{
			usClass				    = original.usClass;
			uiInstance			    = original.uiInstance;
			usAttribute			    = original.usAttribute;
			stName				    = original.stName;
		}

		/// <summary>
		/// True when class, instance and attribute are all 0.
		/// </summary>
		public bool IsZero
		{
			get
			{
				if (usClass==0 && usAttribute==0 && uiInstance==0)
					return true;
				else 
					return false;
			}
		}
		
		/// <summary>
		/// A zero address never counts as equal, not even to another zero address. Otherwise all
		/// three fields must match; the object type is not compared.
		/// </summary>
		public bool Equals(CIPObject original)
		{
			if (IsZero) return false;

			if (usClass==original.usClass && usAttribute==original.usAttribute && 
				uiInstance==original.uiInstance)
				return true;

			return false;
		}
		
		/// <summary>
		/// Appends segments in order: optional class, then an instance or connection-point segment,
		/// then the attribute. Example: class 4, instance 100, attribute 3 with bForceAttributeID
		/// false gives only class 4 and instance 100, since attribute 3 is left out unless forced.
		/// </summary>
		public EPath GetEPath(bool bPadded, bool bWithAssemblyClass, bool bForceAttributeID)
		{
			EPath path = new EPath((bPadded==true ? EPath.EPathType.PADDED : EPath.EPathType.PACKED));

			if (bWithAssemblyClass)
			{
				path.AppendLogicalSegment(EPath.LogicalSegmentType.CLASS, usClass);
			}
			if (eObjectType == CIPObjectType.GENERIC_OBJECT)
			{
				path.AppendLogicalSegment(EPath.LogicalSegmentType.INSTANCE, (int)uiInstance);
			}
			else if (eObjectType == CIPObjectType.CONNECTION_POINT)
			{
				// A connection point writes the instance number as a connection-point segment
				// instead of an instance segment.
				path.AppendLogicalSegment(EPath.LogicalSegmentType.CONNECTIONPOINT, (int)uiInstance);
			}
			if (usAttribute != 3 || bForceAttributeID==true)
			{
				path.AppendLogicalSegment(EPath.LogicalSegmentType.ATTRIBUTE, usAttribute);
			}

			return path;
		}
	};

	#endregion

} //end namespace PELTELOR.ElreVia.DeviceEditorCIP
