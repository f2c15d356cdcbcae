/*
 * Resolves module IO connections to device parameters, checks that they are valid, and adds or
 * removes channel variable mappings. A channel is turned into a ParamLoc, then into a device Guid
 * and device object. From there the code picks the device's own parameter set or a connector's
 * host parameter set, looks up the parameter, and walks the sub elements to build an
 * IoChannelLink. CheckIo sends each connection to a channel, expression or direct-connection
 * check, and each returns "" when it accepts the connection or a formatted message otherwise. The
 * mapped dictionary passed into repeated CheckIo calls is shared state: channels claimed by
 * earlier calls are reported as conflicts for later ones, so call order decides which instance
 * gets the error.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.AppLoader;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Validation;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Meta;
using PELTELOR.ElreVia.Logging;
using PELTELOR.ElreVia.Settings;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer {
	/*
        IOH := IO-Handler, a static library class for handling forth and back translation of 
               IIoConnections to/from IoChannels located in devices. Some Validation functions included.
	*/
    
    /// <summary>
	/// Static helper functions for IOs.
	/// </summary>
	static class IOH
    { 		        
        /// <summary>
        /// Only ChannelType.Output matches here and only ChannelType.Input in IsInput, so a
        /// parameter of any other channel type passes both direction checks in CheckIoChannel.
        /// </summary>
        public static bool IsOutput(IParameter pm) {
            return pm.ChannelType == ChannelType.Output;
        }

        public static bool IsInput(IParameter pm) {
            return pm.ChannelType == ChannelType.Input;
        }

        /// <summary>Gets the (Input/Output) channel link for an IIoChannel</summary>
        public static IoChannelLink GetChannelLink(int nProj, IIoChannel ioc, out string stErrorMsg) {
            // Converting to a ParamLoc first lets channel objects and plain locations share one
            // resolution path.
            ParamLoc loc = LocFromIoConnection(ioc);
            return IOH.GetChannelLink(nProj, loc, out stErrorMsg);
        }

        public static IoChannelLink GetChannelLink(int nProj, ParamLoc loc, out string stErrorMsg)
        {
            // get device
            Guid gdDevice = IoChannelLink.GetDeviceGuid(nProj, loc.DevicePath);
            // An empty Guid means the device path did not resolve; the message names the path and
            // null is returned before any object is resolved.
            if (gdDevice == Guid.Empty) {
                stErrorMsg = string.Format(Strings.Gen_H_DevNotFound_1, loc.DevicePath.ToString());
                return null;
            }
            IDeviceObject devO = OH.Resolve<IDeviceObject>(nProj, gdDevice);
            return GetChannelLink(devO, loc, out stErrorMsg);
        }

        /// <summary>Converts a IIoChannel to an ParamLoc</summary>
        public static ParamLoc LocFromIoConnection(IIoChannel io) {
            return new ParamLoc(new DPath(io.DevicePath), io.ConnectorId, io.ParamId, new DPath(io.SubElemIdPath), io.VisibleElemPath);
        }

		/// <summary>loc will be resolved within devO.</summary>
		static IoChannelLink GetChannelLink(IDeviceObject devO, ParamLoc loc, out string stErrorMsg) {

			// A null ConnectorId selects the device parameter set; an id with no matching
			// connector gives null and the unknown-connector message.
			IParameterSet ps = GetParamSet(devO, loc.ConnectorId);
			if (ps == null) {
				stErrorMsg = string.Format(Strings.Gen_H_UnknownConId_2, loc.ConnectorId, OH.GetObjPath(devO));
				return null;
			}

			// Contains is checked before GetParameter so a missing id yields a message naming the
			// id and device path.
			if (!ps.Contains(loc.ParameterId)) {
				stErrorMsg = string.Format(Strings.Gen_H_UnknownParamId_2, loc.ParameterId, OH.GetObjPath(devO));
				return null;
			}
			IParameter pm = ps.GetParameter(loc.ParameterId);
			DPath subElemVisiblePath;
			// An empty SubElemPath makes GetSubElem return the parameter itself with an empty
			// visible path.
			IDataElement subElem = GetSubElem (pm, loc.SubElemPath, out subElemVisiblePath);
			if (subElem == null) {
				stErrorMsg = string.Format(Strings.Gen_H_UnknownSubElemId_3, loc.SubElemPath, pm.VisibleName, OH.GetObjPath(devO));
				return null;
			}
			
			// Success must leave the message as "" rather than null, because MapIoAction detects
			// failure by comparing stErr with "".
			stErrorMsg = "";
			// The visible path is rebuilt from the parameter's visible name plus each sub
			// element's visible name, replacing loc.VisibleElemPath; e.g. parameter "Out" with sub
			// elements named "Byte0" then "Bit1" gives a three-component path Out, Byte0, Bit1.
			string stNewVisibleElemPath = (pm.VisibleName + subElemVisiblePath).ToString();
			
			// The new location keeps the caller's device path, connector, parameter and
			// sub-element ids; only the visible path is replaced.
			return new IoChannelLink(
				new ParamLoc(loc.DevicePath, 
				             loc.ConnectorId, 
				             loc.ParameterId, loc.SubElemPath, 
				             stNewVisibleElemPath),
				devO.MetaObject.ProjectHandle, pm, subElem);
		}
		
		/// <summary>
		/// Descends one level per component of subElemIdPath, starting at the parameter itself. It
		/// returns null as soon as a level has no sub elements or no sub element with the requested
		/// identifier, and in that case the out path holds only the levels matched so far.
		/// </summary>
		public static IDataElement GetSubElem(IParameter pm, DPath subElemIdPath, out DPath subElemVisiblePath) {
			IDataElement de = pm;
			int idx = 0;
			subElemVisiblePath = new DPath();
			while (idx != subElemIdPath.NumComponents) {
				if (!de.HasSubElements)
 					return null;
 				// Compares each sub element's Identifier with the current path component using ==.
 				IDataElement nextde = Fun.Find(sub => subElemIdPath[idx] == sub.Identifier, Fun.Cast<IDataElement>(de.SubElements));
 				if (nextde == null)
 					return null;
				subElemVisiblePath = subElemVisiblePath + nextde.VisibleName;
 				de = nextde; 
    	 		idx++;
			}
			return de;
		}
		
		/// <summary> if iConectorId==null, returns deviceParameterSet, else returns the hostParameterSet </summary>
		public static IParameterSet GetParamSet(IDeviceObject dev, int? iConnectorId) {
			// A null device gives null, which GetChannelLink reports as an unknown connector.
			if (dev == null)
				return null;
			if (!iConnectorId.HasValue)
				return dev.DeviceParameterSet; // else
			// The connector is looked up by id among the device's connectors; a missing connector
			// ends in null.
			IConnector c = GetConnector(dev, iConnectorId.Value);
			if (c == null)
				return null;
			return c.HostParameterSet; // return the connected parameter set
		}

        public static IConnector GetConnector(IDeviceObject devO, int iConnectorId) {
            // GetParamSet treats a null result from this lookup as an unknown connector.
            return Fun.Find(c => c.ConnectorId == iConnectorId, Fun.Cast<IConnector>(devO.Connectors));
        }

		/// <summary>mapped types are cannonical (see IType.GetDataTypeString)</summary>
		private static bool TypeMatches(IModuleIoDecl iod, IDataElement de) 
        {
			// Compares the element's type string directly, without the primitive-type check that
			// the IType overload applies.
			return TypeMatches(iod, de.GetTypeString());
		}

		/// <summary>mapped types are cannonical (see IType.GetDataTypeString)</summary>
		public static bool TypeMatches(IModuleIoDecl iod, IType mappedType)
        {
            // Non-primitive mapped types never match, whatever their assignability.
            if (!LMH.IsPrimitiveType(mappedType))
				return false;
            return IOH.TypeMatches(iod, mappedType.ToString());
 		}	    
 		
		public static bool TypeMatches(IModuleIoDecl iod, string stMappedType)
        {
		    // Direction sets which way assignability is checked: for an Out declaration iod.Type
		    // must be assignable to the mapped type, for any other direction the mapped type must
		    // be assignable to iod.Type. E.g. an Out declaration of INT on a DINT channel needs
		    // INT assignable to DINT.
		    if (iod.Dir == EModuleIo.Out)
				return CompileInfo.IsAssignableTo(iod.Type, stMappedType);
		    return CompileInfo.IsAssignableTo(stMappedType, iod.Type);		    
 		}	    

        /// <summary>checks if the given ioconnection is compatible with the given declaration. mapped must contain all mapped channels and will be updated with ioc from mi</summary>
   		public static string CheckIo(int nProj, Guid gdApp, IModuleRepository mrep, IModuleInstance mi, IModuleIoDecl iod, IIoConnection ioc, IDictionary<string, string> mapped, bool bCheckDirectConnectionSymmetry)
        {
            // None and Identifier connections are accepted without checks, and Void is always
            // rejected; any connection type not listed falls through to "".
            switch (ioc.ConnectionType)
            {
                case EIoConnectionType.Channel:
       		        // Only the channel branch reads or adds entries in mapped.
       		        return IOH.CheckIoChannel (nProj, gdApp, mi, iod, (IIoChannel)ioc, mapped);
                case EIoConnectionType.Expression:
       		        return IOH.CheckIoExpression (nProj, gdApp, iod, (IIoExpression)ioc);
                case EIoConnectionType.DirectIO:
       		        return IOH.CheckIoDirectConnection(nProj, mrep, mi, iod, (IIoDirectConnection)ioc, bCheckDirectConnectionSymmetry);
                case EIoConnectionType.None:
       		        return "";
                case EIoConnectionType.Void:
                    return string.Format(Strings.Gen_H_UnsupportedMapping_2, iod.Id, ioc.Serialize());
                case EIoConnectionType.Identifier:
		            return "";
		    }
		    return "";
        }

        private static string CheckIoChannel(int nProj, Guid gdModuleApp, IModuleInstance mi, IModuleIoDecl iod, IIoChannel ioc, IDictionary<string, string> mapped) 
        {
            // resolve ioc
            string stErrorMsg;
            // The resolution message is wrapped into an IO-not-found message together with the
            // declaration id and the channel display text.
            IoChannelLink chanLink = GetChannelLink(nProj, ioc, out stErrorMsg);
            if (chanLink == null)
                return string.Format(Strings.Gen_H_IoNotFound_3, iod.Id, ioc.Display(), stErrorMsg);

            // check is already mapped
            if (chanLink.DataElement.IoMapping.VariableMappings.Count > 0) {
    			// Every existing mapping on the channel must name this instance's variable, built
    			// as application name, ".", instance FB path and VarPath and compared in upper
    			// case; a single other variable rejects the channel.
    			string stTarget = OH.GetObjName(nProj, gdModuleApp) + "." + (GenH.GetInstFBPath (ModuleRepository.Singleton, mi) + iod.VarPath); // without "prg."
			    foreach (IVariableMapping vm in chanLink.DataElement.IoMapping.VariableMappings) 
					if (!vm.Variable.ToUpperInvariant().Equals(stTarget.ToUpperInvariant()))
        				return string.Format (Strings.Gen_H_MapOther_2, iod.Id, ioc.Display()); // mapped to something else!
		    }
		        		    
		    // Check direction and types
		    IMetaObjectStub gMa = OH.GetStub(nProj, gdModuleApp);
		    // Both the module application and the channel's device are reduced to their root
		    // objects, and a connection is allowed only when those roots are the same object.
		    IMetaObjectStub gMAr = OH.FindRoot(gMa);
		    IMetaObjectStub gDAr = OH.FindRoot(OH.GetStub(nProj, chanLink.DeviceGuid));
		    if (gMAr.ObjectGuid != gDAr.ObjectGuid) 
    			return string.Format(Strings.Gen_H_IoDiffDevice_3, ioc.DevicePath, iod.Id, GenH.GetAppPath(gMa));
		    		    
		    // An input channel cannot serve an Out declaration, and an output channel cannot serve
		    // an In declaration.
		    if (IOH.IsInput(chanLink.Parameter) && iod.Dir == EModuleIo.Out) 
    			return string.Format(Strings.Gen_H_IoInToIn_1, iod.Id);
		    
            if (IOH.IsOutput(chanLink.Parameter) && iod.Dir == EModuleIo.In) 
    			return string.Format(Strings.Gen_H_IoOutToOut_1, iod.Id);
		
		    // Check types
		    if (!TypeMatches(iod, chanLink.DataElement))
    			return string.Format(Strings.Gen_H_IoInvType_3, iod.Id, iod.Type, chanLink.DataElement.GetTypeString());
		
		    // Check ioc mapped by other modules
		    string stId = chanLink.Locator.ToString();
    		// The value joins instance Guid, declaration id and instance name with '_'; e.g.
    		// instance "Pump" with declaration "Start" gives "<guid>_Start_Pump".
    		string stVal = mi.InstanceGuid.ToString() + "_" + iod.Id + "_" + mi.InstanceName;
		    string stReturn;
		    // The key is the channel locator string, so a second declaration resolving to the same
		    // channel lands here. The earlier owner's value is split on '_' back into Guid,
		    // declaration id and instance name; an info entry is logged against that Guid and the
		    // error names that instance.
		    if (mapped.TryGetValue(stId, out stReturn)) { 					// error case - already mapped:
    			DPath dp = new DPath(stReturn, '_');
                Logging.Write(string.Format(Strings.Gen_H_MapModInfo_2, dp.Components[1], mi.InstanceName), new Guid(dp.Components[0]), nProj, -1, 0, ELogSeverity.Info, MessageCatModuleTree.Inst);
    			return string.Format(Strings.Gen_H_MapMod_3, iod.Id, ioc.Display(), dp.Components[2]); 
		    }

		    // Reached only when the key is absent, so Add never meets a duplicate key here.
		    mapped.Add(stId, stVal); // add all correct mapped ioc's of all modules to a dictionary.                     	      
		    return "";
        }
	
	    public static string CheckIoExpression(int nProj, Guid gdApp, IModuleIoDecl iod, IIoExpression ioc) {  
    		  // get expression information
            ILanguageModelManager4 lmm = SystemInstances.LanguageModelMgr as ILanguageModelManager4;
            // The expression is analysed in the precompile context of gdApp; null info means the
            // text is not a valid expression and a null Type means no type could be determined.
            IPreCompileContext ctx = lmm.GetPrecompileContext(gdApp);
            String stExpr = ioc.Serialize();
            IExpressionInfo ei = ctx.GetExpressionInfo(Guid.Empty, stExpr);
            if (ei == null) 
                return Strings.Gen_H_InvalidExpression;
            if (ei.Type == null)
                return Strings.Gen_H_InvalidExpressionT;
            if (!TypeMatches(iod, ei.Type)) 
                return string.Format(Strings.Gen_H_InvalidExpressionWrongType_3, new object[] {iod.Id, iod.Type, ei.Type.ToString()});  
            // Declarations of type String also require the expression text to contain only ASCII
            // characters.
            if (GenH.StrEqCI(iod.Type, "String") && !CompileInfo.HasOnlyASCIICharacters(stExpr))
                return string.Format(Strings.Gen_H_InvalidExpressionWrongType_2, new object[] {iod.Id, iod.Type});    
		    return "";
	    }
	    
        /// <summary>pre: ic instanceof IIoDirectConnection</summary>        
        private static string CheckIoDirectConnection(int nProj, IModuleRepository mrep, IModuleInstance mi, IModuleIoDecl iod, IIoDirectConnection ioc, bool bCheckDirectConnectionSymmetry) {
		    // The project's top-level instances are the search space for resolving the other
		    // side's relative path.
		    IEnumerable<IModuleInstance> tlAll = GenH.GetToplevelU(nProj);
		    IModuleInstance miOther = GetDirectTarget(tlAll, mi, ioc);
		    if (miOther == null)
		        return string.Format(Strings.Gen_H_DirectMappingTarget_2, iod.Id, ioc.OtherInstancePath);
		    IModule modOther = mrep.Find(miOther.ModulePath);
		    // A target instance whose module is no longer found is accepted with "".
		    if (modOther == null)
    			return ""; // case module deleted
		    IModuleIoDecl iodOther = ModuleRepository.FindIo(modOther, ioc.OtherIoId);
		    if (iodOther == null)
		        return string.Format(Strings.Gen_H_DirectMappingIo_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId);
		    
		    // A direct link needs opposite directions; the message chosen depends on whether both
		    // are In or both are Out.
		    if (iod.Dir == iodOther.Dir)
		        return string.Format(iod.Dir == EModuleIo.In ? Strings.Gen_H_DirectInToIn_1 : Strings.Gen_H_DirectOutToOut_1, iod.Id);
		    // The other declaration's type string is checked with this declaration's direction
		    // rules.
		    if (!TypeMatches(iod, iodOther.Type)) 
		        return string.Format(Strings.Gen_H_DirectWrongType_3, new Object[] {iod.Id, iod.Type, iodOther.Type});  
		    
		    IModuleInstance tlInst1 = GenH.GetToplevelInst(mi);
		    IModule mod1 = mrep.Find(tlInst1.ModulePath);
		    IModuleInstance tlInst2 = GenH.GetToplevelInst(miOther);
		    IModule mod2 = mrep.Find(tlInst2.ModulePath);
		    
		    // This check runs only when both top-level modules are found; home locations that
		    // differ as strings but that DeviceEq places on the same device are rejected.
		    if (mod1 != null && mod2 != null) {
		        string hloc1 = GenH.GetHomeLocationTL(mod1, tlInst1);
		        string hloc2 = GenH.GetHomeLocationTL(mod2, tlInst2);
    		    if (!GenH.StrEqCI(hloc1, hloc2) && GenH.DeviceEq(hloc1, hloc2)) 
        			return string.Format(Strings.Gen_H_DirectRemoteDeviceEq_3, iod.Id, hloc1, hloc2);
		    }
		    
		    // With symmetry checking, the other declaration must itself be mapped, as a direct
		    // connection, back to this declaration id and to this same instance.
		    if (bCheckDirectConnectionSymmetry) {
                IIoMapping iomOther = Fun.Find(iom => GenH.StrEqCI(iodOther.Id, iom.DeclId), miOther.IoMapping);
                if (iomOther == null || iomOther.Connection.ConnectionType == EIoConnectionType.None)
        			return string.Format(Strings.Gen_H_DirectOtherNotMapped_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId);
                IIoConnection iocOther = iomOther.Connection;
                if (iocOther.ConnectionType != EIoConnectionType.DirectIO)
        			return string.Format(Strings.Gen_H_DirectOtherNotDirect_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId);
        	    IIoDirectConnection iocOtherD = (IIoDirectConnection)iocOther;
        	    IModuleInstance miThisAgain = GetDirectTarget(tlAll, miOther, iocOtherD);
        	    if (!GenH.StrEqCI(iod.Id, iocOtherD.OtherIoId) || !GenH.ModuleInstanceEq(mi, miThisAgain)) // iodOther could have been also mapped direct to another module...
        			return string.Format(Strings.Gen_H_DirectOtherNotToThis_3, iod.Id, ioc.OtherInstancePath, ioc.OtherIoId); 		        
		    }

		    return "";
	    }

#region Channel mapping Functions
		
		/// <summary>Returns the id of the added variable mapping, -1 on error.</summary>
		public static long Map(IDeviceObject devO, ParamLoc loc, string stInstName, out string stErrorMsg) {
		    // Resolves the element first; on failure the resolution message is kept and -1 is
		    // returned.
		    IDataElement de = GetWritableElem (devO, loc, out stErrorMsg);
		    if (de == null)
		        return -1;
	 	    IVariableMappingCollection col = de.IoMapping.VariableMappings;
	        // A channel takes at most one variable mapping here, and the message cites the first
	        // existing one.
	        if (col.Count != 0) {
	    			stErrorMsg = string.Format(Strings.IOH_Err_Channel_Already_Mapped_2, loc, col[0].Variable.ToString());
	    			return -1;
	        }
            // On success stErrorMsg stays "" from the resolution step and the new mapping's Id is
            // returned.
            return col.AddMapping(stInstName, false).Id;
		}
		
		public static bool UnMap(IDeviceObject devO, ParamLoc loc, string stMappedVar, out string stErrorMsg) {
		    // Returns false both when the element cannot be resolved and when no mapping matches;
		    // in the second case stErrorMsg is "".
		    IDataElement de = GetWritableElem (devO, loc, out stErrorMsg);
	        if (de != null) {
		        IVariableMappingCollection col = de.IoMapping.VariableMappings;
	 	        IVariableMapping vm;
	 	        // Matches the variable name with GenH.StrEqCI and removes only the mapping that
	 	        // Find returns.
	 	        if ((vm = Fun.Find(vm_ => GenH.StrEqCI(stMappedVar, vm_.Variable), Fun.Cast<IVariableMapping>(col))) != null) {
	   		        col.Remove(vm);
	   		        return true;
	   	        }
	         }	      
	         return false;
		}

		/// <summary> null iff stErrorMsg != "", else non null</summary>
		public static IDataElement GetWritableElem(IDeviceObject devO, ParamLoc loc, out string stErrorMsg) {
			// Returns the link's data element, so null comes with a non-empty message and success
			// comes with "".
			IoChannelLink chanLink = GetChannelLink(devO, loc, out stErrorMsg);
			return chanLink != null ? chanLink.DataElement : null;
		}
		
		public static IReversableUndoableAction MapIoAction(int nProj, ParamLoc loc, string stInstname) {
   		// The device Guid is resolved once, when the action is built. Doing the action runs Map
   		// and throws a GeneratorException positioned on the device whenever stErr is non-empty.
   		// Undoing runs UnMap for the same location and variable and ignores its outcome.
   		return new GenericObjAction<IDeviceObject>(nProj, IoChannelLink.GetDeviceGuid(nProj, loc.DevicePath), 	            
	           devO => {string stErr; Map (devO, loc, stInstname, out stErr); if (stErr != "") throw new GeneratorException(stErr, new LoggerPosObject(nProj, devO.MetaObject.ObjectGuid, -1, 0)); return;}, 
	           devO =>  {string stErr; UnMap (devO, loc, stInstname, out stErr); return;}, 
	           string.Format(Strings.Gen_H_Act_Map_Io_2 , loc, stInstname), 
	           string.Format(Strings.Gen_H_Act_Unmap_Io_2, loc, stInstname));
    }
#endregion

#region Direct Target Functions

    	/// <summary> Determines the type of the <c>IIoDirectConnection</c> of the module <c>mi</c>. </summary>
        /// <returns> SameApp or RemoteApp</returns>
        public static EDirectIoTargetStats CheckDirectIoTarget(IEnumerable<IModuleInstance> toplevel, IModuleRepository mrep, IModuleInstance mi, IIoDirectConnection iocD) 
        {
            // The result is decided in order: NotFound, ModuleNotFound, NotMappedToApp when either
            // home location is "", RemoteApp when the locations differ, and otherwise SameApp.
            IModuleInstance miOther = GetDirectTarget(toplevel, mi, iocD);
            if (miOther == null)
                return EDirectIoTargetStats.NotFound;
            IModuleInstance tlInst1 = GenH.GetToplevelInst(mi);
            IModuleInstance tlInst2 = GenH.GetToplevelInst(miOther);
            IModule mod1 = mrep.Find(tlInst1.ModulePath);
            IModule mod2 = mrep.Find(tlInst2.ModulePath);
            if (mod1 == null || mod2 == null)
                return EDirectIoTargetStats.ModuleNotFound;
            string hloc1 = GenH.GetHomeLocationTL(mod1, tlInst1);
            string hloc2 = GenH.GetHomeLocationTL(mod2, tlInst2);
            if (hloc1 == "" || hloc2 == "")
                return EDirectIoTargetStats.NotMappedToApp; // to be sure we don't return a changing state;
            if (!GenH.StrEqCI(hloc1, hloc2))
                return EDirectIoTargetStats.RemoteApp;
            return EDirectIoTargetStats.SameApp;
        }
        
        public static string DisplayDirectIo(IEnumerable<IModuleInstance> toplevel, IModuleRepository mrep, IModuleInstance mi, IIoDirectConnection iod) {
            EDirectIoTargetStats disp = CheckDirectIoTarget(toplevel, mrep, mi, iod);
            // Only RemoteApp adds the remote suffix in parentheses; every other state shows the
            // plain connection text.
            string stIndicateRemote = disp == EDirectIoTargetStats.RemoteApp ? " (" + Strings.Gen_H_DirectIoRemote + ")" : "";
            return iod.Display() + stIndicateRemote;
        }
        
        public static IModuleInstance GetDirectTarget(IEnumerable<IModuleInstance> tlAll, IModuleInstance mi, IIoDirectConnection iocD) {
    		// OtherInstancePath is split on '/' and followed relative to mi among the top-level
    		// instances; a path that leads nowhere ends as NotFound or a target error in the
    		// callers.
    		DPath dpath = new DPath(iocD.OtherInstancePath, '/');
    		return PathH.FollowRelativePath(tlAll, mi, dpath);
        }
#endregion
 	}
}
