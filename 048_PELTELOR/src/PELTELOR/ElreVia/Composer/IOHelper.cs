/*
 * Checks and applies the mapping of module instance IOs onto device IO channels, expressions and
 * direct connections to other module instances. A channel location (device path, optional
 * connector id, parameter id and sub-element id path) is resolved step by step into an
 * IoChannelLink: device guid, device object, parameter set, parameter, then nested data element.
 * The check methods return an empty string when a mapping is valid and a formatted message
 * otherwise, and CheckIo picks the check that matches the connection type. Map and UnMap add or
 * remove a variable mapping on the resolved element, and MapIoAction wraps that pair as an
 * undoable action. CheckExpressionVisitor walks an output expression to decide whether it can be
 * written to.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	#region io helper functions 

	internal static class IOH
	{
		public static bool IsOutput(IParameter pm)
		{
			return pm.ChannelType == ChannelType.Output;
		}
		public static bool IsInput(IParameter pm)
		{
			return pm.ChannelType == ChannelType.Input;
		}
		
		/// <summary>
		/// Converts the channel's stored path pieces into a ParamLoc and resolves it in the given
		/// project; on failure returns null with the reason in stErrorMsg.
		/// </summary>
		public static IoChannelLink GetChannelLink(
			int nProj, IIoChannel ioc, out string stErrorMsg)
		{
			ParamLoc loc = LocFromIoConnection(ioc);
			return GetChannelLink(nProj, loc, out stErrorMsg);
		}
		public static IoChannelLink GetChannelLink(
			int nProj, ParamLoc loc, out string stErrorMsg)
		{
			// An empty guid means the device path named no device in the project, so resolution
			// stops before any object lookup.
			Guid gdDev = IoChannelLink.GetDeviceGuid(nProj, loc.DevicePath);
			if (gdDev == Guid.Empty)
			{
				stErrorMsg = string.Format(Strings.Gen_H_DevNotFound_1, loc.DevicePath.ToString());
				return null;
			}
			IDeviceObject devO = OH.Resolve<IDeviceObject>(nProj, gdDev);
			return GetChannelLink(devO, loc, out stErrorMsg);
		}
		public static ParamLoc LocFromIoConnection(IIoChannel io)
		{
			return new ParamLoc(new DPath(io.DevicePath), io.ConnectorId, io.ParamId, new DPath(io.SubElemIdPath), io.VisibleElemPath);
		}
		/// <summary>
		/// Each failure returns null with a message naming the missing piece and the device's
		/// object path; stErrorMsg is set to "" only when every step succeeds.
		/// </summary>
		private static IoChannelLink GetChannelLink(IDeviceObject devO, ParamLoc loc, out string stErrorMsg)
		{
			IParameterSet pmSet = GetParamSet(devO, loc.ConnectorId);
			if (pmSet == null)
			{
				stErrorMsg = string.Format(Strings.Gen_H_UnknownConId_2, loc.ConnectorId, OH.GetObjPath(devO));
				return null;
			}
			if (!pmSet.Contains(loc.ParameterId))
			{
				stErrorMsg = string.Format(Strings.Gen_H_UnknownParamId_2, loc.ParameterId, OH.GetObjPath(devO));
				return null;
			}
			IParameter pm = pmSet.GetParameter(loc.ParameterId);
			DPath subElemVisiblePath;
			IDataElement subElem = GetSubElem(pm, loc.SubElemPath, out subElemVisiblePath);
			if (subElem == null)
			{
				stErrorMsg = string.Format(Strings.Gen_H_UnknownSubElemId_3, loc.SubElemPath, pm.VisibleName, OH.GetObjPath(devO));
				return null;
			}
			stErrorMsg = "";
			// The returned link carries a freshly built visible path: the parameter's visible name
			// followed by the visible names of the sub-elements walked, rather than the visible
			// path stored in the incoming location.
			string visibleElemPath = (pm.VisibleName + subElemVisiblePath).ToString();
			return new IoChannelLink(new ParamLoc(loc.DevicePath, loc.ConnectorId, loc.ParameterId, loc.SubElemPath, visibleElemPath), devO.MetaObject.ProjectHandle, pm, subElem);
		}
		/// <summary>
		/// Walks the id path one component at a time, matching each id against the Identifier of
		/// the current element's sub-elements. Example: ids [3, 1] pick the sub-element with id 3,
		/// then its child with id 1. An empty path returns the parameter itself with an empty
		/// visible path; a missing level or id returns null.
		/// </summary>
		public static IDataElement GetSubElem(IParameter pm, DPath subElemIdPath, out DPath subElemVisiblePath)
		{
			IDataElement de = pm;
			subElemVisiblePath = new DPath();
			int idx = 0;
			while (idx != subElemIdPath.NumComponents)
			{
				if (!de.HasSubElements)
				{
					return null;
				}
				// The delegate reads idx, which is safe here because Find runs before idx is
				// incremented.
				IDataElement sub = Fun.Find<IDataElement>(delegate (IDataElement elem) { return subElemIdPath[idx] == elem.Identifier; }, Fun.Cast<IDataElement>(de.SubElements));
				if (sub == null)
				{
					return null;
				}
				subElemVisiblePath = subElemVisiblePath + sub.VisibleName;
				de = sub;
				idx++;
			}
			return de;
		}
		/// <summary>
		/// A null connector id selects the device's own parameter set; otherwise the set hosted by
		/// the matching connector. Returns null for a null device or an unknown connector id.
		/// </summary>
		public static IParameterSet GetParamSet(IDeviceObject dev, int? iConnectorId)
		{
			if (dev == null)
			{
				return null;
			}
			if (!iConnectorId.HasValue)
			{
				return dev.DeviceParameterSet;
			}
			IConnector conn = GetConnector(dev, iConnectorId.Value);
			if (conn == null)
			{
				return null;
			}
			return conn.HostParameterSet;
		}
		public static IConnector GetConnector(IDeviceObject devO, int iConnectorId)
		{
			return Fun.Find<IConnector>(delegate (IConnector c) { return c.ConnectorId == iConnectorId; }, Fun.Cast<IConnector>(devO.Connectors));
		}
		
		private static bool TypeMatches(IModuleIoDecl iod, IDataElement de)
		{
			return TypeMatches(iod, de.GetTypeString());
		}
		/// <summary>
		/// Only primitive or bit types can be matched; structured types are rejected before any
		/// string comparison.
		/// </summary>
		public static bool TypeMatches(IModuleIoDecl iod, IType mappedType)
		{
			if (!LMH.IsPrimitiveType(mappedType) && mappedType.Class != TypeClass.Bit)
			{
				return false;
			}
			return TypeMatches(iod, mappedType.ToString());
		}
		/// <summary>
		/// Direction decides the assignment direction: a module output writes into the mapped
		/// target, so its type must be assignable to the mapped type; a module input reads from it,
		/// so the mapped type must be assignable to the module type.
		/// </summary>
		public static bool TypeMatches(IModuleIoDecl iod, string stMappedType)
		{
			if (iod.Dir == EModuleIo.Output)
			{
				return CompileInfo.IsAssignableTo(iod.Type, stMappedType);
			}
			return CompileInfo.IsAssignableTo(stMappedType, iod.Type);
		}
		
		/// <summary>
		/// Returns "" when the connection is acceptable or absent. Variable connections are always
		/// reported as unsupported, and any type not listed also yields "".
		/// </summary>
		public static string CheckIo(
			int nProj, Guid gdApp,
			IModuleRepository mrep,
			IModuleInstance mi, IModuleIoDecl iod,
			IIoConnection ioc, IDictionary<string, string> mapped,
			bool bCheckDirectConnectionSymmetry)
		{
			switch (ioc.ConnectionType)
			{
				case EIoConnectionType.Channel:
					return CheckIoChannel(nProj, gdApp, mi, iod, (IIoChannel)ioc, mapped);
				case EIoConnectionType.Expression:
					return CheckIoExpression(nProj, gdApp, iod, (IIoExpression)ioc);
				case EIoConnectionType.DirectConn:
					return CheckIoDirectConnection(nProj, mrep, mi, iod, (IIoDirectConnection)ioc, bCheckDirectConnectionSymmetry);
				case EIoConnectionType.NoConnection:
					return "";
				case EIoConnectionType.Variable:
					return string.Format(Strings.Gen_H_UnsupportedMapping_2, iod.Id, ioc.Serialize());
				case EIoConnectionType.None:
					return "";
			}
			return "";
		}
		/// <summary>
		/// Checks run in order and stop at the first failure: channel exists, not mapped to another
		/// variable, same device as the application, direction, type, and finally not already
		/// claimed by another module in this run. Only a fully valid channel is recorded in mapped.
		/// </summary>
		private static string CheckIoChannel(
			int nProj, Guid gdModuleApp,
			IModuleInstance mi, IModuleIoDecl iod, IIoChannel ioc,
			IDictionary<string, string> mapped)
		{
			string stError;
			IoChannelLink cl = GetChannelLink(nProj, ioc, out stError);
			if (cl == null)
			{
				return string.Format(Strings.Gen_H_IoNotFound_3, iod.Id, ioc.Display(), stError);
			}
			
			// find out if io is already mapped, otherwise check if it is mapped correctly
			if (cl.DataElement.IoMapping.VariableMappings.Count > 0)
			{
				// The expected variable is the application name, a dot, then the instance's
				// function block path joined with the IO's variable path; existing mappings are
				// compared case-insensitively against it.
				string stInstVar = OH.GetObjName(nProj, gdModuleApp) + "." + (GenH.GetInstFBPath(ModuleRepository.Singleton, mi) + iod.VarPath).ToString();
				foreach (IVariableMapping vm in cl.DataElement.IoMapping.VariableMappings)
				{
					if (!vm.Variable.ToUpperInvariant().Equals(stInstVar.ToUpperInvariant()))
					{
						return string.Format(Strings.Gen_H_MapOther_2, iod.Id, ioc.Display());
					}
				}
			}
			
			// check the device and application
			IMetaObjectStub st = OH.GetStub(nProj, gdModuleApp);
			IMetaObjectStub stApp = OH.FindRoot(st);
			// Both stubs are followed to their root object, so the channel's device and the
			// application must live under the same top-level object.
			IMetaObjectStub stDev = OH.FindRoot(OH.GetStub(nProj, cl.DeviceGuid));
			if (stApp.ObjectGuid != stDev.ObjectGuid)
			{
				return string.Format(Strings.Gen_H_IoDiffDevice_3, ioc.DevicePath, iod.Id, GenH.GetAppPath(st));
			}

			// check if input is mapped to (another) input or output mapped to (another) output
			if (IsInput(cl.Parameter) && iod.Dir == EModuleIo.Output)
			{
				return string.Format(Strings.Gen_H_IoInToIn_1, iod.Id);
			}
			else if (IsOutput(cl.Parameter) && iod.Dir == EModuleIo.Input)
			{
				return string.Format(Strings.Gen_H_IoOutToOut_1, iod.Id);
			}
			
			// check if type matches
			if (!TypeMatches(iod, cl.DataElement))
			{
				return string.Format(Strings.Gen_H_IoInvType_3, iod.Id, iod.Type, cl.DataElement.GetTypeString());
			}

			// inform the user if other modules are mapped to the same IO channel
			string stLoc = cl.Locator.ToString();
			string stPath;
			if (mapped.TryGetValue(stLoc, out stPath))
			{
				// The stored value is split on '_' back into its parts: component 0 is the first
				// instance's guid, 1 its IO id, 2 its instance name.
				DPath path = new DPath(stPath, '_');
				// An info entry is logged against the first instance that claimed the channel,
				// while the error returned belongs to the current one.
				Logging.Write(string.Format(Strings.Gen_H_MapModInfo_2, path.Components[1], mi.InstanceName), new Guid(path.Components[0]), nProj, -1, 0, ELogSeverity.Info, MessageCatModuleTree.Inst);
				return string.Format(Strings.Gen_H_MapMod_3, iod.Id, ioc.Display(), path.Components[2]);
			}
			else
			{
				// Records this instance as owner in the form guid_ioId_instanceName, matching the
				// split above.
				string stValue = mi.InstanceGuid.ToString() + "_" + iod.Id + "_" + mi.InstanceName;
				mapped.Add(stLoc, stValue);
				return "";
			}
		}
		/// <summary>
		/// The expression text is precompiled in the application's context; a null result or a null
		/// type gives a generic invalid-expression message before any type check.
		/// </summary>
		public static string CheckIoExpression(
			int nProj, Guid gdApp,
			IModuleIoDecl iod, IIoExpression ioc)
		{
			ILanguageModelManager4 lmMgr4 = SystemInstances.LanguageModelMgr as ILanguageModelManager4;
			IPreCompileContext pccSrc = lmMgr4.GetPrecompileContext(gdApp);
			string stExprText = ioc.Serialize();
			IExpressionInfo eiSrc = pccSrc.GetExpressionInfo(Guid.Empty, stExprText);
			if (eiSrc == null)
			{
				return Strings.Gen_H_InvalidExpression;
			}
			if (eiSrc.Type == null)
			{
				return Strings.Gen_H_InvalidExpressionT;
			}
			if (!TypeMatches(iod, eiSrc.Type))
			{
				return string.Format(Strings.Gen_H_InvalidExpressionWrongType_3, iod.Id, iod.Type, eiSrc.Type.ToString());
			}
			// For String IOs the expression text must contain only ASCII characters.
			if (GenH.StrEqCI(iod.Type, "String") && !CompileInfo.HasOnlyASCIICharacters(stExprText))
			{
				return string.Format(Strings.Gen_H_InvalidExpressionWrongType_2, iod.Id, iod.Type);
			}
			// Outputs must be writable targets, so the visitor rejects expressions such as calls,
			// operators or assignments.
			if (iod.Dir == EModuleIo.Output)
			{
				CheckExpressionVisitor visit = new CheckExpressionVisitor(eiSrc.Type.Class == TypeClass.Bit);
				eiSrc.Expression.AcceptVisitor(visit);
				if (!visit.ExpressionOK)
				{
					return string.Format(Strings.Err_Check_Io_NotAssignable_2, iod.Id, stExprText);
				}
			}
			return "";
		}
		/// <summary>
		/// Resolves the other side of a direct connection and checks, in order, that it exists,
		/// that its module and IO exist, that directions differ, that types match, that both ends
		/// do not sit in different applications on the same device, and, when asked, that the other
		/// side points back here.
		/// </summary>
		private static string CheckIoDirectConnection(
			int nProj, IModuleRepository mrep, 
			IModuleInstance mi, IModuleIoDecl iod, IIoDirectConnection ioc,
			bool bCheckDirectConnectionSymmetry)
		{
			// find other module instance
			IModuleInstance target = IOH.GetDirectTarget(GenH.GetToplevelU(nProj), mi, ioc);
			if (target == null)
			{
				return string.Format(Strings.Gen_H_DirectMappingTarget_2, iod.Id, ioc.OtherInstancePath);
			}
			// find other module of this instance
			IModule mTarget = mrep.Find(target.ModulePath);
			// If the target's module is not in the repository the remaining checks are skipped and
			// the connection is accepted.
			if (mTarget == null)
			{
				return "";
			}
			// find other io of that module
			IModuleIoDecl iodOther = ModuleRepository.FindIo(mTarget, ioc.OtherIoId);
			if (iodOther == null)
			{
				return string.Format(Strings.Gen_H_DirectMappingIo_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId);
			}
			
			if (iod.Dir == iodOther.Dir)
			{
				string figTemplate = iod.Dir == EModuleIo.Input ? Strings.Gen_H_DirectInToIn_1 : Strings.Gen_H_DirectOutToOut_1;
				return string.Format(figTemplate, iod.Id);
			}
			if (!TypeMatches(iod, iodOther.Type))
			{
				return  string.Format(Strings.Gen_H_DirectWrongType_3, iod.Id, iod.Type, iodOther.Type);
			}
						
			// check if the two connections connect modules on two plcs
			IModuleInstance toplevel = GenH.GetToplevelInst(mi);
			IModule toplevelMod = mrep.Find(toplevel.ModulePath);
			IModuleInstance targetTL = GenH.GetToplevelInst(target);
			IModule targetTLMod = mrep.Find(targetTL.ModulePath);
			// The home location check runs only when both top-level modules are found; otherwise
			// it is skipped silently.
			if (toplevelMod != null && targetTLMod != null)
			{
				string homeLoc = GenH.GetHomeLocationTL(toplevelMod, toplevel);
				string targetLoc = GenH.GetHomeLocationTL(targetTLMod, targetTL);
				// Two home locations that differ as strings but refer to the same device are
				// rejected.
				if (!GenH.StrEqCI(homeLoc, targetLoc) && GenH.DeviceEq(homeLoc, targetLoc))
				{
					return string.Format(Strings.Gen_H_DirectRemoteDeviceEq_3, iod.Id, homeLoc, targetLoc);
				}
			}

			// check symmetry:
			// the mapped "other" module must be mapped to this module and port
			if (bCheckDirectConnectionSymmetry)
			{
				// Finds the target's mapping for the other IO by case-insensitive declaration id.
				IIoMapping iom = Fun.Find<IIoMapping>(delegate (IIoMapping m) { return GenH.StrEqCI(iodOther.Id, m.DeclId); }, target.IoMapping);
				if (iom == null || iom.Connection.ConnectionType == EIoConnectionType.None)
				{
					return string.Format(Strings.Gen_H_DirectOtherNotMapped_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId);
				}
				IIoConnection iocV = iom.Connection;
				if (iocV.ConnectionType != EIoConnectionType.DirectConn)
				{
					return string.Format(Strings.Gen_H_DirectOtherNotDirect_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId);
				}
				IIoDirectConnection iodOtherMapped = (IIoDirectConnection)iocV;
				IModuleInstance mappedInst = IOH.GetDirectTarget(GenH.GetToplevelU(nProj), target, iodOtherMapped);
				// Symmetry holds only if the other side names this IO id and its relative path
				// resolves back to this same instance.
				if (!GenH.StrEqCI(iod.Id, iodOtherMapped.OtherIoId) || !GenH.ModuleInstanceEq(mi, mappedInst))
				{
					return string.Format(Strings.Gen_H_DirectOtherNotToThis_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId);
				}
			}
			return "";
		}
				
		/// <summary>
		/// Returns the new mapping's Id, or -1 with a message when the location cannot be resolved
		/// or the element already has any variable mapping, so a channel carries at most one
		/// mapping added here.
		/// </summary>
		public static Int64 Map(IDeviceObject devO, ParamLoc loc, string stInstName, out string stErrorMsg)
		{
			IDataElement de = GetWritableElem(devO, loc, out stErrorMsg);
			if (de == null)
			{
				return -1;
			}
			IVariableMappingCollection mappings = de.IoMapping.VariableMappings;
			if (mappings.Count != 0)
			{
				stErrorMsg = string.Format(Strings.IOH_Err_Channel_Already_Mapped_2, loc, mappings[0].Variable);
				return -1;
			}
			return mappings.AddMapping(stInstName, false).Id;
		}
		/// <summary>
		/// Removes the first mapping whose variable matches case-insensitively; returns false if
		/// the element cannot be resolved or nothing matches.
		/// </summary>
		public static bool UnMap(IDeviceObject devO, ParamLoc loc, string stMappedVar, out string stErrorMsg)
		{
			IDataElement de = GetWritableElem(devO, loc, out stErrorMsg);
			if (de != null)
			{
				IVariableMappingCollection mappings = de.IoMapping.VariableMappings;
				IVariableMapping itemToRemove = Fun.Find<IVariableMapping>(delegate(IVariableMapping vm_) { return GenH.StrEqCI(stMappedVar, vm_.Variable); }, Fun.Cast<IVariableMapping>(mappings));
				if (itemToRemove != null)
				{
					mappings.Remove(itemToRemove);
					return true;
				}
			}
			return false;
		}
		public static IDataElement GetWritableElem(IDeviceObject devO, ParamLoc loc, out string stErrorMsg)
		{
			IoChannelLink cl = GetChannelLink(devO, loc, out stErrorMsg);
			if (cl != null)
			{
				return cl.DataElement;
			}
			return null;
		}
		
		
		/// <summary>
		/// The device guid is resolved once, when the action is built. Doing maps and throws
		/// GeneratorException if Map reports any message; undoing unmaps by instance name and
		/// ignores the result.
		/// </summary>
		public static IReversableUndoableAction MapIoAction(int nProj, ParamLoc loc, string stInstname)
		{
			return new GenericObjAction<IDeviceObject>(
				nProj, IoChannelLink.GetDeviceGuid(nProj, loc.DevicePath),
				delegate(IDeviceObject devO)
				{
					string stErrorMsg;
					Map(devO, loc, stInstname, out stErrorMsg);
					if (stErrorMsg != "")
					{
						throw new GeneratorException(stErrorMsg, new LoggerPosObject(nProj, devO.MetaObject.ObjectGuid, -1, 0));
					}
				},
				delegate(IDeviceObject devO)
				{
					string stErrorMsg;
					UnMap(devO, loc, stInstname, out stErrorMsg);
				}, 
				String.Format(Strings.Gen_H_Act_Map_Io_2, loc, stInstname), 
				String.Format(Strings.Gen_H_Act_Unmap_Io_2, loc, stInstname));
		}
		
		/// <summary>
		/// Classifies a direct connection target: not found, module missing, a side without home
		/// location (empty string), different home locations (remote), or same home location.
		/// </summary>
		public static EDirectIoTargetStats CheckDirectIoTarget(IEnumerable<IModuleInstance> toplevel, IModuleRepository mrep, IModuleInstance mi, IIoDirectConnection iocD)
		{
			IModuleInstance target = GetDirectTarget(toplevel, mi, iocD);
			if (target == null)
			{
				return EDirectIoTargetStats.NotFound;
			}
			IModuleInstance tl1 = GenH.GetToplevelInst(mi);
			IModuleInstance tl2 = GenH.GetToplevelInst(target);
			IModule mTarget1 = mrep.Find(tl1.ModulePath);
			IModule mTarget2 = mrep.Find(tl2.ModulePath);
			if (mTarget1 == null || mTarget2 == null)
			{
				return EDirectIoTargetStats.ModuleNotFound;
			}
			string  primary =  GenH.GetHomeLocationTL(mTarget1, tl1);
			string  secondary =  GenH.GetHomeLocationTL(mTarget2, tl2);
			if (primary == "" || secondary == "")
			{
				return EDirectIoTargetStats.NotMappedToApp;
			}
			if (!GenH.StrEqCI(primary, secondary))
			{
				return EDirectIoTargetStats.RemoteApp;
			}
			return EDirectIoTargetStats.SameApp;
		}
		public static string DisplayDirectIo(IEnumerable<IModuleInstance> toplevel,  IModuleRepository mrep, IModuleInstance mi, IIoDirectConnection iod)
		{
			EDirectIoTargetStats target = CheckDirectIoTarget(toplevel, mrep, mi, iod);
			// Only remote targets get a suffix appended to the connection's display text.
			string remoteLoc = target == EDirectIoTargetStats.RemoteApp ?  " (" + Strings.Gen_H_DirectIoRemote + ")"  : "";
			return iod.Display() + remoteLoc;
		}

		public static IModuleInstance GetDirectTarget(IEnumerable<IModuleInstance> tlAll, IModuleInstance mi, IIoDirectConnection iocD)
		{
			// The other instance path is '/'-separated and resolved relative to mi among the
			// top-level instances.
			DPath path = new DPath(iocD.OtherInstancePath, '/');
			IModuleInstance target = PathH.FollowRelativePath(tlAll, mi, path);
			return target;
		}

	}
	#endregion

	/// <summary>
	/// Decides whether an expression can be the target of a write. m_bOK starts true and is cleared
	/// by node kinds that produce values rather than locations; access expressions recurse into
	/// their parts, and most statement kinds change nothing.
	/// </summary>
	public class CheckExpressionVisitor : IExprVisitor
	{
		/// <summary>
		/// True when the expression being checked has bit type, which makes a literal acceptable.
		/// </summary>
		bool m_bIsBit; 
		bool m_bOK = true;
		public CheckExpressionVisitor(bool bIsBit)
		{
			m_bIsBit = bIsBit;
		}
		public bool ExpressionOK { get { return m_bOK; } }

		public void visit(IWhileStatement whilst)
		{
		}

		public void visit(IRepeatStatement repeat)
		{
		}

		public void visit(IForStatement forloop)
		{	
		}

		public void visit(IExitStatement exit)
		{	
		}

		public void visit(IContinueStatement cont)
		{	
		}

		public void visit(ISequenceStatement seq)
		{	
		}

		/// <summary>
		/// An assignment inside the expression means it is not a plain target.
		/// </summary>
		public void visit(IAssignmentExpression assign)
		{
			m_bOK = false;	
		}

		public void visit(IIfStatement ifst)
		{
		}

		public void visit(IReturnStatement returnst)
		{
		}

		public void visit(IJumpStatement gotost)
		{
		}

		public void visit(ILabelStatement label)
		{
		}

		public void visit(ICommentStatement comment)
		{
		}

		public void visit(IPragmaStatement pragma)
		{
		}

		public void visit(IExpressionStatement expstat)
		{
		}

		public void visit(ICallExpression call)
		{
			m_bOK = false;
		}

		public void visit(IOperatorExpression op)
		{
			m_bOK = false;
		}

		public void visit(IConversionExpression conv)
		{
			 m_bOK = false;
		}

		public void visit(IThisExpression thisexp)
		{
			m_bOK = false;
		}

		public void visit(IBaseExpression baseexp)
		{
			m_bOK = false;
		}

		/// <summary>
		/// Overwrites the flag with m_bIsBit instead of only clearing it: a literal is accepted for
		/// a bit target and rejected for any other.
		/// </summary>
		public void visit(ILiteralExpression literal)
		{
			m_bOK = m_bIsBit; 
		}

		public void visit(IAddressExpression address)
		{
		}

		public void visit(IVariableExpression variable)
		{
		}

		/// <summary>
		/// Only the indexed variable is visited, so the index expressions themselves are not
		/// checked.
		/// </summary>
		public void visit(IIndexAccessExpression indexaccess)
		{
			if (indexaccess.Var != null)
			{
				indexaccess.Var.AcceptVisitor(this);
			}
		}

		/// <summary>
		/// Only the right-hand part of a component access is visited; the left side is not checked.
		/// </summary>
		public void visit(ICompoAccessExpression compo)
		{
			if (compo.Right != null)
			{
				compo.Right.AcceptVisitor(this);
			}	
		}

		/// <summary>
		/// A dereference is judged by its base expression.
		/// </summary>
		public void visit(IDeRefAccessExpression deref)
		{
			if (deref.Base != null)
			{
				deref.Base.AcceptVisitor(this);
			}
		}

		public void visit(IGlobalScopeExpression globexp)
		{
			if (globexp.Base != null)
			{
				globexp.Base.AcceptVisitor(this);
			}
		}

		public void visit(IEmptyStatement empty)
		{
		}

		/// <summary>
		/// Both bounds of a range are visited when present, so either bound can clear the flag.
		/// </summary>
		public void visit(ICaseRangeExpression caserange)
		{
			if (caserange.Low != null)
			{
				caserange.Low.AcceptVisitor(this);
			}	

			if (caserange.High != null)
			{
				caserange.High.AcceptVisitor(this);
			}	
		}

		public void visit(ICaseLabelStatement caselabel)
		{
		}

		public void visit(ICaseStatement casest)
		{
		}

		public void visit(IBreakPointStatement bpstate)
		{
		}

		public void visit(IDefineReference defref)
		{
			m_bOK = false;
		}

		public void visit(IVariableReference varref)
		{
			m_bOK = false;
		}

		public void visit(ITypeReference typeref)
		{
			m_bOK = false;
		}

		public void visit(IPouReference pouref)
		{
			m_bOK = false;
		}

		public void visit(IDefinedExpression defexp)
		{
			m_bOK = false;
		}

		public void visit(IPragmaOperatorExpression popexp)
		{
			m_bOK = false;	
		}

		public void visit(IPragmaIfStatement pifst)
		{
		}

		public void visit(IDefineStatement defstate)
		{
		}

		public void visit(IHasTypeExpression hastype)
		{
			m_bOK = false;
		}

		public void visit(IHasAttributeExpression hasattribute)
		{
			m_bOK = false;
		}

		public void visit(IHasValueExpression hasvalue)
		{
			m_bOK = false;
		}
		public void visit(IPragmaAssertion assertion)
		{	
		}

	}
}
