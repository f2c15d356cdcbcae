/*
 * Static helpers that place module instances and module references under module slots in the
 * project tree. Both Connect methods validate slot capacity and the name, then return a deferred
 * closure that adds the object through the object manager. That lets the AddSubmodule variants run
 * the add inside a CompoundUndoAction, together with MH.AddSlotObjects for the new instance's own
 * slots. A multi slot is itself the parent of its connections; a single slot's object hangs under
 * the parent instance at the slot's position.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.ApplicationComposer;
using PELTELOR.ElreVia.VarDeclObject;

namespace PELTELOR.ElreVia.Composer
{
	public static class ModuleH
	{
		#region Not AutoGen
		
		/// <summary>
		/// Connect new module instance reference
		/// </summary>
		public static Guid AddReferenceToModule(
			IModuleInstanceObject mio, IModuleSlotObject mso, IMetaObjectStub mosParentMIO, int nSlotIndex)
		{
			// Example: a reference to instance "Pump" gets a unique name derived from "Ref_Pump"
			// under this parent.
			Guid parent = mosParentMIO.ObjectGuid;		// parent is group or instance containing the single slot
			if (mso.IsMultiSlot()) {
				parent = mso.MetaObject.ObjectGuid;		// parent is multi slot
			}
			var om = SystemInstances.ObjectMgr;
			Guid refObjGuid = default(Guid);
			string name = om.GetUniqueName(Common.PrimaryProject().Handle, parent,
				Common.GUID_VARDECLOBJECT, "Ref_" + mio.InstanceName, out refObjGuid);
			// The reference stores the target as a path relative to the parent instance.
			var dpath = mosParentMIO.GetRelativePath(mio.GetStub());
			var ModuleReferenceObject = new ModuleReferenceObject(dpath);
			var fun = ConnectObjectToSelectedSlot(mso, mosParentMIO, nSlotIndex, ModuleReferenceObject, name);
			// Yields Guid.Empty when the slot is full or the name is invalid.
			return fun.Invoke();
		}
		
		/// <summary>
		/// Check whether module instance can be added into the module slot
		/// </summary>
        public static bool IsCompatibleModuleInstance(bool bLocalApp, IModuleSlotObject mso, IModuleInstanceObject mio)
        {
        	var ci = CompileInfo.Singleton;
        	var mdSub = mio.MetaData;
			// No metadata, or a slot that already references this instance, makes it incompatible.
			if (mdSub == null || mso.HasReference(mio.InstanceGuid)) {
				return false;
			}
			if (bLocalApp) {
				// Local applications test the instance's FB declaration against the slot type;
				// otherwise the first proxy declaration is tested, and no proxies means
				// incompatible.
				return MDLH.ImplementsInterface(ci, mdSub.FBDeclaration, mso.Declaration.Type);
			} else if (mdSub.ProxyDecls.Count > 0) {
				var proxy = mdSub.ProxyDecls.First();
				return MDLH.ImplementsInterface(ci, proxy.FBDecl, mso.Declaration.Type);
			}
			return false;
        }
		
		/// <summary>
		/// Add top level MIO reference to HomeLocation metadata
		/// </summary>
		public static Guid AddToplevel(IModule md, string stName, int nProj)
		{
			var qualPath = GenH.GetQualifiedModulePath(nProj, md);
			var mio = new ModuleInstanceObject(qualPath, true);
			Guid gdMl = Guid.Empty;
			// Uniqueness is checked before validity, and each failure reports an error and returns
			// Guid.Empty.
			if (!OH.IsUniqueMIName(nProj, Guid.Empty, stName)) {
				var message = string.Format(Strings.MTF_NameNotUnique_1, stName);
				SystemInstances.Engine.MessageService.Error(message);
			} else if (!mio.CheckName(stName)) {
				var message = string.Format(Strings.MTF_NameNotValid_1, stName);
				SystemInstances.Engine.MessageService.Error(message);
			} else {
				IUndoManager um = OH.GetUndoManager(nProj);
				using (new CompoundUndoAction(um)) {
					var om = SystemInstances.ObjectMgr;
					// Guid.Empty as parent with index -1 places the instance at top level, and the
					// instance and its slot objects form one undo step.
					gdMl = om.AddObject(nProj, Guid.Empty, Guid.NewGuid(), mio, stName, -1);
					MH.AddSlotObjects(nProj, gdMl);
				}
			}
			return gdMl;
		}
		
		public static void AddSubmodule(string stModuleName, string stInstanceName, IModuleSlotObject mso)
		{
			var mosParentMIO = mso.GetParent();
			// The slot's position among the parent's ordered children becomes the insertion index.
			var nSlotIdx = Fun.FindFirstIdx<IMetaObjectStub>(
				mosC => mosC.ObjectGuid == mso.MetaObject.ObjectGuid, mosParentMIO.EnumChildrenOrdered());
			AddSubmodule(stModuleName, stInstanceName, mso, mosParentMIO, nSlotIdx);
		}
		
		/// <summary>
		/// Add submodule to selected module slot of parent module
		/// </summary>
		public static void AddSubmodule(string stModulePath, string stInstanceName,
			IModuleSlotObject mso, IMetaObjectStub mosParentMIO, int nSlotIndex)
		{
			// The requested name is made unique among the parent's children before it is
			// validated.
			var stName = OH.GetUniqueMIName(mosParentMIO.ProjectHandle, mosParentMIO.ObjectGuid, stInstanceName);
			var mio = new ModuleInstanceObject(stModulePath, false);
			var fun = ConnectObjectToSelectedSlot(mso, mosParentMIO, nSlotIndex, mio, stName);
			var um = OH.GetUndoManager(mosParentMIO.ProjectHandle);
			using (new CompoundUndoAction(um)) {
				var gdSub = fun.Invoke();
				// Slot objects are only created when the add produced an object.
				if (gdSub != Guid.Empty) {
					MH.AddSlotObjects(mosParentMIO.ProjectHandle, gdSub);
				} 
			}
		}
		
		public static Guid AddSubmoduleAtIndex(string stModulePath, string stInstanceName,
			IModuleSlotObject mso, IMetaObjectStub mosParentMIO, int nIndex)
		{
			var stName = OH.GetUniqueMIName(mosParentMIO.ProjectHandle, mosParentMIO.ObjectGuid, stInstanceName);
			var mio = new ModuleInstanceObject(stModulePath, false);
			// Unlike AddSubmodule, a multi slot uses the caller's nIndex and the new object's guid
			// is returned.
			var fun = ConnectObjectToIndexInSlot(mso, mosParentMIO, nIndex, mio, stName);
			var um = OH.GetUndoManager(mosParentMIO.ProjectHandle);
			using (new CompoundUndoAction(um)) {
				var gdSub = fun.Invoke();
				if (gdSub != Guid.Empty) {
					MH.AddSlotObjects(mosParentMIO.ProjectHandle, gdSub);
				}
				return gdSub;
			}
		}
		
		public static Fun0<Guid> ConnectObjectToSelectedSlot(IModuleSlotObject mso, IMetaObjectStub mosParentMIO, int nSlotIndex,
			IObject o, string stName)
		{
			string stMsg;
			if (mso != null && mosParentMIO != null) {
				// MaxConnections 0 means unlimited; with a limit of 2 and two connections a no-op
				// closure is returned with no message.
				if (mso.Declaration.MaxConnections == 0 || mso.NumConnections < mso.Declaration.MaxConnections) {
					var nProj = mosParentMIO.ProjectHandle;
					var om = SystemInstances.ObjectMgr;
					var gdParent = mosParentMIO.ObjectGuid;	
					int nIndex = nSlotIndex;
					if (mso.IsMultiSlot()) {
						gdParent = mso.MetaObject.ObjectGuid;	// parent is multi slot
						// In a multi slot, references go to nSlotIndex while instances append:
						// with three connections the instance gets index 3.
						nIndex = typeof(IModuleReferenceObject).IsAssignableFrom(o.GetType()) ? nSlotIndex : mso.NumConnections; // append if instance
					}
					// The name is checked now, so an error is reported at call time, while the
					// object is only added when the closure runs.
					if (!o.CheckName(stName)) {
						stMsg = string.Format(Strings.MTF_NameNotValid_1, stName);
						SystemInstances.Engine.MessageService.Error(stMsg);
						return () => Guid.Empty;
					} else {
						return () => om.AddObject(nProj, gdParent, Guid.NewGuid(), o, stName, nIndex);
					}
				}
			}
			return () => Guid.Empty;
		}
		
		public static Fun0<Guid> ConnectObjectToIndexInSlot(IModuleSlotObject mso, IMetaObjectStub mosParentMIO, int nIndex,
			IObject o, string stName)
		{
			if (mso != null && mosParentMIO != null) {
				string stMsg;
				if (mso.Declaration.MaxConnections == 0 || mso.NumConnections < mso.Declaration.MaxConnections) {
					var nProj = mosParentMIO.ProjectHandle;
					var om = SystemInstances.ObjectMgr;
					var gdParent = mosParentMIO.ObjectGuid;	
					if (mso.IsMultiSlot()) {
						gdParent = mso.MetaObject.ObjectGuid;	// parent is multi slot
					} else {
						// For a single slot the caller's index is replaced by the slot's position
						// among the parent's ordered children.
						nIndex = Fun.FindFirstIdx<IMetaObjectStub>(
							mosC => mosC.ObjectGuid == mso.MetaObject.ObjectGuid, mosParentMIO.EnumChildrenOrdered());
					}
					if (!o.CheckName(stName)) {
						stMsg = string.Format(Strings.MTF_NameNotValid_1, stName);
						SystemInstances.Engine.MessageService.Error(stMsg);
						return () => Guid.Empty;
					} else {
						return () => om.AddObject(nProj, gdParent, Guid.NewGuid(), o, stName, nIndex);
					}
				}
			}
			return () => Guid.Empty;
		}

		
		#endregion
	}
}
