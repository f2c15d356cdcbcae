/*
 * Defines cleanup actions that each remember, by project path or name, one thing that was added to
 * a project and remove it again when Clean runs. Each action works on the primary project and
 * returns without change when no project is open or its target can no longer be found. CleanupList
 * runs a stored sequence of actions in order within one CompoundUndoAction scope. The POU,
 * declaration and I/O mapping actions build an undoable action, run its Redo, and then hand it to
 * the project's undo manager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Progress;

namespace PELTELOR.ElreVia.Composer
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Utilities;

	[TypeGuid("{023C15A4-9C01-4bc0-9FDF-F78A1635B164}")]
	[StorageVersion("3.5.0.0")]
	class CleanupList : GenericObject2, ICleanupAction
	{
		/// <summary>
		/// Actions run by Clean in list order. Only the second constructor or the serialized
		/// _Actions setter assigns it, so an instance built by the parameterless constructor has no
		/// list until one of those runs.
		/// </summary>
		List<ICleanupAction> m_actions;

		#region ICleanupAction Members
		public CleanupList()
		{

		}

		public CleanupList(IEnumerable<ICleanupAction> actions)
		{
			m_actions = actions.Create<ICleanupAction>();
		}

		public void Clean()
		{
			IProject proj = Common.PrimaryProject();
			if (proj == null) return;

            int nproj = proj.Handle;
            IUndoManager undo = OH.GetUndoManager(nproj);
            // The loop sits inside the using scope, so the CompoundUndoAction is disposed after
            // the last action, and also when an action throws and the remaining ones are skipped.
            using (CompoundUndoAction cua = new CompoundUndoAction(undo))
			{
				foreach (ICleanupAction action in m_actions)
				{
					action.Clean();
				}
			}
		}
		#endregion

		#region SerialaiztionHack
		/// <summary>
		/// Serialized form of m_actions. The getter hands out a new ArrayList copy, and the setter
		/// casts every stored element back to ICleanupAction, which throws InvalidCastException for
		/// an element of any other type.
		/// </summary>
		[StorageVersion("3.5.0.0")]
		[DefaultSerialization("Actions")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		ArrayList _Actions
		{
			get { return new ArrayList(m_actions); }
			set { m_actions = (value.Cast<ICleanupAction>()).Create<ICleanupAction>(); }
		}
		#endregion
	}

	[TypeGuid("{0761B970-9126-4c03-90C5-F8A49BE9E2A6}")]
	[StorageVersion("3.5.0.0")]
	class CleanupAddObject : GenericObject2, ICleanupAction
	{
		[DefaultSerialization("ObjPath")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stObjPath;

		public CleanupAddObject()
		{
		}

		/// <summary>
		/// Stores the object's path rather than its Guid, so Clean finds it again by path in
		/// whichever project is primary when it runs.
		/// </summary>
		public CleanupAddObject(int nProj, Guid gdObj)
		{
			m_stObjPath = OH.GetObjPath(nProj, gdObj);
		}

		#region ICleanupAction Members

		public void Clean()
		{
			IProject proj = Common.PrimaryProject();
			if (m_stObjPath != null && proj != null)
			{
				Guid gd = OH.FindObjByPath<IObject>(proj.Handle, new DPath(m_stObjPath));
				// Guid.Empty means nothing sits at the stored path any more, so there is nothing
				// to remove.
				if (gd != Guid.Empty)
				{
					OH.Remove(proj.Handle, gd);
				}
			}
		}

		#endregion

		public override string ToString()
		{
			return string.Format("Remove object {0}", m_stObjPath);
		}
	}

	[TypeGuid("{B03DD8FA-3290-47a7-BE0C-4A571E45BC2C}")]
	[StorageVersion("3.5.0.0")]
	class CleanupAddFolder : GenericObject2, ICleanupAction
	{
		[DefaultSerialization("m_stFolderPath")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stFolderPath;

		public CleanupAddFolder()
		{
		}

		public CleanupAddFolder(int nProj, Guid gdObj)
		{
			m_stFolderPath = GetFolderPath(nProj, gdObj);
		}

		#region ICleanupAction Members

		public void Clean()
		{
			IProject proj = Common.PrimaryProject();
			if (proj != null)
			{
				DPath dpath = new DPath(m_stFolderPath);
				// The last path component, the folder's own name, serves as a quick filter before
				// each root folder's full path is rebuilt and compared; both comparisons ignore
				// case.
				int nLast = dpath.NumComponents - 1;
				string stName = dpath[nLast];
				foreach (IMetaObjectStub mos in OH.EnumRoots<IFolderObject>(proj.Handle))
				{
					if (stName.StrEqCI(mos.Name) && m_stFolderPath.StrEqCI(GetFolderPath(mos)))
					{
						OH.Remove(mos);
						// Only the first matching folder is removed.
						break;
					}
				}
			}
		}

		#endregion

		public override string ToString()
		{
			return string.Format("Remove folder {0}", m_stFolderPath);
		}

		private static string GetFolderPath(int nProj, Guid gdObj)
		{
			return GetFolderPath(OH.GetStub(nProj, gdObj));
		}

		/// <summary>
		/// Builds the folder's path from its parent's object path, with the folder name appended as
		/// the last component.
		/// </summary>
		private static string GetFolderPath(IMetaObjectStub mos)
		{
			Guid gdParent = GetFolderParent(mos);
			DPath dpath = new DPath(OH.GetObjPath(mos.ProjectHandle, gdParent));

			return (dpath + mos.Name).ToString();
		}

		static readonly Guid SVFOLDERSPROPERTY_GUID = new Guid("{829a18f2-c514-4f6e-9634-1df173429203}");

		/// <summary>
		/// Returns the parent Guid within the folder's structured view, or Guid.Empty when the stub
		/// carries no folder property, which the code treats as a root folder.
		/// </summary>
		private static Guid GetFolderParent(IMetaObjectStub mosF)
		{
			ISVFoldersProperty svf = GetFolderProperty(mosF);
			if (svf == null)
				return Guid.Empty; // root
			IFolderObject fo = mosF.Resolve<IFolderObject>();
			return svf.GetParentObject(fo.StructuredViewGuid);
		}

		public static ISVFoldersProperty GetFolderProperty(IMetaObjectStub mos)
		{
			return (ISVFoldersProperty)mos.GetProperty(SVFOLDERSPROPERTY_GUID);
		}
	}

	[TypeGuid("{125A9E52-AD11-41f2-A93B-5F226D760447}")]
	[StorageVersion("3.5.0.0")]
	class CleaunupAddPOUToTask : GenericObject2, ICleanupAction
	{
		[DefaultSerialization("TaskPath")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stTaskPath;
		[DefaultSerialization("POUName")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stName;

		public CleaunupAddPOUToTask()
		{
		}

		public CleaunupAddPOUToTask(string stTaskPath, string stPOUName)
		{
			m_stTaskPath = stTaskPath;
			m_stName = stPOUName;
		}

		public CleaunupAddPOUToTask(int nProj, Guid gdTask, string stPOUName)
			: this(OH.GetObjPath(nProj, gdTask), stPOUName)
		{
			
		}

		#region ICleanupAction Members

		public void Clean()
		{
			IProject proj = Common.PrimaryProject(); ;
			if (m_stTaskPath != null && proj != null)
			{
				Guid gd = OH.FindObjByPath<TaskConfig.ITaskObject>(proj.Handle, new DPath(m_stTaskPath));
				if (gd != Guid.Empty)
				{
					TaskConfig.ITaskObject taskObj = OH.Resolve<TaskConfig.ITaskObject>(proj.Handle, gd);
					// Finds the first POU entry on the task whose name matches m_stName, ignoring
					// case. A result of -1 means there is no such call, and Clean then does
					// nothing.
					int idx = Fun.FindFirstIdx<TaskConfig.IPouObject>(pouE => pouE.Name.StrEqCI(m_stName),
						taskObj.POUs.Cast<TaskConfig.IPouObject>());
					if (idx != -1)
					{
						DoAndRecord(proj.Handle, GetUndoAction(proj.Handle, gd, idx, taskObj.POUs[idx]));
					}
				}
			}
		}

		#endregion

		public override string ToString()
		{
			return string.Format("Remove POU call '{0}' from task '{1}'", m_stName, m_stTaskPath);
		}

		private static void DoAndRecord(int nProj, IUndoableAction a)
		{
			// Redo applies the change first, and only then is the action handed to the undo
			// manager, so the recorded step matches what was done.
			a.Redo();
			OH.GetUndoManager(nProj).AddAction(a);
		}

		private static IUndoableAction GetUndoAction(int nProj, Guid gdTask, int idx, TaskConfig.IPouObject pouEntry)
		{
			// Doing removes the captured entry, and undoing re-inserts that same entry at its old
			// index idx. A POU that was third in the task's list therefore returns to third place.
			return new GenericObjAction<TaskConfig.ITaskObject>(nProj, gdTask,
				to => to.POUs.Remove(pouEntry),
				to => to.POUs.Insert(idx, pouEntry),
				string.Format(Composer.Strings.Act_Remove_POU_From_Task_1, pouEntry.Name),
				string.Format(Composer.Strings.Act_Add_POU_To_Task_1, pouEntry.Name)
				);
		}
	}

	[TypeGuid("{6794735C-0AB5-4e52-8539-36BA1B8D91D5}")]
	[StorageVersion("3.5.0.0")]
	class CleanupDeclare : GenericObject2, ICleanupAction
	{
		[DefaultSerialization("GVLPath")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stGVLPath;
		[DefaultSerialization("DeclName")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stName;
		[DefaultSerialization("Type")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stType;
		[DefaultSerialization("InitValue")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stInitValue;
		string[] m_pragmas;

		[DefaultSerialization("Pragmas")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		ArrayList _Pragmas
		{
			get { return new ArrayList(m_pragmas); }
			set { m_pragmas = Fun.ToArr<string>(Fun.Cast<string>(value)); }
		}

		public CleanupDeclare()
		{
			m_pragmas = new string[0];
		}

		public CleanupDeclare(string stGVLPath, string stName, string stType, string stInitValue, string[] pragmas)
		{
			m_stGVLPath = stGVLPath;
			m_stName = stName;
			m_stType = stType;
			m_stInitValue = stInitValue;
			m_pragmas = pragmas;
		}

		public CleanupDeclare(int nProj, Guid gdGVL, string stName, string stType, 
			string stInitValue, string[] pragmas)
			: this(
			OH.GetObjPath(nProj, gdGVL), stName, stType, stInitValue, pragmas)
		{			
		}

		#region ICleanupAction Members

		public void Clean()
		{
			IProject proj = Common.PrimaryProject();
			if (m_stGVLPath != null && proj != null)
			{
				Guid gdGVL = OH.FindObjByPath<GVLObject.IGVLObject>(proj.Handle, new DPath(m_stGVLPath));
				if (gdGVL != Guid.Empty)
				{
					DoAndRecord(proj.Handle, GetUndoAction(proj.Handle, gdGVL, m_stName, m_stType, m_stInitValue, m_pragmas));
				}
			}
		}

		#endregion

		public override string ToString()
		{
			// For example, name Speed, type INT and init value 10 read as 'Speed : INT := 10'.
			// Without an init value, the ' := ' part is dropped.
			string stInit = string.IsNullOrEmpty(m_stInitValue) ? "" : " := " + m_stInitValue;
			return string.Format("Remove declaration '{0} : {1}{2}' from GVL '{3}'",
				m_stName, m_stType, stInit, m_stGVLPath);
		}

		private static void DoAndRecord(int nProj, IUndoableAction a)
		{
			a.Redo();
			OH.GetUndoManager(nProj).AddAction(a);
		}

		private static IUndoableAction GetUndoAction(int nProj, Guid gdGVL, string stName, 
			string stType, string stInitValue, string[] pragmas)
		{
			// Takes the action that declares this global in the GVL and reverses it; DoAndRecord
			// then runs Redo on the reversed action.
			return GVLH.DeclareGlobalAction(nProj, gdGVL, stName, stType, stInitValue, pragmas).
				Reverse();
		}
	}

	[TypeGuid("{A73575DE-1E20-412b-AE37-A63B77C1C514}")]
	[StorageVersion("3.5.0.0")]
	class CleanupMapIoChannel : GenericObject2, ICleanupAction
	{
		/// <summary>
		/// Location of the mapped parameter; it is stored through ParamLocator as text.
		/// </summary>
		ParamLoc m_loc;

		[DefaultSerialization("MappedVar")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string m_stMappedVar;

		/// <summary>
		/// Serialization reads this getter, so saving an instance without a locator throws. Loading
		/// text that ParamLoc.Parse rejects throws ArgumentException and keeps the previous
		/// locator.
		/// </summary>
		[DefaultSerialization("ParamLoc")]
		[DefaultDuplication(DuplicationMethod.Reference)]
		[StorageVersion("3.5.0.0")]
		string ParamLocator
		{
			get
			{
				if (m_loc == null)
					throw new InvalidOperationException("No parameter locator set");
				return m_loc.ToString();
			}
			set
			{
				ParamLoc loc = ParamLoc.Parse(value);
				if (loc == null)
					throw new ArgumentException("Invalid parameter locator");
				m_loc = loc;
			}
		}

		public CleanupMapIoChannel()
		{
		}

		public CleanupMapIoChannel(ParamLoc loc, string stMappedVar)
		{
			m_loc = loc;
			m_stMappedVar = stMappedVar;
		}

		#region ICleanupAction Members

		public void Clean()
		{
			IProject proj = Common.PrimaryProject();
			if (m_loc == null || proj == null)
				return;
			Guid gd = IoChannelLink.GetDeviceGuid(proj.Handle, m_loc.DevicePath);
			// The mapping is only undone when the device path still resolves to a device object in
			// the primary project.
			if (gd == Guid.Empty || !OH.HasObjType<DeviceObject.IDeviceObject>(proj.Handle, gd))
				return;
			DoAndRecord(proj.Handle, GetUndoAction(proj.Handle, m_loc, m_stMappedVar));
		}

		#endregion

		public override string ToString()
		{
			if (m_loc == null)
				return string.Format("Unmap variable '{0}'", m_stMappedVar);
			return string.Format("Unmap variable '{0}' from parameter '{1}'", m_stMappedVar, m_loc);
		}

		private static void DoAndRecord(int nProj, IUndoableAction a)
		{
			a.Redo();
			OH.GetUndoManager(nProj).AddAction(a);
		}

		private static IUndoableAction GetUndoAction(int nProj, ParamLoc loc, string stInstName)
		{
			// Reverses the action that maps stInstName to the parameter at loc, the same pattern
			// CleanupDeclare uses for declarations.
			return IOH.MapIoAction(nProj, loc, stInstName).Reverse();
		}
	}
}
