using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.DataSourceObject
{
	/// <summary>
	/// Utility class
	/// </summary>
	internal abstract class Utilities
	{
		/// <summary>
		/// Retrieves a list of all IPlcLogic-Devices in the given project.
		/// </summary>
		/// <param name="nProjectHandle">Project to be iterated.</param>
		/// <param name="ownDeviceGuid">The own device guid. This is used to 
		/// filter out the own device in the dialog.</param>
		/// <param name="bWithoutOwnObjectGuid">If set to true, filter out the 
		/// device with guid ownObjectGuid.</param>
		/// <returns>A list of devices with the IPLcLogic-Interface as 
		/// IMetaObjectStubs.</returns>
		public static IEnumerable<IMetaObjectStub> GetAllPlcLogicDevices(
			int nProjectHandle, Guid ownDeviceGuid, bool bWithoutOwnObjectGuid)
		{
			// Each PLC logic object adds its nearest visible device, so a device with several PLC
			// logic objects appears once per object; the list is not deduplicated.
			List<IMetaObjectStub> objectList =
				new List<IMetaObjectStub>();

			// A negative handle means no project, and the result is then an empty list rather than
			// an exception.
			if (nProjectHandle >= 0)
			{
				Guid[] guidObjects = APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle);
				Debug.Assert(guidObjects != null);

				foreach (Guid guidObject in guidObjects)
				{
					IMetaObjectStub mos =
						APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);
					Debug.Assert(mos != null);

					// Only PLC logic objects start the upward walk; the device found is the first
					// visible ancestor, not the object itself.
					if (typeof(IPlcLogicObject).IsAssignableFrom(mos.ObjectType))
					{
						IMetaObjectStub mosDevice = null;
						// Walks up the parent chain until the root, whose parent guid is
						// Guid.Empty.
						while (mos.ParentObjectGuid != Guid.Empty)
						{
							mos = APEnvironment.ObjectMgr.GetMetaObjectStub(
								nProjectHandle, mos.ParentObjectGuid);
							Debug.Assert(mos != null);
							// A device counts only if it is neither a hidden object type nor
							// hidden by any registered adorner; otherwise the walk continues to
							// higher ancestors.
							if (typeof(IDeviceObject).IsAssignableFrom(mos.ObjectType)
								&& !typeof(IHiddenObject).IsAssignableFrom(mos.ObjectType))
							{
								bool shouldBeHidden = APEnvironment.HiddenObjectAdorners.Any(
									hoa => hoa.ShouldBeHidden(mos));
								if (!shouldBeHidden)
								{
									mosDevice = mos;
									break;
								}
							}
						}

						// A PLC logic object with no visible device above it contributes nothing.
						if (mosDevice != null)
						{
							// The own device is dropped only when the caller asks for it;
							// otherwise it stays in the list.
							if (!bWithoutOwnObjectGuid || (mosDevice.ObjectGuid != ownDeviceGuid))
							{
								objectList.Add(mosDevice);
							}
						}
					}
				}
			}
			// Sorted by name so the dialog shows a stable order; null entries sort first.
			objectList.Sort(CompareMOSByName);
			return objectList;
		}

		/// <summary>
		/// Retrieves a list of all IApplicationObjects instantiated
		/// below the given parent.
		/// </summary>
		/// <param name="nProjectHandle">Project to be iterated.</param>
		/// <param name="gdParent">The GUID of the parent object.</param>
		/// <returns>A list of IMetaObjectStubs.</returns>
		public static IEnumerable<IMetaObjectStub> GetSubApplications(
			int nProjectHandle, Guid gdParent)
		{
			List<IMetaObjectStub> objectList =
				new List<IMetaObjectStub>();

			// Only direct children are inspected, so applications nested deeper below the parent
			// are not returned.
			Guid[] guidObjects = APEnvironment.ObjectMgr.GetMetaObjectStub(
				nProjectHandle, gdParent).SubObjectGuids;

			foreach (Guid guidObject in guidObjects)
			{
				IMetaObjectStub mos =
					APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guidObject);

				if (typeof(IApplicationObject).IsAssignableFrom(mos.ObjectType))
				{
					objectList.Add(mos);
				}
			}

			objectList.Sort(CompareMOSByName);
			return objectList;
		}


		/// <summary>
		/// Null stubs sort before non-null ones; two nulls compare equal. Names are compared with
		/// the current culture.
		/// </summary>
		private static int CompareMOSByName(IMetaObjectStub mos1, IMetaObjectStub mos2)
		{
			if (mos1 == null && mos2 == null)
			{
				return 0;
			}
			else if (mos1 == null && mos2 != null)
			{
				return -1;
			}
			else if (mos1 != null && mos2 == null)
			{
				return 1;
			}
			else
			{
				return mos1.Name.CompareTo(mos2.Name);
			}
		}

		private static ICommunicationSettings GetDeviceCommSettings(IMetaObjectStub mosDev)
		{
			if (mosDev == null)
			{
				throw new ArgumentNullException("mosDev");
			}

			// Loads the full device object for reading, so callers pay for an object load on each
			// call.
			IDeviceObject device = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(mosDev.ProjectHandle, mosDev.ObjectGuid).Object;
			return device.CommunicationSettings;
		}

		/// <summary>
		/// Gets the device communication address.
		/// </summary>
		/// <param name="mosDev">The meta object stub of the device.</param>
		/// <returns>Address as string</returns>
		public static string GetDeviceCommAddress(IMetaObjectStub mosDev)
		{
			ICommunicationSettings commSettings = GetDeviceCommSettings(mosDev);

			Debug.Assert(commSettings != null, "commSettings != null");
			// A device without an address yields an empty string, never null.
			if (commSettings.Address != null)
			{
				return commSettings.Address.ToString();
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Get INscan information of device object, if device object implements it.
		/// </summary>
		/// <param name="mosDev"> MOS of device</param>
		/// <returns>IScanInformation or null</returns>
		internal static IScanInformation GetDeviceCommScanInfo(IMetaObjectStub mosDev)
		{
			ICommunicationSettings commSettings = GetDeviceCommSettings(mosDev);

			Debug.Assert(commSettings != null, "commSettings != null");
			// Scan information exists only on settings that implement the newer interface; older
			// settings give null.
			ICommunicationSettings5 commSettings5 = commSettings as ICommunicationSettings5;
			if( commSettings5 != null)
			{
				return commSettings5.ScanInformation;
			}
			else
			{
				return null;
			}
		}
		/// <summary>
		/// Retrives scan device settings for better recognition
		/// </summary>
		/// <param name="mosDev">the device to retrieve the settings from</param>
		/// <param name="communication">StnadardPLCDataSourceCommunication-object to write the settings to</param>
		public static void GetDeviceCommunicationSettings(IMetaObjectStub mosDev, StandardPLCDataSourceCommunication communication)
		{
			if (mosDev == null)
			{
				throw new ArgumentNullException("mosDev");
			}

			IDeviceObject deviceObject = (IDeviceObject)APEnvironment.ObjectMgr.GetObjectToRead(
				mosDev.ProjectHandle, mosDev.ObjectGuid).Object;
			// Start from the identification in the project; a matching cached gateway entry below
			// overrides version and node name.
			communication.NetworkScanTargetId = deviceObject.DeviceIdentification.Id;
			communication.NetworkScanTargetVersion = deviceObject.DeviceIdentification.Version;
			communication.NetworkScanTargetType = deviceObject.DeviceIdentification.Type;
			communication.NetworkScanTargetVersion = deviceObject.DeviceIdentification.Version;

			// Without a known gateway the project identification is kept unchanged.
			IGateway gw = APEnvironment.OnlineMgr.GetGateway(deviceObject.CommunicationSettings.Gateway);
			if (gw != null)
			{
				foreach (ITargetDescription tdesc in gw.GetCachedDevices())
				{
					// If several cached entries share the address, the last match wins.
					if (tdesc.Address.Equals(deviceObject.CommunicationSettings.Address))
					{
						long version = tdesc.Ident.Version;
						communication.NetworkScanTargetVersion = String.Format("{0}.{1}.{2}.{3}",
							   (version >> 24) & 0xFF,
							   (version >> 16) & 0xFF,
							   (version >> 8) & 0xFF,
							   (version >> 0) & 0xFF);
						communication.NetworkScanNodeName = tdesc.Name;
					}
				}
			}
		}

		/// <summary>
		/// Gets the device under which the given object is instantiated.
		/// </summary>
		/// <param name="nProjectHandle">Project to be iterated.</param>
		/// <param name="guidObject">the object.</param>
		/// <returns>the device as IMetaObjectStub.</returns>
		public static IMetaObjectStub GetOwningDevice(int nProjectHandle, Guid guidObject)
		{
			return FindOwningObject(nProjectHandle, guidObject, typeof(IDeviceObject));
		}

		/// <summary>
		/// Gets the Application under which the given object is instantiated.
		/// </summary>
		/// <param name="nProjectHandle">Project to be iterated.</param>
		/// <param name="guidObject">the object.</param>
		/// <returns>the application as IMetaObjectStub.</returns>
		public static IMetaObjectStub GetOwningApplication(int nProjectHandle, Guid guidObject)
		{
			return FindOwningObject(nProjectHandle, guidObject, typeof(IApplicationObject));
		}

		/// <summary>
		/// Gets the owning dataserver object.
		/// </summary>
		/// <param name="nProjectHandle">The project handle.</param>
		/// <param name="guidObject">The GUID object to start the search at.</param>
		/// <returns>the dataserver object as IMetaObjectStub.</returns>
		public static IMetaObjectStub GetOwningDataServer(int nProjectHandle, Guid guidObject)
		{
			return FindOwningObject(nProjectHandle, guidObject, typeof(IDataServerObject));
		}

		/// <summary>
		/// Search starts at the parent, so the child itself is never returned even if it has the
		/// wanted type. Returns null when no ancestor matches.
		/// </summary>
		private static IMetaObjectStub FindOwningObject(int nProjectHandle, Guid guidObjectChild, Type typeToFind)
		{
			IMetaObjectStub mos = APEnvironment.ObjectMgr.GetMetaObjectStub(
				nProjectHandle, guidObjectChild);
			IMetaObjectStub parentMOS = null;
			while (mos.ParentObjectGuid != Guid.Empty)
			{
				mos = APEnvironment.ObjectMgr.GetMetaObjectStub(
					nProjectHandle, mos.ParentObjectGuid);

				Debug.Assert(mos != null);

				if (typeToFind.IsAssignableFrom(mos.ObjectType))
				{
					parentMOS = mos;
					break;
				}
			}

			return parentMOS;
		}

		/// <summary>
		/// Find project handle from preCompileContext.
		/// </summary>
		/// <param name="comcon">The precompilecontext.</param>
		/// <returns>the project handle.</returns>
		public static int FindProjectHandleFromCompileContext(IPreCompileContext comcon)
		{
			if (comcon == null)
			{
				throw new ArgumentNullException("comcon");
			}

			return FindProjectHandleFromLibraryPath(comcon.LibraryPath);
		}

		/// <summary>
		/// Finds the project handle from library path.
		/// </summary>
		/// <param name="stLibPath">The library path.</param>
		/// <returns>the project handle.</returns>
		public static int FindProjectHandleFromLibraryPath(string stLibPath)
		{
			if (stLibPath == null)
			{
				throw new ArgumentNullException("stLibPath");
			}

			/* Hack for synthetic compile context */
			if (stLibPath == string.Empty && APEnvironment.Engine.Projects.PrimaryProject != null)
			{
				return APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}

			foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
			{
				if (proj.Id == stLibPath)
				{
					return proj.Handle;
				}
			}
			// -1 means no open project has this id; GetAllPlcLogicDevices treats negative handles
			// as no project.
			return -1;
		}

		/// <summary>
		/// Get All Variables including from the base signatures.
		/// </summary>
		/// <param name="sign">the signature.</param>
		/// <param name="comcon">the compilecontext.</param>
		/// <returns>array of all variables.</returns>
		public static IVariable[] GetAllVariablesInclBase(ISignature sign, ICompileContext comcon)
		{
			if (sign == null)
			{
				throw new ArgumentNullException("sign");
			}
			if (comcon == null)
			{
				throw new ArgumentNullException("comcon");
			}

			// Collects own variables first, then those of each base signature outward, so derived
			// members precede inherited ones.
			ArrayList varList = new ArrayList();
			GetAllVariablesInclBaseRec(sign, comcon, varList);

			IVariable[] varArr = new IVariable[varList.Count];
			varList.CopyTo(varArr);
			return varArr;
		}

		/// <summary>
		/// Get Icon from Variable.
		/// </summary>
		/// <param name="variable">the variable.</param>
		/// <returns>uri string to icon resource.</returns>
		public static string GetIconFromVariable(IVariable variable)
		{
			if (variable == null)
			{
				return null;
			}
			else if (variable.GetFlag(VarFlag.InputVar))
			{
				return "PELTELOR.ElreVia.DataSourceObject.Resources.VarInputSmall.ico";
			}
			else if (variable.GetFlag(VarFlag.OutputVar))
			{
				return "PELTELOR.ElreVia.DataSourceObject.Resources.VarOutputSmall.ico";
			}
			else if (variable.GetFlag(VarFlag.InOutVar))
			{
				return "PELTELOR.ElreVia.DataSourceObject.Resources.VarInOutSmall.ico";
			}
			else if (variable.GetFlag(VarFlag.StaticVar))
			{
				return "PELTELOR.ElreVia.DataSourceObject.Resources.VarStatSmall.ico";
			}
			else if (variable.GetFlag(VarFlag.TempVar))
			{
				return "PELTELOR.ElreVia.DataSourceObject.Resources.VarTempSmall.ico";
			}
			else if (variable.GetFlag(VarFlag.EnumItem))
			{
				return "PELTELOR.ElreVia.DataSourceObject.Resources.EnumSmall.ico";
			}
			else
			{
				return "PELTELOR.ElreVia.DataSourceObject.Resources.VarSmall.ico";
			}
		}

		/// <summary>
		/// Generate the signature-flag attribute string from given flag.
		/// </summary>
		/// <param name="sf">The sf.</param>
		/// <returns>attribute as string</returns>
		public static string GetSignatureFlagAttribute(SignatureFlag sf)
		{
			if (sf == SignatureFlag.None)
			{
				return string.Empty;
			}
			else
			{
				// The flag is written as its numeric value; the doubled braces produce literal
				// braces in the output.
				return String.Format("{{attribute '{0}' := '{1}'}}",
					CompileAttributes.ATTRIBUTE_SIGNATURE_FLAG, (long)sf);
			}
		}

		/// <summary>
		/// Append the signature-flag attribute to the given String-Builder, if sf is not SignatureFlag.None
		/// </summary>
		/// <param name="sb">The String-Builder to append to.</param>
		/// <param name="sf">The sf.</param>
		public static void AppendSignatureFlag(StringBuilder sb, SignatureFlag sf)
		{
			if (sb == null)
			{
				throw new ArgumentNullException("sb");
			}

			// With SignatureFlag.None an empty line is still appended.
			sb.AppendLine(GetSignatureFlagAttribute(sf));
		}

		/// <summary>
		/// Recursive part of get all variables in sub and base.
		/// </summary>
		/// <param name="sign">The signature.</param>
		/// <param name="comcon">comcon.</param>
		/// <param name="al">ArrayList with vars.</param>
		private static void GetAllVariablesInclBaseRec(ISignature sign, ICompileContext comcon, ArrayList al)
		{
			al.AddRange(sign.All);
			// Recursion ends when no signature is found for the base id; a cyclic base chain would
			// not terminate.
			ISignature signBase = comcon.GetSignatureById(sign.BaseSignatureId);
			if (signBase != null)
			{
				GetAllVariablesInclBaseRec(signBase, comcon, al);
			}
		}

		/// <summary>
		/// Determines whether the item can be written.
		/// </summary>
		/// <param name="item">The item.</param>
		/// <returns>
		/// 	<c>true</c> if the item can be written; otherwise, <c>false</c>.
		/// </returns>
		public static bool ItemCanWrite(IDataSourceItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			// Items are writable unless they carry Writable set to "false" in any letter case; a
			// missing attribute means writable.
			bool result =
				(!item.HasAttribute("Writable") ||
				 String.Compare(item.GetAttributeValue("Writable"),
								"false", StringComparison.OrdinalIgnoreCase) != 0);

			return result;
		}

		/// <summary>
		/// Sets the item writable status to false.
		/// </summary>
		/// <param name="item">The item.</param>
		public static void ItemSetReadonly(IDataSourceItem item)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}

			// Removed first so the item ends with exactly one Writable attribute.
			item.RemoveAttribute("Writable");
			item.AddAttribute("Writable",
							  "false");
			if (item is IVariableDataSourceItem)
			{
				((IVariableDataSourceItem)item).AccessRight = DataSourceAccessRights.ReadOnly;
			}

		}

		/// <summary>
		/// Signature is accessed by a different aplication than the "using" application!
		/// </summary>
		/// <param name="sign">The sign.</param>
		/// <param name="gdUsingApplication">The using application.</param>
		/// <returns></returns>
		public static bool SignatureIsWriteOnlyByOtherApplication(ISignature sign, Guid gdUsingApplication)
		{
			if (sign == null)
			{
				throw new ArgumentNullException("sign");
			}

			// Compares against the default Guid string form, lowercase with hyphens, so the
			// attribute must use that exact form to match.
			bool result = sign.HasAttribute("write_by") &&
				sign.GetAttributeValue("write_by") != gdUsingApplication.ToString();

			return result;
		}

		/// <summary>
		/// Variable is accessed by a different aplication than the "using" application!
		/// </summary>
		/// <param name="var">The variable</param>
		/// <param name="gdUsingApplication">The using application.</param>
		/// <returns></returns>
		public static bool VariableIsWriteOnlyByOtherApplication(IVariable var, Guid gdUsingApplication)
		{
			if (var == null)
			{
				throw new ArgumentNullException("var");
			}

			bool result = var.HasAttribute("write_by") &&
				var.GetAttributeValue("write_by") != gdUsingApplication.ToString();

			return result;
		}

		/// <summary>
		/// Determines whether the variable should be ignored by the data source.
		/// </summary>
		/// <param name="variable">The variable.</param>
		/// <param name="comcon">The compile context.</param>
		/// <returns>
		/// 	<c>true</c> if the variable should be ignored; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsVariableToIgnore(IVariable variable, ICompileContext comcon)
		{
			if (variable == null)
			{
				throw new ArgumentNullException("variable");
			}
			if (comcon == null)
			{
				throw new ArgumentNullException("comcon");
			}

			// Otherwise a active POU can create an image for a nonexisting OOP-Object
			if (String.Compare(variable.Name, "__VFTABLEPOINTER", StringComparison.OrdinalIgnoreCase) == 0)
			{
				return true;
			}

			// Any one of these flags excludes the variable outright.
			if (variable.GetFlag(VarFlag.GlobalVar) /* AT %Q* */ ||
				variable.GetFlag(VarFlag.TempVar) /* Temp */ ||
				variable.GetFlag(VarFlag.EnumItem) /* Enum */ ||
				variable.GetFlag(VarFlag.ConstVar) /* Pointer Constants! */ ||
				variable.GetFlag(VarFlag.InOutVar) /* VAR_IN_OUT */ ||
				variable.GetFlag(VarFlag.DllParameterDefault) /* Keyword DEFAULT in DLL declaration*/
				)
			{
				return true;
			}

			// Untyped variables skip the type check.
			if (variable.Type != null && IsTypeToIgnore(variable.Type, comcon))
			{
				return true;
			}

			// The explicit ignore attribute is honored only for compiler versions that meet
			// GE_V35_1.
			if (variable.HasAttribute("DataSourceIgnore") && CompilerVersions.GE_V35_1)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Type can be ignored by the datasource-provider
		/// </summary>
		private static bool IsTypeToIgnore(IType type, ICompileContext comcon)
		{
			Debug.Assert(type != null, "type != null");
			Debug.Assert(comcon != null, "comcon != null");

			// Each type rule depends on a minimum compiler version, so older projects keep
			// exposing these types.
			if (type.Class == TypeClass.Function && APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 13))
			{
				return true;
			}
			else if (type.Class == TypeClass.FunctionBlock && CompilerVersions.GE_V34)
			{
				return true;
			}
			else if (CompilerVersions.GE_V35_1)
			{
				if (type.Class == TypeClass.Array)
				{
					IArrayType arrType = type as IArrayType;
					// Arrays are ignored when their element type is ignored, checked recursively
					// through nested arrays.
					if (arrType != null && arrType.Base != null && IsTypeToIgnore(arrType.Base, comcon))
					{
						return true;
					}
				}
				else if (type.Class == TypeClass.Userdef)
				{
					IUserdefType udType = type as IUserdefType;
					if (udType != null && comcon.GetSignatureById(udType.SignatureId).GetFlag(SignatureFlag.TwinCAT_DoesntSupportDebugging))
					{
						return true;
					}
				}
			}

			return false;
		}

		internal static bool IsValidIdentifier(string ident, bool allowImplicit)
		{
			if (ident == null)
			{
				throw new ArgumentNullException("ident");
			}

			// Multiple underscores are allowed only when implicit identifiers are permitted.
			IScanner scan = APEnvironment.LanguageModelMgr.CreateScanner(ident, true, true, true, true);
			scan.AllowMultipleUnderlines = allowImplicit;

			Debug.Assert(scan != null);
			IToken token;
			// Valid only if the scanner matches an identifier of positive length at the start of
			// the string.
			return scan.Match(TokenType.Identifier, true, out token) > 0;
		}
	}
}
