/*
 * Implements cleanup actions that remove things from the primary project: an object or folder
 * found by a stored path, a POU call from a task, a declaration from a global variable list, and
 * an IO channel mapping. Most actions capture a path, name or locator when they are constructed
 * and persist it through the archive attributes. They resolve it again only when Clean runs, and
 * do nothing when there is no primary project or the target cannot be found. CleanupList runs a
 * sequence of such actions inside one CompoundUndoAction scope on the project's undo manager. The
 * task, declaration and mapping actions build an IUndoableAction, apply it with Redo and register
 * it with that same manager, while ActionNOP does nothing and has no serializable values.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.PropertyObject;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Empty action that implements the archive interfaces itself instead of deriving from
    /// GenericObject2; it declares no value names, so any request to get or set a named value
    /// throws InvalidOperationException.
    /// </summary>
    [TypeGuid("{988C6EE3-D7B5-4f17-8513-92C36CF66261}")]
    [StorageVersion("3.5.0.0")]
    internal class ActionNOP 
        : ICleanupAction
    {
        #region ICleanupAction Members

        public void Clean()
        {
        }

        #endregion

        #region IArchivable Members

        public string[] SerializableValueNames
        {
            get { return new string[] {}; }
        }

        public object GetSerializableValue(string stValueName)
        {
            throw new InvalidOperationException("NoAction");
        }

        public void SetSerializableValue(string stValueName, object value)
        {
            throw new InvalidOperationException("NoAction");
        }

        public void BeforeSerialize()
        {
        }

        public void AfterDeserialize()
        {
        }

        #endregion
        
        #region IArchivable2 Members

        /// <summary>
        /// The version-aware overloads ignore the version info and reporter and forward to the
        /// plain members, so they return the same empty name list or throw in the same way.
        /// </summary>
        public string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            return SerializableValueNames;
        }

        public object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            return GetSerializableValue(stValueName);
        }

        #endregion
    }

    // Cleanup list ////////////////////////////////////////////////////////////
    
    [StorageVersion("3.5.0.0")]
    [TypeGuid("{023C15A4-9C01-4bc0-9FDF-F78A1635B164}")]
    internal class CleanupList
        : GenericObject2
        , ICleanupAction
    {
        #region De/Serialization
        /// <summary>
        /// The actions that Clean runs, in list order; the parameterless constructor leaves this
        /// unset until the Actions value is deserialized.
        /// </summary>
        private List<ICleanupAction> m_actions;
        /// <summary>
        /// Archive view of m_actions: each read builds a new ArrayList copy, so changing the
        /// returned list leaves the actions untouched; a write replaces the list, and Cast throws
        /// InvalidCastException for any element that is not an ICleanupAction.
        /// </summary>
        [DefaultSerialization("Actions")]
        [StorageVersion("3.5.0.0")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        private ArrayList _Actions
        {
            get { return new ArrayList(m_actions); }
            set { m_actions = ListH.Create(value.Cast<ICleanupAction>());}
        }
        #endregion

        public CleanupList()
        {
        }

        /// <summary>
        /// The actions are taken in the order in which Clean will run them.
        /// </summary>
        public CleanupList(IEnumerable<ICleanupAction> actions)
        {
            m_actions = ListH.Create(actions);
        }

        #region ICleanupAction Members

        /// <summary>
        /// Obtains the undo manager for the primary project's handle and runs each child's Clean in
        /// list order inside a CompoundUndoAction scope. The using block disposes that scope even
        /// when a child throws, and any later children then do not run. Children that record undo
        /// actions fetch the manager through the same OH.GetUndoManager call, so their records are
        /// made while this scope is open.
        /// </summary>
        public void Clean()
        {
            IProject proj = Common.PrimaryProject();
            if (proj == null)
                return;
            int nProj = proj.Handle;
            IUndoManager undoManager = OH.GetUndoManager(nProj);
            using (new CompoundUndoAction(undoManager))
                foreach (ICleanupAction actionCur in m_actions)
                {
                    actionCur.Clean();
                }
        }
        #endregion
    }

    // Cleanup object //////////////////////////////////////////////////////////
    
    [TypeGuid("{0761B970-9126-4c03-90C5-F8A49BE9E2A6}")]
    [StorageVersion("3.5.0.0")]
    internal class CleanupAddObject
        : GenericObject2
        , ICleanupAction
    {
        #region De/Serialization
        [DefaultSerialization("ObjPath")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stObjPath;
        #endregion
        
        public CleanupAddObject()
        {
        }
        
        /// <summary>
        /// Converts the guid to a project path at once, so the action is tied to the path rather
        /// than to the object's identity; Clean later targets whatever object sits at that path.
        /// </summary>
        public CleanupAddObject(int nProj, Guid gdObj)
        {
            m_stObjPath = OH.GetObjPath(nProj, gdObj);
        }

        #region ICleanupAction Members

        /// <summary>
        /// Skips when the path was never set or there is no primary project, and removes nothing
        /// when the path no longer resolves to a guid; the removal goes straight through OH.Remove
        /// without building an undoable action here.
        /// </summary>
        public void Clean()
        {
            IProject proj = Common.PrimaryProject();
            if (m_stObjPath != null && proj != null)
            {
                Guid gd = OH.FindObjByPath<IObject>(proj.Handle, new DPath(m_stObjPath));
                if (gd != Guid.Empty)
                {
                    OH.Remove(proj.Handle, gd);
                }
            }
        }
        #endregion

        public override string ToString()
        {
            return String.Format("Remove object {0}", m_stObjPath);
        }
    }

    // Cleanup Folder //////////////////////////////////////////////////////////
    
    [TypeGuid("{B03DD8FA-3290-47a7-BE0C-4A571E45BC2C}")]
    [StorageVersion("3.5.0.0")]
    internal class CleanupAddFolder
        : GenericObject2
        , ICleanupAction
    {
        #region De/Serialization
        /// <summary>
        /// Full folder path, made of the object path of the folder's structured-view parent
        /// followed by the folder's own name, as computed by GetFolderPath.
        /// </summary>
        [DefaultSerialization("m_stFolderPath")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stFolderPath;
        #endregion
        
        public CleanupAddFolder()
        {
        }

        public CleanupAddFolder(int nProj, Guid gdObj)
        {
            m_stFolderPath = GetFolderPath(nProj, gdObj);
        }

        #region ICleanupAction Members

        /// <summary>
        /// Folders are matched by recomputing their paths, not by a lookup. The last component of
        /// the stored path acts as a cheap case-insensitive filter on each root folder's name, and
        /// only folders that pass it have their full path rebuilt and compared case-insensitively.
        /// The first full match is removed and the scan stops, so at most one folder is removed.
        /// For a stored path ending in "Recipes", a folder named "recipes" is checked further,
        /// while one named "Alarms" is skipped without its path being built.
        /// </summary>
        public void Clean()
        {
            IProject proj = Common.PrimaryProject();
            if (proj == null)
                return;
            int nProj = proj.Handle;

            DPath path = new DPath(m_stFolderPath);
            int nCompCnt = path.NumComponents;
            string stShortName = path[nCompCnt - 1];
            foreach (IMetaObjectStub mosFolderCur in OH.EnumRoots<IFolderObject>(nProj))
            {
                if (GenH.StrEqCI(stShortName, mosFolderCur.Name))
                {
                    if (GenH.StrEqCI(m_stFolderPath, GetFolderPath(mosFolderCur)))
                    {
                        OH.Remove(mosFolderCur);
                        return;
                    }
                }
            }
        }
        #endregion

        public override string ToString()
        {
            return String.Format("Remove folder {0}", m_stFolderPath);
        }

        /// <summary>
        /// Identifies the structured-view folders property that GetFolderProperty requests from a
        /// stub.
        /// </summary>
        private static readonly Guid SVFOLDERSPROPERTY_GUID = new Guid("{829a18f2-c514-4f6e-9634-1df173429203}");

        private static string GetFolderPath(int nProj, Guid gdObj)
        {
            return GetFolderPath(OH.GetStub(nProj, gdObj));
        }

        /// <summary>
        /// Asks the folders property for the parent, turns it into an object path and appends the
        /// folder name with DPath's + operator before converting back to a string. This is the same
        /// form stored in m_stFolderPath, which is what lets Clean compare the two strings.
        /// </summary>
        private static string GetFolderPath(IMetaObjectStub mos)
        {
            Guid gdFolderParent = GetFolderParent(mos);
            DPath pathParent = new DPath(OH.GetObjPath(mos.ProjectHandle, gdFolderParent));
            return (pathParent + mos.Name).ToString();
        }

        /// <summary>
        /// Returns Guid.Empty when the stub has no folders property; otherwise the parent is looked
        /// up by the folder's StructuredViewGuid.
        /// </summary>
        private static Guid GetFolderParent(IMetaObjectStub mosF)
        {
            ISVFoldersProperty foldersProperty = GetFolderProperty(mosF);
            if (foldersProperty == null)
                return Guid.Empty;
            IFolderObject folder = OH.Resolve<IFolderObject>(mosF);
            return foldersProperty.GetParentObject(folder.StructuredViewGuid);
        }

        public static ISVFoldersProperty GetFolderProperty(IMetaObjectStub mos)
        {
            // The explicit cast passes a null property through as null, which GetFolderParent
            // checks for, but it throws InvalidCastException when the property has another type.
            return (ISVFoldersProperty)mos.GetProperty(SVFOLDERSPROPERTY_GUID);
        }

    }


    // Cleanup task ////////////////////////////////////////////////////////////
    
    [TypeGuid("{125A9E52-AD11-41f2-A93B-5F226D760447}")]
    [StorageVersion("3.5.0.0")]
    internal class CleaunupAddPOUToTask
        : GenericObject2
        , ICleanupAction
    {
        #region De/Serialization
        /// <summary>
        /// Project path of the task, resolved again each time Clean runs.
        /// </summary>
        [DefaultSerialization("TaskPath")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stTaskPath;
        /// <summary>
        /// Name of the POU call to remove, compared case-insensitively against the task's entries.
        /// </summary>
        [DefaultSerialization("POUName")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stName;
        #endregion
        
        public CleaunupAddPOUToTask()
        {
        }

        public CleaunupAddPOUToTask(string stTaskPath, string stPOUName)
        {
            m_stTaskPath = stTaskPath;
            m_stName = stPOUName;
        }
        /// <summary>
        /// Resolves the task guid to its path at construction, so Clean later acts on whatever task
        /// sits at that path.
        /// </summary>
        public CleaunupAddPOUToTask(int nProj, Guid gdTask, string stPOUName)
            : this(OH.GetObjPath(nProj, gdTask), stPOUName)
        {
        }

        #region ICleanupAction Members

        /// <summary>
        /// Only the first entry whose name matches is removed, and its index and entry object are
        /// captured for the undo action. For entries A, B, C and the name "b" the index is 1: the
        /// first delegate given to GenericObjAction removes B, and the second inserts it again at
        /// index 1, giving A, B, C. Nothing happens when the path is unset, the project is missing,
        /// the task is not found or no entry matches.
        /// </summary>
        public void Clean()
        {
            IProject proj = Common.PrimaryProject();
            if (m_stTaskPath != null && proj != null)
            {
                Guid gd = OH.FindObjByPath<ITaskObject>(proj.Handle, new DPath(m_stTaskPath));
                if (gd != Guid.Empty)
                {
                    ITaskObject to = OH.Resolve<ITaskObject>(proj.Handle, gd);
                    Fun1<IPouObject, bool> fun = delegate(IPouObject pouE) 
                                                    {
                                                        return GenH.StrEqCI(pouE.Name, m_stName);
                                                    };
                    int idx = Fun.FindFirstIdx(fun, to.POUs.Cast<IPouObject>());
                    if (idx != -1)
                        DoAndRecord(
                            proj.Handle, 
                            GetUndoAction(proj.Handle, gd, idx, to.POUs[idx]));
                }
            }
        }

        #endregion

        public override string ToString()
        {
            return String.Format(
                "Remove POU call '{0}' from task '{1}'", m_stName, m_stTaskPath);
        }

        /// <summary>
        /// Calls Redo first and only then adds the action to the project's undo manager, so the
        /// change is in effect when it enters the undo history; if Redo throws, nothing is
        /// recorded.
        /// </summary>
        private static void DoAndRecord(int nProj, IUndoableAction a)
        {
            a.Redo();
            OH.GetUndoManager(nProj).AddAction(a);
        }

        /// <summary>
        /// Removal goes by the captured entry object while reinsertion goes by index; the two
        /// display strings are built from the entry's name through the resource formats.
        /// </summary>
        private static IUndoableAction GetUndoAction(
            int nProj, Guid gdTask, int idx, IPouObject pouEntry)
        {
            return new GenericObjAction<ITaskObject>(
                nProj,
                gdTask,
                delegate(ITaskObject to)
                {
                    to.POUs.Remove(pouEntry);
                },
                delegate(ITaskObject to)
                {
                    to.POUs.Insert(idx, pouEntry);
                },
                String.Format(Strings.Act_Remove_POU_From_Task_1, pouEntry.Name),
                String.Format(Strings.Act_Add_POU_To_Task_1, pouEntry.Name));
        }
    }

    // Remove global declaration ///////////////////////////////////////////////
    
    [TypeGuid("{6794735C-0AB5-4e52-8539-36BA1B8D91D5}")]
    [StorageVersion("3.5.0.0")]
    internal class CleanupDeclare
        : GenericObject2
        , ICleanupAction
    {
        #region De/Serialization
        [DefaultSerialization("GVLPath")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stGVLPath;
        [DefaultSerialization("DeclName")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stName;
        [DefaultSerialization("Type")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stType;
        [DefaultSerialization("InitValue")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stInitValue;
        private string[] m_pragmas;
        /// <summary>
        /// Each read returns a new ArrayList copy; a write converts the elements with
        /// Cast&lt;string&gt;, which throws InvalidCastException for an element that is not a
        /// string.
        /// </summary>
        [DefaultSerialization("Pragmas")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private ArrayList _Pragmas
        {
            get { return new ArrayList(m_pragmas); }
            set { m_pragmas = value.Cast<string>().ToArr(); }
        }
        #endregion

        public CleanupDeclare()
        {
            m_pragmas = new string[0];
        }

        public CleanupDeclare(
            string stGVLPath, 
            string stName, 
            string stType, 
            string stInitValue,
            string[] pragmas)
        {
            m_stGVLPath = stGVLPath;
            m_stName = stName;
            m_stType = stType;
            m_stInitValue = stInitValue;
            m_pragmas = pragmas;
        }

        public CleanupDeclare(
            int nProj, 
            Guid gdGVL, 
            string stName, 
            string stType, 
            string stInitValue,
            string[] pragmas) : this(OH.GetObjPath(nProj, gdGVL), stName, stType, stInitValue, pragmas)
        {
        }

        #region ICleanupAction Members

        /// <summary>
        /// Resolves the GVL by its path and, when it is found, applies and records the action from
        /// GetUndoAction; a missing path, project or GVL leaves the project untouched.
        /// </summary>
        public void Clean()
        {
            IProject proj = Common.PrimaryProject();
            if (m_stGVLPath != null && proj != null)
            {
                Guid gd = OH.FindObjByPath<IGVLObject>(
                    proj.Handle, new DPath(m_stGVLPath));
                if (gd != Guid.Empty)
                    DoAndRecord(
                        proj.Handle, GetUndoAction(
                            proj.Handle,
                            gd,
                            m_stName,
                            m_stType,
                            m_stInitValue,
                            m_pragmas));
            }
        }

        #endregion

        /// <summary>
        /// The initial value appears only when it is non-empty: the name x, type INT and value 5
        /// give 'x : INT := 5', while an empty value gives 'x : INT'.
        /// </summary>
        public override string ToString()
        {
            string stInit = string.IsNullOrEmpty(m_stInitValue) ? "" : " := " + m_stInitValue;
            return String.Format(
                "Remove declaration '{0} : {1}{2}' from GVL '{3}'",
                m_stName, m_stType, stInit, m_stGVLPath);
        }

        private static void DoAndRecord(int nProj, IUndoableAction a)
        {
            a.Redo();
            OH.GetUndoManager(nProj).AddAction(a);
        }

        /// <summary>
        /// Builds the declare-global action from the stored values and wraps it in
        /// UndoAction.Reverse; DoAndRecord then calls Redo on that wrapper.
        /// </summary>
        private static IUndoableAction GetUndoAction(
            int nProj, Guid gdGVL, string stName, string stType, string stInitValue, string[] pragmas)
        {
            return UndoAction.Reverse(
                GVLH.DeclareGlobalAction(nProj, gdGVL, stName, stType, stInitValue, pragmas));
        }
    }

    // Cleanup mapping /////////////////////////////////////////////////////////
    
    [TypeGuid("{A73575DE-1E20-412b-AE37-A63B77C1C514}")]
    [StorageVersion("3.5.0.0")]
    internal class CleanupMapIoChannel
        : GenericObject2
        , ICleanupAction
    {
        #region De/Serialization
        /// <summary>
        /// Locator of the mapped parameter, archived in its text form through ParamLocator.
        /// </summary>
        private ParamLoc m_loc;
        [DefaultSerialization("ParamLoc")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string ParamLocator
        {
            // Reading throws when no locator is set, so an instance made with the parameterless
            // constructor cannot be archived until a locator is assigned.
            get
            {
                if (m_loc == null)
                    throw new InvalidOperationException("No parameter locator set");
                return m_loc.ToString();
            }
            // Parsing happens on assignment: text for which ParamLoc.Parse returns null is
            // rejected with ArgumentException, and the previous locator is kept.
            set
            {
                ParamLoc stLoc = ParamLoc.Parse(value);
                if (stLoc == null)
                    throw new ArgumentException("Invalid parameter locator");
                m_loc = stLoc;
            }
        }
        [DefaultSerialization("MappedVar")]
        [DefaultDuplication(DuplicationMethod.Clone)]
        [StorageVersion("3.5.0.0")]
        private string m_stMappedVar;
        #endregion
        
        public CleanupMapIoChannel()
        {
        }

        public CleanupMapIoChannel(ParamLoc loc, string stMappedVar)
        {
            m_loc = loc;
            m_stMappedVar = stMappedVar;
        }

        #region ICleanupAction Members

        /// <summary>
        /// Proceeds only when the locator's device path resolves to a guid that is a device object;
        /// otherwise it returns without applying or recording anything.
        /// </summary>
        public void Clean()
        {
            IProject proj = Common.PrimaryProject();
            if (m_loc == null || proj == null)
                return;

            int nProj = proj.Handle;
            Guid gdDevice = IoChannelLink.GetDeviceGuid(nProj, m_loc.DevicePath);
            if (gdDevice == Guid.Empty || !OH.HasObjType<IDeviceObject>(nProj, gdDevice))
                return;

            DoAndRecord(nProj, GetUndoAction(nProj, m_loc, m_stMappedVar));
        }

        #endregion

        /// <summary>
        /// Names only the variable when no locator is set.
        /// </summary>
        public override string ToString()
        {
            if (m_loc == null)
                return String.Format("Unmap variable '{0}'", m_stMappedVar);
            return String.Format(
                "Unmap variable '{0}' from parameter '{1}'", m_stMappedVar, m_loc);
        }

        private static void DoAndRecord(int nProj, IUndoableAction a)
        {
            a.Redo();
            OH.GetUndoManager(nProj).AddAction(a);
        }

        /// <summary>
        /// Wraps the mapping action for this locator and variable name in UndoAction.Reverse;
        /// DoAndRecord then calls its Redo and records it.
        /// </summary>
        private static IUndoableAction GetUndoAction(
            int nProj, ParamLoc loc, string stInstName)
        {
            return UndoAction.Reverse(IOH.MapIoAction(nProj, loc, stInstName));
        }
    }
}
