/*
 * Keeps the I/O mappings of module instances consistent when a connection changes. A direct
 * connection is a pair: one mapping on the source and a matching one on the target that points
 * back. ChangeMapping tears down the old pair through RemoveDirectTargetMapping, rewrites the
 * source mapping, then builds the new pair through AddDirectTargetMapping. The getObj callback
 * gives a read object for false and a writable one for true, and declaration ids are compared
 * ignoring case.
 */
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
	public static class ChangeIOHelpers
	{
		/// <summary>
		/// ChangeMapping treats a null result as meaning the declaration has no mapping yet.
		/// </summary>
		public static IIoMapping FindMapping(IModuleInstanceObject mio, IModuleIoDecl iod)
		{
			return Fun.Find((IIoMapping io) => GenH.StrEqCI(io.DeclId, iod.Id), mio.IoMapping);
		}

		public static void ChangeMapping(
			IIoConnection iocNew,
			IModuleIoDecl iod, 
			GetToplevelInstances getToplevel, 
			GetModuleInstanceObj getObj)
		{
			IModuleInstanceObject mioRead = getObj(false);
			if (mioRead == null)
				return;

			// The old mapping is read before anything changes, so its direct connection can still
			// locate the back-pointing mapping on the old target.
			IIoMapping ioMap = FindMapping(mioRead, iod);
			if (ioMap != null && ioMap.Connection.ConnectionType == EIoConnectionType.Direct) {
				// need to remove target mapping
				RemoveDirectTargetMapping(mioRead, iod.Id, ioMap.Connection, getToplevel, getObj);
			}

			// now modify source mapping
			IModuleInstanceObject mio = getObj(true);
			if (mio == null)
				return;

			if (ioMap != null)
				mio.RemoveIoMapping(iod.Id);

			// An Undefined connection leaves the declaration unmapped: the old mapping is already
			// gone and nothing is added.
			if (iocNew.ConnectionType != EIoConnectionType.Undefined) {
				mio.MapIo(new IoMapping(iod.Id, iocNew));
				if (iocNew.ConnectionType == EIoConnectionType.Direct) {
					AddDirectTargetMapping(mio, iod.Id, iocNew, getToplevel, getObj);
				}
			}
		}

		public static void RemoveDirectTargetMapping(
			IModuleInstanceObject mio, 
			string stIoId, IIoConnection ioc, 
			GetToplevelInstances getToplevel, 
			GetModuleInstanceObj getObj)
		{
			var iocD = (IIoDirectConnection)ioc;

			// find target module instance
			IModuleInstance mio1 = IOH.GetDirectTarget(getToplevel(), mio, iocD);
			if (mio1 == null)
				return;

			// find appropriate mapping
			IIoMapping iomT = Fun.Find((IIoMapping iom) => GenH.StrEqCI(iocD.OtherIoId, iom.DeclId), mio1.IoMapping);
			// Only a direct mapping on the target can point back, so any other kind is left
			// untouched.
			if (iomT == null || iomT.Connection.ConnectionType != EIoConnectionType.Direct)
				return;

			// found it --> check whether it's the same connection
			IIoDirectConnection iocT = (IIoDirectConnection)iomT.Connection;
			// The target mapping is removed only if it names this IO and resolves back to this
			// same instance; a target already rewired elsewhere keeps its mapping.
			if (GenH.StrEqCI(iocT.OtherIoId, stIoId) && GenH.ModuleInstanceEq(mio, IOH.GetDirectTarget(getToplevel(), mio1, iocT))) {
				bool bCommit;
				IModuleInstanceObject miow = GetWritableObj(mio.MetaObject.ProjectHandle, mio1.InstanceGuid, out bCommit, getObj);
				if (miow != null) {
					using (CommitWrapperM wrapper = new CommitWrapperM(miow.MetaObject, bCommit)) {
						// yep, remove it
						miow.RemoveIoMapping(iocD.OtherIoId);
					}
				}
			}
		}

		public static IModuleInstanceObject GetWritableObj(int nProj, Guid gdObj, out bool bCommit, GetModuleInstanceObj getObj)
		{
			IModuleInstanceObject miRead = getObj(false);
			// When the target is the instance getObj serves, its writable object is reused with
			// bCommit false. Any other instance is resolved for writing separately with bCommit
			// true, and the flag is passed to CommitWrapperM.
			if (nProj == miRead.MetaObject.ProjectHandle && gdObj == miRead.MetaObject.ObjectGuid) {
				bCommit = false;
				return getObj(true);
			}

			bCommit = true;
			return OH.ResolveW<IModuleInstanceObject>(nProj, gdObj);
		}

		public static void AddDirectTargetMapping(
			IModuleInstanceObject mio, 
			string stIoId, IIoConnection ioc, 
			GetToplevelInstances getToplevel, 
			GetModuleInstanceObj getObj)
		{
			var iocD = (IIoDirectConnection)ioc;

			IModuleInstance mio1 = IOH.GetDirectTarget(getToplevel(), mio, iocD);
			IIoMapping iomT = Fun.Find((IIoMapping iom) => GenH.StrEqCI(iocD.OtherIoId, iom.DeclId), mio1.IoMapping);

			IModuleInstanceObject mio1w;
			// need to resolve for editing!
			bool bCommit;
			mio1w = GetWritableObj(mio.MetaObject.ProjectHandle, mio1.InstanceGuid, out bCommit, getObj);
			if (mio1w == null)
				return;

			using (CommitWrapperM wrapper = new CommitWrapperM(mio1w, bCommit)) {
				// The target's existing mapping is replaced whatever it pointed to, using a direct
				// connection back to stIoId along the path from the target to the source.
				if (iomT != null)
					mio1w.RemoveIoMapping(iomT.DeclId);

				DPath dp = PathH.GetRelativePath(mio1w, mio);
				IoDirectConnection iocNewT = new IoDirectConnection(dp, stIoId);
				mio1w.MapIo(new IoMapping(iocD.OtherIoId, iocNewT));
			}
		}
	}
}
