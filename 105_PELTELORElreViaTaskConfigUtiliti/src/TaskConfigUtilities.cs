/*
 * Adds and removes calls to a POU in the tasks of one application's task configuration. Initialize
 * or Initialize2 must run first, since every other method walks the object tree with the handle
 * and application GUID they store. AddTask finds the task configuration below the application and
 * can create it if missing. If no task calls the POU yet, it adds the call to a task: the only
 * task on single-tasking targets, or else a new task whose kind, priority, interval and event come
 * from the target's application-defined task for the given key. Both public operations swallow
 * exceptions raised inside their try blocks.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.TaskConfigUtilities
{
	/// <summary>
	/// <para>This class allows users to manipulate the connection between the Task Configuration and the POUs.
	/// </para>
	/// </summary>
	[TypeGuid("{2E14C805-0529-4776-A96F-EC7446113CB4}")]
	public class TaskConfigUtilities : ITaskConfigUtilities3, ITaskConfigUtilities2, ITaskConfigUtilities
	{
		/// <summary>
		/// Project handle passed to every object manager call; it stays zero until one of the
		/// Initialize methods runs.
		/// </summary>
		private int _nProjectHandle;
		/// <summary>
		/// GUID of the application object whose direct children are searched for the task
		/// configuration.
		/// </summary>
		private Guid _gdApplication;

		public void Initialize(int nProjectHandle, Guid gdObjectAppChild)
		{
			_nProjectHandle = nProjectHandle;
			// Walks up from the given child object to the owning application object; only that
			// application's GUID is kept.
			IMetaObjectStub mosApplication = APEnvironment.CreateObjectMgrUtilities().FindOwningObject(nProjectHandle, gdObjectAppChild, typeof(IApplicationObject));
			_gdApplication = mosApplication.ObjectGuid;
		}

		/// <summary>
		/// Works on the application itself, where Initialize takes an object below it.
		/// </summary>
		public void Initialize2(int nProjectHandle, Guid gdApplication)
		{
			_nProjectHandle = nProjectHandle;
			_gdApplication = gdApplication;
		}

		/// <summary>
		/// Removes the calls to the POU from the tasks of the application's task configuration, and
		/// with bRemoveEmptyTask a task that calls nothing else any more.
		/// </summary>
		public void RemovePou(string stPou, bool bRemoveEmptyTask)
		{
			try
			{
				// With false, a missing task configuration is not created here, and if none exists
				// there is nothing to remove.
				IMetaObjectStub mosTc = FindOrCreateTaskConfig(false);
				if (mosTc == null)
					return;
				foreach (Guid gd in mosTc.SubObjectGuids)
				{
					IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gd);
					// Only task objects are changed. The call check covers all tasks of the
					// configuration, so once any task calls the POU, every task is opened for
					// modification.
					if (!typeof(ITaskObject).IsAssignableFrom(mosSub.ObjectType) || !HasCallToPou(mosTc, stPou))
						continue;
					IMetaObject moTask = APEnvironment.ObjectMgr.GetObjectToModify(mosSub.ProjectHandle, mosSub.ObjectGuid);
					ITaskObject task = (ITaskObject)moTask.Object;
					// Iterates backwards so that RemoveAt does not shift entries still to be
					// visited. Every call whose name matches the trimmed POU name, ignoring case,
					// is removed, so duplicate calls all go.
					for (int i = task.POUs.Count - 1; i >= 0; i--)
					{
						if (string.Compare(task.POUs[i].Name, stPou.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
							task.POUs.RemoveAt(i);
					}
					// Emptiness is read before SetObject commits the task, so it reflects the list
					// as saved.
					bool bEmpty = task.POUs.Count == 0;
					APEnvironment.ObjectMgr.SetObject(moTask, true, null);
					// The task object is deleted only after its change was committed, and only
					// when both conditions hold.
					if (bEmpty && bRemoveEmptyTask)
						APEnvironment.ObjectMgr.RemoveObject(mosSub.ProjectHandle, mosSub.ObjectGuid);
				}
			}
			catch
			{
			}
		}

		public void AddTask(string stPouToCall,
						string stTaskIfAdded,
						string stTaskKey,
						int iDefaultInterval,
						bool bCreateAlways)
		{
			// Delegates with bCreateTaskConfigIfNotFound set to true, so this overload creates a
			// missing task configuration.
			AddTask(stPouToCall, stTaskIfAdded, stTaskKey, iDefaultInterval, bCreateAlways, true);
		}

		public void AddTask(string stPouToCall,
			string stTaskIfAdded,
			string stTaskKey,
			int iDefaultInterval,
			bool bCreateAlways,
			bool bCreateTaskConfigIfNotFound)
		{
			// These checks run outside the try, so the two exceptions reach the caller, while
			// later failures are swallowed.
			if (stPouToCall == null)
			{
				throw new ArgumentNullException("stPouToCall");
			}
			if (stTaskIfAdded == null)
			{
				throw new ArgumentNullException("stTaskIfAdded");
			}

			try
			{
				// Trimmed once here, so the lookup and the stored call use the same name; the
				// lookup ignores case.
				stPouToCall = stPouToCall.Trim();

				IMetaObjectStub mosTc = FindOrCreateTaskConfig(bCreateTaskConfigIfNotFound);

				// The non-short-circuit | evaluates HasCallToPou even when bCreateAlways is set.
				// The call is added when no task calls the POU yet, and always when bCreateAlways
				// is true, which can yield duplicate calls.
				if (mosTc != null
					&& (!HasCallToPou(mosTc, stPouToCall) | bCreateAlways))
				{
					AddCallToPou(mosTc, stPouToCall, stTaskIfAdded, stTaskKey, iDefaultInterval);
				}
			}
			catch
			{
			}
		}

		IMetaObjectStub FindOrCreateTaskConfig(bool bCreateTaskConfigIfNotFound)
		{
			// Only direct children of the application are searched, and the first task
			// configuration found is returned.
			foreach (Guid gd in APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdApplication).SubObjectGuids)
			{
				IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gd);
				if (typeof(ITaskConfigObject).IsAssignableFrom(mosSub.ObjectType))
					return mosSub;
			}

			if (bCreateTaskConfigIfNotFound)
			{
				ITaskConfigObject taskCo = APEnvironment.CreateTaskConfigObject();
				// Adds the new configuration below the application under a fresh GUID with the
				// fixed name "Task configuration".
				Guid gdCreated = APEnvironment.ObjectMgr.AddObject(_nProjectHandle,
									_gdApplication,
									Guid.NewGuid(),
									taskCo,
									"Task configuration",
									-1);
				return APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gdCreated);
			}
			return null;
		}

		bool HasCallToPou(IMetaObjectStub mosTc,
			string stPou)
		{
			// Reads each task without opening it for modification and returns true on the first
			// call whose name matches, ignoring case. A configuration without tasks yields false.
			foreach (Guid gd in mosTc.SubObjectGuids)
			{
				IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gd);
				if (typeof(ITaskObject).IsAssignableFrom(mosSub.ObjectType))
				{
					ITaskObject task = (ITaskObject)APEnvironment.ObjectMgr.GetObjectToRead(mosSub.ProjectHandle, mosSub.ObjectGuid).Object;
					foreach (IPouObject pou in task.POUs)
						if (string.Compare(pou.Name, stPou, StringComparison.OrdinalIgnoreCase) == 0)
							return true;
				}
			}
			return false;
		}

		void AddCallToPou(IMetaObjectStub mosTc,
						string stPou,
						string stTaskIfAdded,
						string stTaskKey,
						int iDefaultInterval)
		{
			// The modify handle is kept apart so that the finally block commits whichever task was
			// opened, even if a later step throws.
			ITaskObject taskIfAdded = null;
			IMetaObject taskIfAddedToModify = null;
			try
			{
				// On a target that allows exactly one task, the call goes into the first existing
				// task instead of a new one.
				if (IsSingleTasking(mosTc))
				{
					foreach (Guid gd in mosTc.SubObjectGuids)
					{
						IMetaObjectStub mosSub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nProjectHandle, gd);
						if (typeof(ITaskObject).IsAssignableFrom(mosSub.ObjectType))
						{
							taskIfAddedToModify = APEnvironment.ObjectMgr.GetObjectToModify(mosSub.ProjectHandle, mosSub.ObjectGuid);
							taskIfAdded = (ITaskObject)taskIfAddedToModify.Object;
							break;
						}
					}
				}
				// Reached on multi-tasking targets, or when a single-tasking configuration has no
				// task yet; the new task is named stTaskIfAdded.
				if (taskIfAdded == null)
				{
					taskIfAdded = APEnvironment.CreateTaskObject();
					Guid gdCreated = APEnvironment.ObjectMgr.AddObject(mosTc.ProjectHandle,
										mosTc.ObjectGuid,
										Guid.NewGuid(),
										taskIfAdded,
										stTaskIfAdded,
										-1);
					// The created object is reopened for modification, and the cast below replaces
					// the local reference, so the settings go to the object the manager holds.
					taskIfAddedToModify = APEnvironment.ObjectMgr.GetObjectToModify(mosTc.ProjectHandle, gdCreated);
					// Cyclic stays in force when the target defines no task for stTaskKey or gives
					// no default kind for it.
					KindOfTask kindOfDefault = KindOfTask.Cyclic;

					taskIfAdded = (ITaskObject)taskIfAddedToModify.Object;
					KindOfTask kind;
					GetKindOfTask(mosTc, kindOfDefault, stTaskKey, out kind);
					string stInterval;
					int iPriority;
					GetIntervalAndPriority(mosTc, iDefaultInterval, stTaskKey, out stInterval, out iPriority);
					taskIfAdded.KindOf = kind;
					// Priority is set for every kind; cyclic tasks also get the interval, with the
					// unit fixed to milliseconds.
					taskIfAdded.Priority = iPriority.ToString();

					if (kind == KindOfTask.Cyclic)
					{
						GetIntervalAndPriority(mosTc, iDefaultInterval, stTaskKey, out stInterval, out iPriority);
						taskIfAdded.Interval = stInterval;
						taskIfAdded.Priority = iPriority.ToString();
						taskIfAdded.IntervalUnit = "ms";
					}
					else if (kind == KindOfTask.External)
					{
						string stEventName;
						// External and event tasks take their event name from the
						// application-defined task, or the empty default when none is defined.
						GetEventName(mosTc, "", stTaskKey, out stEventName);
						taskIfAdded.ExternalEvent = stEventName;
					}
					else if (kind == KindOfTask.Event)
					{
						string stEventName;
						GetEventName(mosTc, "", stTaskKey, out stEventName);
						taskIfAdded.Event = stEventName;
					}
				}
				if (taskIfAdded != null)
				{
					// The POU call is appended to the chosen task, whether reused or newly
					// created.
					taskIfAdded.POUs.Add(taskIfAdded.CreatePOU(stPou));
				}
			}
			finally
			{
				// Commits the opened task even when an earlier step threw, so a partly configured
				// new task is still saved.
				if (taskIfAddedToModify != null)
					APEnvironment.ObjectMgr.SetObject(taskIfAddedToModify, true, null);
			}
		}

		void GetKindOfTask(IMetaObjectStub mosTCO,
							KindOfTask kindOfDefault,
							string stTaskKey,
							out KindOfTask kindOf)
		{
			// Target task information is reached through a chain of optional interfaces; any
			// missing link leaves the default kind.
			ITaskConfigObject2 tcObject = APEnvironment.ObjectMgr.GetObjectToRead(mosTCO.ProjectHandle, mosTCO.ObjectGuid).Object as ITaskConfigObject2;
			ITargetTaskInfo3 tti = tcObject != null ? tcObject.GetITargetTaskInfo() as ITargetTaskInfo3 : null;
			IApplicationDefinedTask task = tti != null ? tti.GetApplicationDefinedTask(stTaskKey) : null;
			kindOf = kindOfDefault;
			if (task != null)
			{
				IApplicationDefinedTask2 task2 = task as IApplicationDefinedTask2;
				if (task2 != null)
				{
					kindOf = task2.DefaultKindOfTask;
				}
			}
		}

		void GetEventName(IMetaObjectStub mosTCO,
							string stEventNameDefault,
							string stTaskKey,
							out string stEventName)
		{
			// Same lookup as GetKindOfTask, but it yields the default event name of the
			// application-defined task.
			ITaskConfigObject2 tcObject = APEnvironment.ObjectMgr.GetObjectToRead(mosTCO.ProjectHandle, mosTCO.ObjectGuid).Object as ITaskConfigObject2;
			ITargetTaskInfo3 tti = tcObject != null ? tcObject.GetITargetTaskInfo() as ITargetTaskInfo3 : null;
			IApplicationDefinedTask task = tti != null ? tti.GetApplicationDefinedTask(stTaskKey) : null;
			stEventName = stEventNameDefault;
			if (task != null)
			{
				IApplicationDefinedTask2 task2 = task as IApplicationDefinedTask2;
				if (task2 != null)
				{
					stEventName = task2.DefaultEventName;
				}
			}
		}

		void GetIntervalAndPriority(IMetaObjectStub mosTCO,
									int iDefaultInterval,
									string stTaskKey,
									out string stInterval,
									out int iPriority)
		{
			ITaskConfigObject2 tcObject = APEnvironment.ObjectMgr.GetObjectToRead(mosTCO.ProjectHandle, mosTCO.ObjectGuid).Object as ITaskConfigObject2;
			ITargetTaskInfo3 tti = tcObject != null ? tcObject.GetITargetTaskInfo() as ITargetTaskInfo3 : null;
			IApplicationDefinedTask task = tti != null ? tti.GetApplicationDefinedTask(stTaskKey) : null;
			// Without target task information the priority falls back to 0.
			iPriority = tti != null ? ((ITargetTaskInfo)tti).MaxTaskPriority : 0;
			// Example: with iDefaultInterval 10 and no application-defined task for the key, the
			// interval is "10" and the priority is the target's maximum. A defined task replaces
			// the priority with its default, and the interval with its CycleTimeDefault when that
			// is not null.
			stInterval = iDefaultInterval.ToString();
			if (task != null)
			{
				iPriority = task.DefaultTaskPriority;
				if (task.CycleTimeDefault != null)
				{
					stInterval = task.CycleTimeDefault;
				}
			}
		}

		bool IsSingleTasking(IMetaObjectStub mosTc)
		{
			ITaskConfigObject2 tcObject = APEnvironment.ObjectMgr.GetObjectToRead(mosTc.ProjectHandle, mosTc.ObjectGuid).Object as ITaskConfigObject2;
			ITargetTaskInfo tti = tcObject != null ? tcObject.GetITargetTaskInfo() : null;
			// A target without task information counts as multi-tasking, so AddCallToPou creates a
			// new task for it.
			return tti != null && tti.MaxNumOfTasks == 1;
		}
	}
}
