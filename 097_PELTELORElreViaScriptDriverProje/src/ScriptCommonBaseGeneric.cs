/*
 * Typed base for script wrappers that fetch the wrapped object from the object manager by handle
 * and guid, either to read it or to change it through the disposable Modifyable struct.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ScriptDriverProjects
{
	internal abstract class ScriptCommonBaseGeneric<T> : ScriptCommonBaseObject 
		where T: class, IObject
	{
		protected ScriptCommonBaseGeneric(ScriptEngine.BasicFunctionality.IScriptObject baseObject) : base(baseObject) { }

		internal T GetReadable()
		{
			return (T) APEnvironment.ObjectMgr.GetObjectToRead(this.BaseObject.handle, this.BaseObject.guid).Object;
		}

		protected Modifyable GetModifyable()
		{
			return new Modifyable(APEnvironment.ObjectMgr.GetObjectToModify(this.BaseObject.handle, this.BaseObject.guid));
		}

		/// <summary>
		/// Runs the action on the modifiable object and then commits; if the action throws, Commit
		/// is skipped and only Dispose runs.
		/// </summary>
		internal void PerformWithWriteableCopy(Action<T> action)
		{
			using (var mod = GetModifyable())
			{
				action(mod.RealObject);
				mod.Commit();
			}
		}

		protected struct Modifyable : IDisposable
		{
			private IMetaObject _metaObject;
			internal readonly T RealObject;

			internal Modifyable(IMetaObject meta)
			{
				_metaObject = meta;
				RealObject = (T) meta.Object;
			}

			/// <summary>
			/// Dispose passes false to SetObject where Commit passes true; both null the field, so
			/// repeating either call on the same value does nothing.
			/// </summary>
			public void Dispose()
			{
				if (_metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, false, null);
					_metaObject = null;
				}
			}

			internal void Commit()
			{
				if (_metaObject != null)
				{
					APEnvironment.ObjectMgr.SetObject(_metaObject, true, null);
					_metaObject = null;
				}
			}
		}
	}
}
