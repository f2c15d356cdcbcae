using System;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.DataSourceObject.Obsolete
{
	/// <summary>
	/// Adds a call of a routine to a task of the application that owns a given object, creating the
	/// task configuration and the task when they are missing.
	/// </summary>
	public class TaskUpdater
	{
		int	_nProjectHandle;
		Guid _gdApplication;
		//____________________________________________________________________________________________
		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="gdObjectAppChild"></param>
		public TaskUpdater(int nProjectHandle, Guid gdObjectAppChild)
		{
			_nProjectHandle = nProjectHandle;
			// The owning application is resolved once here; every later lookup and insertion works
			// beneath this application object.
			_gdApplication = Utilities.GetOwningApplication(_nProjectHandle, gdObjectAppChild).ObjectGuid;
		}
		//____________________________________________________________________________________________
		/// <summary>
		/// add call-to-POU. Creates a 'task'-config object
		/// if necessary. If no suitable task exists, a task named
		/// stTaskIfAdded will be created with cycle time and priority
		/// taken from the application-defined task stTaskKey, or with
		/// iDefaultInterval if there is no such task.
		/// </summary>
		/// <param name="stPouToCall"></param>
		/// <param name="stTaskIfAdded"></param>
		public void AddTask(string stPouToCall, string stTaskIfAdded, string stTaskKey, int iDefaultInterval, bool bCreateAlways)
		{
			if (stPouToCall == null)
				throw new ArgumentNullException("stPouToCall");
			if (stTaskIfAdded == null)
				throw new ArgumentNullException("stTaskIfAdded");
			// Every failure while finding or changing the task configuration is swallowed, so the
			// caller gets no sign that the call was not added.
			try {
				stPouToCall = stPouToCall.Trim();
				IMetaObjectStub mosTC = FindOrCreateTaskConfig();
				// The call is added when no task already calls the routine, compared without
				// regard to case, or when bCreateAlways forces a second call; a null task
				// configuration skips the step.
				if (mosTC != null && (!HasCallToPou(mosTC, stPouToCall) || bCreateAlways))
					AddCallToPou(mosTC, stPouToCall, stTaskIfAdded, stTaskKey, iDefaultInterval);
			}
			catch {}
		}
		//____________________________________________________________________________________________
		/// <summary>
		/// </summary>
		/// <returns>the existing 'task'-config sub-object of the parent application, or a newly created one</returns>
		IMetaObjectStub FindOrCreateTaskConfig()
		{
			// Returns the first child whose type implements the task configuration interface; a
			// second such child would never be reached.
			foreach (Guid gChild in APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdApplication).SubObjectGuids) {
				IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gChild);
				if (typeof(ITaskConfigObject).IsAssignableFrom(m.ObjectType))
					return m;
			}
			// Only reached when the application has no task configuration yet; it is added under
			// the application with a new guid.
			ITaskConfigObject tc = APEnvironment.CreateTaskConfigObject();
			Guid gTC = APEnvironment.ObjectMgr.AddObject(
				_nProjectHandle,
				_gdApplication,
				Guid.NewGuid(),
				tc,
				"Task configuration",
				-1 );
			return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gTC);
		}
		//____________________________________________________________________________________________
		/// <summary>
		/// route call to P(ouname) through 'task' with name stTaskIfAdded,
		/// resp. create it if not exists. If the target allows a single task
		/// only, use the existing one.
		/// </summary>
		/// <param name="mosTc"></param>
		/// <param name="stPou"></param>
		/// <param name="stTaskIfAdded"></param>
		void AddCallToPou(IMetaObjectStub mosTc, string stPou, string stTaskIfAdded, string stTaskKey, int iDefaultInterval)
		{
			ITaskObject taskTo = null;
			IMetaObject metaTo = null;
			// if the target configuration uses the 'simple' single-tasking mode,
			// no task is looked for by name, but the first/single task object is used:
			try {
				// With a target limited to one task, the existing task gets the call and
				// stTaskIfAdded is ignored; if there is no task yet, one is still created below.
				bool bSingle = IsSingleTasking(mosTc);
				foreach (Guid g in mosTc.SubObjectGuids) {
					IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, g);
					if (typeof(ITaskObject).IsAssignableFrom(m.ObjectType)
						&& (bSingle || String.Compare(m.Name, stTaskIfAdded, StringComparison.OrdinalIgnoreCase) == 0)) {
						metaTo = APEnvironment.ObjectMgr.GetObjectToModify(m.ProjectHandle, m.ObjectGuid);
						taskTo = (ITaskObject) metaTo.Object;
						break;
					}
				}
				// Reached when no task of the requested name (or, in single-tasking mode, no task
				// at all) exists, so a new task is added.
				if (taskTo == null) {
					taskTo = APEnvironment.CreateTaskObject();
					Guid gTo = APEnvironment.ObjectMgr.AddObject(
						mosTc.ProjectHandle,
						mosTc.ObjectGuid,
						Guid.NewGuid(),
						taskTo,
						stTaskIfAdded,
						-1 );
					metaTo = APEnvironment.ObjectMgr.GetObjectToModify(mosTc.ProjectHandle, gTo);
					string stInterval;
					int iPriority;
					GetIntervalAndPriority(mosTc, iDefaultInterval, stTaskKey, out stInterval, out iPriority);
					// The task is read back from the object opened for modification, so the
					// settings below land on the stored object rather than on the instance that
					// was passed in.
					taskTo = (ITaskObject) metaTo.Object;
					taskTo.Interval = stInterval;
					taskTo.Priority = iPriority.ToString();
					taskTo.KindOf = KindOfTask.Cyclic;
					taskTo.IntervalUnit = "ms";
				}
				if (taskTo != null)
					taskTo.POUs.Add(taskTo.CreatePOU(stPou));
			}
			finally {
				// Writes the modified task back even when adding the call throws, so a task
				// already created is kept with whatever settings were reached.
				if (metaTo != null)
					APEnvironment.ObjectMgr.SetObject(metaTo, true, null);
			}
		}
		//____________________________________________________________________________________________
		/// <summary>
		/// looks for an (application-defined) task with the given task key, and
		/// takes its interval and priority settings if task exists. If does not
		/// exist, returns output values as calculated from iDefaultInterval
		/// and target maxprio (or 0 if no target tasks).
		/// </summary>
		/// <param name="mosTCO"></param>
		/// <param name="iDefaultInterval"></param>
		/// <param name="stTaskKey"></param>
		/// <param name="stInterval"></param>
		/// <param name="iPriority"></param>
		void GetIntervalAndPriority(IMetaObjectStub mosTCO, int iDefaultInterval, string stTaskKey, out string stInterval, out int iPriority)
		{
			IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(mosTCO.ProjectHandle, mosTCO.ObjectGuid);
			ITaskConfigObject2 tcOld = meta.Object as ITaskConfigObject2;
			ITargetTaskInfo3 tti = tcOld == null ? null : tcOld.GetITargetTaskInfo() as ITargetTaskInfo3;
			IApplicationDefinedTask appTask = tti == null ? null : tti.GetApplicationDefinedTask(stTaskKey);
			// interval from target config, override with target info from app task object, if present:
			iPriority = tti == null ? 0 : tti.MaxTaskPriority;
			stInterval = iDefaultInterval.ToString();
			if (appTask != null) {
				iPriority = appTask.DefaultTaskPriority;
				// A null cycle time keeps the default interval, while the priority is still taken
				// from the application-defined task.
				if (appTask.CycleTimeDefault != null)
					stInterval = appTask.CycleTimeDefault;
			}
		}
		//____________________________________________________________________________________________
		bool IsSingleTasking(IMetaObjectStub mosTc)
		{
			IMetaObject meta = APEnvironment.ObjectMgr.GetObjectToRead(mosTc.ProjectHandle, mosTc.ObjectGuid);
			ITaskConfigObject2 tcOld = meta.Object as ITaskConfigObject2;
			ITargetTaskInfo tti = tcOld == null ? null : tcOld.GetITargetTaskInfo();
			// False when the target info cannot be read, so the caller then falls back to creating
			// a named task.
			return tti != null && tti.MaxNumOfTasks == 1;
		}
		//____________________________________________________________________________________________
		/// <summary>
		/// look if 'task'-config object contains a pou known under this name
		/// </summary>
		/// <param name="mosTc"></param>
		/// <param name="stPou"></param>
		/// <returns></returns>
		bool HasCallToPou(IMetaObjectStub mosTc, string stPou)
		{
			foreach (Guid gChild in mosTc.SubObjectGuids) {
				IMetaObjectStub m = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gChild);
				if (typeof(ITaskObject).IsAssignableFrom(m.ObjectType)) {
					ITaskObject task = (ITaskObject) APEnvironment.ObjectMgr.GetObjectToRead(m.ProjectHandle, m.ObjectGuid).Object;
					foreach (IPouObject pou in task.POUs) {
						// Only the task configuration's direct task children are checked, and
						// routine names match without regard to case.
						if (String.Compare(pou.Name, stPou, StringComparison.OrdinalIgnoreCase) == 0)
							return true;
					}
				}
			}
			return false;
		}
	}
}
