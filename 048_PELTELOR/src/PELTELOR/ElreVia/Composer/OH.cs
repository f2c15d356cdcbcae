/*
 * Static helpers built on the object manager that SystemInstances.ObjectMgr returns, working in
 * terms of a project handle plus object guid. Most walks run over lightweight stubs (name, type,
 * parent and child guids), and Resolve turns a stub into its object only when needed: Resolve
 * loads for reading, ResolveW for modifying, and Commit hands a modified object back through
 * SetObject. On top of this sit parent, child and tree enumeration, lookup by dotted path with
 * dots in names escaped, navigation between module instances and their slots, and generation of
 * unique instance names.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.ProjectCompare;

using com = PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Composer
{
	/// <summary>
	/// Outside helper class for various IObject related stuff.
	/// </summary>
	internal static class OH
	{
		static Fun1<IMetaObjectStub, IMetaObjectStub> getparent;

		public static IMetaObjectStub FindRoot(IMetaObjectStub mos) {
			// Ancestors walks parent links until a stub with no parent, so the last element it
			// yields is the root of the tree.
			return Fun.Last(Ancestors(mos));
		}

		
		public static int NumChildren(int nProj, Guid gdObj) {
			IMetaObjectStub mos = GetStub(nProj, gdObj);
			// GetStub's result is dereferenced with no null check, so this depends on the object
			// manager returning a stub for the guid.
			return mos.SubObjectGuids.Length;
		}

		
		public static IUndoManager GetUndoManager(int nProj) {
			return OM.GetUndoManager(nProj);
		}

		/// <summary>
		/// Stands in for a literal dot inside an object name, so that "." can act as the path
		/// separator in GetObjPath; UnEscapeName reverses the replacement before path components
		/// are compared with names.
		/// </summary>
		static readonly string DOT_STRING = "___:DOT:___";



		#region Object Manager Functions

		/// <summary>
		/// The cast runs on every access and throws InvalidCastException if the registered object
		/// manager does not implement IObjectManager8.
		/// </summary>
		public static IObjectManager8 OM {
            get { return (IObjectManager8)SystemInstances.ObjectMgr; }
		}

		
		public static bool Exists(int nProjHandl, Guid gdObj) {
			return OM.ExistsObject(nProjHandl, gdObj);
		}


		// needs no object manager
		public static bool ProjectExists(int nProj) {
			// Only asks the library for the project behind the handle, so it works even when no
			// object manager is registered.
			return (LibH.GetProjectFromHandle(nProj) != null);
		}




		// Hierachry traversal

		public static IMetaObjectStub GetParent(IMetaObjectStub mos) {
			return GetStub(mos.ProjectHandle, mos.ParentObjectGuid);
		}


		public static IMetaObjectStub GetParent(IMetaObject mo) {
			return GetStub(mo.ProjectHandle, mo.ParentObjectGuid);
		}


		public static IMetaObjectStub GetParent(this IObject o) {
			return GetParent(o.MetaObject);
		}

		
		public static bool HasParent(IMetaObjectStub mos) {
			// An empty parent guid marks a top-level object; IsRoot and Ancestors both depend on
			// this convention.
			return (mos.ParentObjectGuid != Guid.Empty);
		}


		public static bool HasParent(IMetaObject mo) {
			return (mo.ParentObjectGuid != Guid.Empty);
		}


		public static bool HasParent(IObject o) {
			return HasParent(o.MetaObject);
		}


		public static bool IsRoot(IMetaObjectStub mos) {
			return !HasParent(mos);
		}


		// Name stuff

		public static string GetFullName(IObject o) {
			return GetFullName(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}

		public static string GetFullName(int nProjHandle, Guid gdObj) {
			return OM.GetFullName(nProjHandle, gdObj);
		}

		public static string GetObjName(int nProjHandle, Guid gdObj) {
			IMetaObjectStub mos = GetStub(nProjHandle, gdObj);
			return mos.Name;
		}		
		
		public static string GetObjName(IMetaObject mo) {
			return mo.Name;
		}

		
		public static string GetObjName(IMetaObjectStub mos) {
			return mos.Name;
		}

		
		public static string GetObjName(IObject o) {
			return GetObjName(o.MetaObject);
		}

		static string GetEscapedName(IMetaObjectStub mos) {
			return mos.Name.Replace(".", DOT_STRING);
		}

		static string UnEscapeName(string stName) {
			return stName.Replace(DOT_STRING, ".");
		}

		public static string GetObjPath(int nProj, Guid gdObj) {
			
			if (gdObj == Guid.Empty)
				return "";

			// start iteration at root:
			IMetaObjectStub mos = GetStub(nProj, gdObj);
			// Escaped names run from root down to the object and are joined with dots. Example:
			// root "Dev", then "a.b", then "X" gives "Dev.a___:DOT:___b.X".
			return  Fun.Foldl1(Fun.Map(new Fun1<IMetaObjectStub, string>(GetEscapedName), "",
											Fun.Reversed(Ancestors(mos))), GenH.Intersperse("."));
		}

		public static string GetObjPath(IObject o) {
			return GetObjPath(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}

		public static Guid FindObjByPath<T>(int nProj, DPath path) {
			IEnumerable<IMetaObjectStub> e = FindObjectsByPath<T>(nProj, path);

			// When several objects match the path, the first one the search yields wins; no match
			// gives Guid.Empty.
			if (!Fun.IsEmpty(e))
				return Fun.First(e).ObjectGuid;
			else
				return Guid.Empty;
		}

		// both children and parents relations....
		public static IEnumerable<IMetaObjectStub> FindObjectsByPath<T>(int nProj, DPath path) {


			// Each stack entry pairs the candidate stubs at one level with the path still to
			// match, starting from every root. Names are compared case-insensitively, so each
			// same-named sibling opens its own branch. Components before the last push that
			// sibling's children with the path shortened by one. The last component yields only
			// stubs whose type is assignable to T. An empty path yields nothing. Because this is
			// an iterator, the search runs only as the result is enumerated.
			Stack<Pair<IEnumerable<IMetaObjectStub>, /* candidates */ DPath>> work =
				new Stack<Pair<IEnumerable<IMetaObjectStub>, DPath>>();

			if (path.NumComponents > 0)
				work.Push(Fun.Pair(EnumRoots(nProj), path));

			while (work.Count > 0) {
				Pair<IEnumerable<IMetaObjectStub>, DPath> p = work.Pop();
				// The component has to be unescaped because GetObjPath stored dots in names as
				// DOT_STRING.
				string stNameCur = UnEscapeName(p.second[0]);

				// get sub-objects with matching name
			foreach (IMetaObjectStub mos in p.first) {
				if (GenH.StrEqCI(stNameCur, mos.Name)) {
					if (p.second.NumComponents > 1)
						work.Push(Fun.Pair(EnumChildren(mos), DPath.SubPath(p.second, 1)));
					else if (HasObjType<T>(mos)) {
						yield return mos;
					}
				}
			}
			}
		}
		
		public static IEnumerable<IMetaObjectStub> Ancestors(IMetaObjectStub mos) {
			// A null return ends the iteration, which happens when the current stub has no parent.
			return Fun.IterateNull(mos, delegate(IMetaObjectStub mos_) {
				if (!HasParent(mos_)) return null;
				return GetParent(mos_);
			});
		}

		public static bool HasChildren(IMetaObjectStub mos) {
			return mos.SubObjectGuids.Length != 0;
		}
	

		public static bool HasChildren(IMetaObject mo) {
			return mo.SubObjectGuids.Length != 0;
		}

	
		public static bool HasChildren(IObject o) {
			return HasChildren(o.MetaObject);
		}

		public static IEnumerable<IMetaObjectStub> EnumRoots(int nProj) {
			// Roots are found by filtering every object in the project, so the cost grows with
			// project size rather than with the number of roots.
			return Fun.Filter( new Fun1<IMetaObjectStub,bool>(IsRoot) , EnumAll(nProj));
		}

		public static IEnumerable<IMetaObjectStub> EnumRoots<T>(int nProj) {
			return Fun.Filter(Fun.And(
				new Fun1<IMetaObjectStub, bool>(IsRoot),
				new Fun1<IMetaObjectStub,bool>(HasObjType<T>)), EnumAll(nProj));
		}

		public static IEnumerable<IMetaObjectStub> EnumChildren(int nProj, Guid gdObj) {
			return EnumChildren(GetStub(nProj, gdObj));
		}


		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObjectStub mos) {
			return EnumFromGuids(mos.ProjectHandle, mos.SubObjectGuids);
		}


		public static IEnumerable<IMetaObjectStub> EnumChildren(IMetaObject mo) {
			return EnumFromGuids(mo.ProjectHandle, mo.SubObjectGuids);
		}

		public static IEnumerable<T> EnumChildrenT<T>(IMetaObjectStub mos) {
			return FilterAndResolve<T>(EnumChildren(mos));
		}


		public static IEnumerable<T> EnumChildrenT<T>(IMetaObject mo) {
			return FilterAndResolve<T>(EnumChildren(mo));
		}

		
		public static IEnumerable<T> EnumChildrenT<T>(IObject o) {
			return FilterAndResolve<T>(EnumChildren(o.MetaObject));
		}


		public static IEnumerable<IMetaObjectStub> EnumChildrenTS<T>(IMetaObjectStub mos) {
			// Filters on the stub's declared type, so no child object is loaded.
			return Fun.Filter(new Fun1<IMetaObjectStub, bool>(HasObjType<T>), EnumChildren(mos));
		}


		public static IEnumerable<IMetaObjectStub> EnumChildrenTS<T>(int nProj, Guid gdObj) {
			return EnumChildrenTS<T>(GetStub(nProj, gdObj));
		}




		public static IEnumerable<IMetaObjectStub> EnumChildrenOrdered(this IMetaObjectStub mos) {
			return EnumChildrenOrdered(Resolve<IObject>(mos));
		}


		/// <summary>
		/// Requires the object to implement IOrderedSubObjects, otherwise the cast throws. Each
		/// guid is placed at the index the object reports for it. Example: sub-objects [A,B,C] with
		/// indices A→2, B→0, C→1 give [B,C,A].
		/// </summary>
		public static IEnumerable<IMetaObjectStub> EnumChildrenOrdered(IObject o) {
			IOrderedSubObjects os = (IOrderedSubObjects)o;
			Guid[] gdsUnordered = o.MetaObject.SubObjectGuids;
			Guid[] gdsOrdered = new Guid[gdsUnordered.Length];

			foreach (Guid gd in gdsUnordered) {
				gdsOrdered[os.GetChildIndex(gd)] = gd;
			}

			return EnumFromGuids(o.MetaObject.ProjectHandle, gdsOrdered);
		}
		
		public static IEnumerable<T> EnumChildrenOrderedT<T>(IMetaObjectStub mos) {
			return FilterAndResolve<T>(EnumChildrenOrdered(mos));
		}

		public static IEnumerable<IMetaObjectStub> EnumChildrenOrderedTS<T>(IObject o) {
			return Fun.Filter(new Fun1<IMetaObjectStub,bool>(HasObjType<T>), EnumChildrenOrdered(o));
		}

		// Combined

		public static IEnumerable<T> FilterAndResolve<T>(IEnumerable<IMetaObjectStub> e) {
			// The type check runs on stubs before Resolve, so only objects that match T are
			// loaded.
			return Fun.Map<IMetaObjectStub, T>(Resolve<T>, Fun.Filter(HasObjType<T>, e));
		}


		// WARNING: Resolving things might get expensive if not called carefully
		public static IEnumerable<IMetaObjectStub> EnumFromGuids(int nProj, IEnumerable<Guid> gds) {
			// Bind1st fixes the project handle, so each guid in the sequence is turned into its
			// stub within that one project.
			return Fun.Map(Fun.Bind1st(new Fun2<int, Guid, IMetaObjectStub>(GetStub), nProj), gds);
		}

		public static IEnumerable<T> EnumFromGuidsT<T>(int nProj, IEnumerable<Guid> gds) {
			return Fun.Map<IMetaObjectStub, T>(Resolve<T>, EnumFromGuids(nProj, gds));
		}





		public static IEnumerable<IMetaObjectStub> EnumTree(IMetaObjectStub root) {
			
			if (root == null)
				throw new ArgumentNullException("EnumTree");

			// Depth-first walk that uses EnumChildren to expand each stub, starting from root.
			return Fun.DFS(root, new Fun1<IMetaObjectStub, IEnumerable<IMetaObjectStub>>(EnumChildren));

		}

		public static IEnumerable<T> EnumTreeT<T>(IMetaObjectStub root) {
			return FilterAndResolve<T>(EnumTree(root));
		}

		public static IEnumerable<IMetaObjectStub> EnumTreeTS<T>(IMetaObjectStub root) {
			return Fun.Filter(new Fun1<IMetaObjectStub, bool>(HasObjType<T>), EnumTree(root));
		}




		public static IEnumerable<IMetaObjectStub> EnumAll(int nProjHandle) {
			return EnumFromGuids(nProjHandle, OM.GetAllObjects(nProjHandle));
		}

		public static IEnumerable<T> EnumAllT<T>(int nProjHandle) {
			return FilterAndResolve<T>(EnumAll(nProjHandle));
		}


		public static IEnumerable<IMetaObjectStub> EnumAllTS<T>(int nProjHandle) {
			return Fun.Filter(new Fun1<IMetaObjectStub,bool>(HasObjType<T>), EnumAll(nProjHandle));
		}





		public static bool HasObjType<T>(int nProjHandle, Guid gdObj) {
			return HasObjType<T>(GetStub(nProjHandle, gdObj));
		}

		
		public static bool HasObjType<T>(IMetaObjectStub mos) {
			// Tests the stub's declared ObjectType, so the object itself is never loaded; the
			// IObject overload below tests the runtime type instead.
			return typeof(T).IsAssignableFrom(mos.ObjectType);
		}

		
		public static bool HasObjType<T>(IMetaObject mo) {
			return HasObjType<T>(mo.Object);
		}

		
		public static bool HasObjType<T>(IObject o) {
			return typeof(T).IsAssignableFrom(o.GetType());
		}

		

		public static T Resolve<T>(this IMetaObjectStub mos) {
			return Resolve<T>(mos.ProjectHandle, mos.ObjectGuid);
		}


		public static T Resolve<T>(int nProj, Guid gdObj) {
			// The object is fetched for reading, and the cast throws InvalidCastException if it is
			// not a T.
			IMetaObject mo = OM.GetObjectToRead(nProj, gdObj);
			return (T)mo.Object;
		}



		public static T Resolve<T>(T obj) {
			IObject o = (IObject)obj;
			return Resolve<T>(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}



		public static T ResolveW<T>(int nProj, Guid gdObj) {
			// The modify request can return null, in which case the caller receives default(T), so
			// reference types must be checked for null.
			IMetaObject mo = OM.GetObjectToModify(nProj, gdObj);
			if (mo != null)
				return (T)mo.Object;

			return default(T);
		}



		public static T ResolveW<T>(IMetaObjectStub mos) {
			return ResolveW<T>(mos.ProjectHandle, mos.ObjectGuid);
		}


		public static T ResolveW<T>(T obj) {
			IObject o = (IObject)obj;
			return ResolveW<T>(o.MetaObject.ProjectHandle, o.MetaObject.ObjectGuid);
		}



		public static void Commit(IObject o) {
			// The short overloads write changes by default and pass no editor; all of them end in
			// OM.SetObject.
			Commit(o, true);
		}


		public static void Commit(IObject o, bool bWriteChanges) {
			Commit(o, bWriteChanges, null);
		}

		public static void Commit(IObject o, bool bWriteChanges, IEditor e) {
			Commit(o.MetaObject, bWriteChanges, e);
		}



		public static void Commit(IMetaObject mo, bool bWriteChanges, IEditor e) {
			OM.SetObject(mo, bWriteChanges, e);
		}
	
		

		// not strictly functionality of IObjectManager....
		public static IMetaObjectStub GetStub(int nProjHandle, Guid gdObj) {
			return OM.GetMetaObjectStub(nProjHandle, gdObj);
		}

		public static IMetaObjectStub GetStub(IMetaObject o) {
			return GetStub(o.ProjectHandle, o.ObjectGuid);
		}

		
		public static IMetaObjectStub GetStub(this IObject o) {
			return GetStub(o.MetaObject);
		}

		
		public static void Remove(int nProj, Guid gdObj) {
			OM.RemoveObject(nProj, gdObj);
		}

		
		public static void Remove(IMetaObjectStub mos) {
			Remove(mos.ProjectHandle, mos.ObjectGuid);
		}

		
		public static void Remove(IMetaObject mo) {
			Remove(mo.ProjectHandle, mo.ObjectGuid);
		}


		public static void Remove(IObject o) {
			Remove(o.MetaObject);
		}

		
		
		#endregion






		#region Slot/Module Stuff 


		public static IModuleSlotObject GetSlot(IObject obj) {
			// Stays null when the parent is not a slot and no later sibling is one either.
			IModuleSlotObject mso = null;
			IMetaObjectStub mosParent = GetParent(obj);
            if (HasObjType<IModuleSlotObject>(mosParent))
				mso = Resolve<IModuleSlotObject>(mosParent);
			else {
				// search the *right* sibling
				IModuleInstanceObject mio = Resolve<IModuleInstanceObject>(mosParent);
                int iChildIndex = ((IOrderedSubObjects)mio).GetChildIndex(obj.MetaObject.ObjectGuid);
				int numSiblings = mio.MetaObject.SubObjectGuids.Length;
				int nProj = obj.MetaObject.ProjectHandle;
				// Only siblings after obj are searched, and the first slot found is taken.
				// Example: children [X,S1,Y,S2] with obj = Y at index 2 checks index 3 and returns
				// S2.
				for (int i = iChildIndex+1; i < numSiblings; i++) {
                    Guid gd = mio.GetChildAt(i);
					IMetaObjectStub mos = GetStub(nProj, gd);
                    if (HasObjType<IModuleSlotObject>(mos)) {
						mso = Resolve<IModuleSlotObject>(mos);
						break;
					}
				}
			}

			return mso;
		}
		
		
		
		public static IModuleInstanceObject GetParentInstance(IObject obj) {
			if (!HasParent(obj))
				return null;
			IMetaObjectStub mosParent = GetParent(obj);	
			if (HasObjType<IModuleInstanceObject>(mosParent))
				return Resolve<IModuleInstanceObject>(mosParent);
				
			// slot?
			if (HasParent(mosParent)) {
				// The parent is taken to be a slot here, so the grandparent is resolved as the
				// owning instance with no type check.
				return Resolve<IModuleInstanceObject>(GetParent(mosParent));
			}
			
			return null;
		}
		
		public static int NumConnections(IModuleSlotObject mso) {
			return Fun.Count(ConnectedObjs(mso));
		}
		

		
		public static IEnumerable<IMetaObjectStub> ConnectedObjs(IModuleSlotObject mso) {
			// A slot that has children reports them in order as its connections; otherwise it
			// falls back to the single-slot rule below.
			if (HasChildren(mso))
				return EnumChildrenOrdered(mso);
			else {
				// multi-slot?
				IMetaObjectStub mos = GetConnectedObjSingleSlot(mso);
				if (mos != null)
					return Fun.Tuple(mos);
				
				return Fun.Tuple<IMetaObjectStub>();
			}
		}
		
		
		public static IMetaObjectStub GetConnectedObjSingleSlot(IModuleSlotObject mso) {
			int nProj = mso.MetaObject.ProjectHandle;
			IModuleInstanceObject mio_par = Resolve<IModuleInstanceObject>(OH.GetParent(mso));
            // The slot's connected object is the sibling just before it in the parent's ordering.
            // Example: children [M,S] gives S index 1, so index 0 holds M, which is returned
            // unless it is itself a slot. A slot at index 0 gives -1, and the result is null.
            int iSlotIdx = ((IOrderedSubObjects)mio_par).GetChildIndex(mso.MetaObject.ObjectGuid) - 1;
			if (iSlotIdx >= 0) {
                IMetaObjectStub m = GetStub(nProj, mio_par.GetChildAt(iSlotIdx));
				if (!HasObjType<IModuleSlotObject>(m))
					return m;
			}

			return null;
		}

		public static bool IsMultiSlot(this IModuleSlotObject mso) {
			// Any MaxConnections other than 1 counts as multi; a null slot or a missing
			// declaration counts as not multi.
			return mso != null && mso.Declaration != null && mso.Declaration.MaxConnections != 1;
		}

		public static bool IsMultiSlot(IMetaObjectStub mos) {
			// The type check runs before Resolve, so non-slot stubs are never loaded.
			return mos != null && HasObjType<IModuleSlotObject>(mos) && IsMultiSlot(Resolve<IModuleSlotObject>(mos));
		}

		public static bool HasSlotDeclaration(IMetaObjectStub mos) {
			return Resolve<IModuleSlotObject>(mos).Declaration != null;
		}


		public static Guid TypeGuid(Type t) {
			Type at = typeof(com.TypeGuidAttribute);
			// Only attributes declared directly on t are read (inherit is false), and only the
			// first one is used.
			object[] os = t.GetCustomAttributes(at, false);
			if (os.Length == 0)
				throw new ArgumentException("TypeGuid");

			return ((com.TypeGuidAttribute)os[0]).Guid;
		}

		
		public static Guid TypeGuid(object v) {
			return TypeGuid(v.GetType());
		}

		
		public static Guid TypeGuid<T>() {
			return TypeGuid(typeof(T));
		}
		
		public static string GetUniqueMIName(int nProj, Guid gdParentMIO, string stBaseName) {			
			IMetaObjectStub mosParentMIO = null;
			// Guid.Empty means no parent instance, and the name is then checked against top-level
			// instances.
			if (gdParentMIO != Guid.Empty) {
				mosParentMIO = GetStub(nProj, gdParentMIO);
			}
			
			return GetUniqueMIName(nProj, mosParentMIO, stBaseName);
		}
		
		public static string GetUniqueMIName(int nProj, IMetaObjectStub mosParentMIO, string stBaseName) {
			// first: eum other MIs with same base name
			IEnumerable< IModuleInstance > names = null;
			if (mosParentMIO != null) {
				IModuleInstanceObject mioParentMIO = Resolve<IModuleInstanceObject>(mosParentMIO);
				names = GenH.Submodules(mioParentMIO);
			}
			else {
				// Without a parent instance, the names to avoid come from every top-level module
				// instance in the project.
				names = GenH.GetToplevelU(nProj);
			}
			
			return MakeUnique(stBaseName, 
									 Fun.Map(new Fun1<IModuleInstance, string>(GetMIName), "",
											 names));
		}

		static string GetMIName(IModuleInstance mi) {
			return mi.InstanceName;
		}
		

		public static string MakeUnique(string stBaseName, IEnumerable<string> eNames) {
			// Names are compared case-insensitively, so "motor" blocks "Motor", and duplicate
			// names in the input are harmless.
			Dictionary<string, bool> ds = new Dictionary<string, bool>(StringComparer.InvariantCultureIgnoreCase);
			foreach (string st in eNames)
				ds[st] = true;

			string stMember = stBaseName;
			int iVersion = 0;

			// Suffixes count up from 1 until a free name is found. Example: base "Motor" with
			// "motor" and "Motor_1" taken gives "Motor_2".
			while (ds.ContainsKey(stMember)) {
				++iVersion;
				stMember = stBaseName + "_" + iVersion;
			}

			return stMember;
		}

		public static bool IsUniqueMIName(int nProj, Guid gdParentMIO, string stName) {
			// True only when the name is already free, since GetUniqueMIName then returns it
			// unchanged.
			return GetUniqueMIName(nProj, gdParentMIO, stName) == stName;
		}




		// for an object, get the instance which defines its parameterization/attributes
		public static IModuleInstanceObject GetTarget(IObject o) {
			IModuleInstanceObject mio = o as IModuleInstanceObject;
			if (mio != null) 
				return mio;
			else {
				// Anything that is not a module instance must be a module reference, otherwise the
				// cast throws; the reference's Target is then cast to an instance.
				IModuleReferenceObject mro = (IModuleReferenceObject)o;
                return (IModuleInstanceObject)mro.Target;
			}

		}

		
		public static IModuleInstanceObject GetTarget(IMetaObjectStub mos) {
			return GetTarget(Resolve<IObject>(mos));
		}




		public static bool IsToModify(IMetaObject mo) {
			return OM.IsObjectToModify(mo);
		}
		
		public static bool IsToModify(IObject o) {
			// An object with no MetaObject counts as not being open for modification.
			return o.MetaObject != null && OM.IsObjectToModify(o.MetaObject);
		}





		#endregion


		/// <summary>
		/// not of OM related
		/// </summary>
		public static T GetSystemInstance<T>() {
			com.InstanceFactory f = com.ComponentManager.Singleton.InstanceFactory;
			// The instance is looked up by the full name of T, and the cast throws if what the
			// factory returns is not a T.
			return (T)f.GetSystemInstance(typeof(T).FullName);
		}



	} // class

} // ns
