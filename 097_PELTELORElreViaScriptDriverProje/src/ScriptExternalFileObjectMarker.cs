/*
 * Reports whether a tree object is, or may hold, external file objects (both false in this base
 * class) and offers static checks built on the external file object factory and the object
 * manager.
 */
using System;
using PELTELOR.ElreVia.ExternalFileObject;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ScriptEngine.BasicFunctionality;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	public class ScriptExternalFileObjectMarker<TBaseObject> : IScriptExternalFileObjectMarker
		where TBaseObject : IScriptTreeObject
	{
		internal static readonly ScriptExternalFileObjectMarker<IScriptProject> Instance = new ScriptExternalFileObjectMarker<IScriptProject>(null);

		internal readonly TBaseObject _baseObject;
		internal ScriptExternalFileObjectMarker(TBaseObject baseObject)
		{
			_baseObject = baseObject;
		}

		public virtual bool is_external_file_object => false;

		public virtual bool may_contain_external_file_objects => false;

		#region internal API

		/// <summary>
		/// Lazy keeps its first result, so if the factory is missing the lookup is done once and
		/// the value stays null from then on.
		/// </summary>
		internal static readonly Lazy<IObjectFactory> LazyFactory = new Lazy<IObjectFactory>(() => APEnvironment.ExternalFileObjectFactoryOrNull);

		internal static bool CanContainFileObject(IPSNode potentialContainer)
		{
			var fac = LazyFactory.Value;
			if (fac == null) return false;

			// A null container reaches the factory as a null object instead of throwing here.
			if (fac.AcceptsParentObject(potentialContainer?.GetObject(false)))
				return true;

			return false;
		}

		internal static bool IsFileObject(IScriptObject candidate)
		{
			var so = APEnvironment.ObjectMgr.GetMetaObjectStub(candidate.handle, candidate.guid);
			// Decided by the stub's object type, so any type implementing IExternalFileObject
			// counts as a file object.
			if (typeof (IExternalFileObject).IsAssignableFrom(so.ObjectType))
				return true;

			return false;
		}
		#endregion
	}
}
