/*
 * Registers each instance with a shared diagnostic-variable store once all system instances exist,
 * then subscribes to the object manager's add, rename and removing events. Each event asks the
 * store to update whenever the overridable filter accepts the project handle and object GUID. By
 * default, no variables are supplied and every object passes the filter.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using static PELTELOR.ElreVia.Core.SystemInstances;
using PELTELOR.ElreVia.VarDeclObject;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Protocols.Diagnostic
{
	public class BaseUpdateDiagnosticVariable : ISystemInstanceRequiresInitialization, IDiagnosticVariable
	{
		/// <summary>
		/// Static, so all instances share one store; the factory is queried on first read and the
		/// result is reused afterwards.
		/// </summary>
		private static IStoreDiagnosticVariable _storeDiagnosticVariableInstance;

		public static IStoreDiagnosticVariable StoreDiagnosticVariableInstance
		{
			get
			{
				if (_storeDiagnosticVariableInstance == null)
				{
					_storeDiagnosticVariableInstance = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreDiagnosticVariable>();
				}
				return _storeDiagnosticVariableInstance;
			}
		}

		/// <summary>
		/// Attaching waits for this callback so the factory and object manager are ready; a second
		/// call would add this instance again and subscribe each handler twice.
		/// </summary>
		public void OnAllSystemInstancesAvailable()
		{
			AttachStoreDiagnosticVariable();
			AttachObjectManager();
		}

		public virtual IEnumerable<IVarDeclaration> GetSystemVariables()
		{
			yield break;
		}

		public virtual IEnumerable<IVarDeclaration> GetModuleVariables()
		{
			yield break;
		}

		/// <summary>
		/// Subclasses override this to limit which object changes trigger a store update; the base
		/// accepts any object.
		/// </summary>
		[SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", Justification = "The parameter name is correct.")]
		public virtual bool IsUpdateDiagnosticVariable(int projectHandle, Guid objectGuid)
		{
			return true;
		}

		private void AttachStoreDiagnosticVariable()
		{
			StoreDiagnosticVariableInstance.Add(this);
		}

		private void AttachObjectManager()
		{
			ObjectMgr.ObjectAdded += OnObjectAdded;
			ObjectMgr.ObjectRenamed += OnObjectRenamed;
			ObjectMgr.ObjectRemoving += OnObjectRemoving;
		}

		private void OnObjectAdded(object sender, ObjectEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				StoreDiagnosticVariableInstance.NeedUpdate();
			}
		}

		private void OnObjectRenamed(object sender, ObjectRenamedEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				StoreDiagnosticVariableInstance.NeedUpdate();
			}
		}

		private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
		{
			if (IsUpdateDiagnosticVariable(e.ProjectHandle, e.ObjectGuid))
			{
				StoreDiagnosticVariableInstance.NeedUpdate();
			}
		}
	}
}
