/*
 * Represents a slot entry that points at another module instance by a relative path instead of
 * containing it. The path is stored as a '/'-joined string through the private _TargetPath
 * property and resolved again on each Target access, starting from the parent module instance and
 * the project's toplevel. It cannot be renamed, and it reports reference ownership.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
    [TypeGuid("{EAD22581-E1A3-45da-B802-BDEBD4081160}")]
    [DebuggerDisplay("Reference to {Target.InstanceName}")]
    [StorageVersion("3.5.0.0")]
    class ModuleReferenceObject : SimpleBaseObject, IModuleReferenceObject, IModuleReferenceConnection, IModuleConnection, IHasParentSlot
    {
        DPath m_relPath;

        /// <summary>
        /// Converts between the DPath and the '/'-separated string that is serialized and
        /// deep-duplicated.
        /// </summary>
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("TargetPath")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        string _TargetPath
        {
            get { return m_relPath.ToString("/"); }
            set { m_relPath = new DPath(value, '/'); }
        }

        public ModuleReferenceObject(DPath relPath)
            : this()
        {
            m_relPath = relPath;
        }


        public ModuleReferenceObject()
            : base(null, new Type[] {})
        {
            m_relPath = DPath.Empty;
        }

        public IModuleSlotObject ParentSlotObject
        {
            get { return OH.GetSlot(this); }
        }

        public string TargetPath
        {
            get { return _TargetPath; }
        }

        public ESlotOwnership Ownership
        {
            get { return ESlotOwnership.Reference; }
        }

        public IModuleInstance Target
        {
            get { return GetTarget(MetaObject.ProjectHandle, MetaObject.ParentObjectGuid);  }
        }

        /// <summary>
        /// Resolves the relative path on every call, starting at the parent module instance and
        /// using the project toplevel. The result is cast to a module instance object.
        /// </summary>
        public IModuleInstanceObject GetTarget(int nProj, Guid gdParent)
        {
            IMetaObjectStub mos = GenH.GetParentMIO(nProj, gdParent);
            return (IModuleInstanceObject)PathH.FollowRelativePath(GenH.GetToplevelU(nProj), mos, m_relPath);
        }

        public void SetTargetPath(IList<String> path)
        {
            // A null path is rejected, so m_relPath is never set to null by this method.
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            m_relPath = new DPath(path);
        }

        public bool CheckName(string stName)
        {
            return CompileInfo.IsIECIdent(stName);
        }

        public bool CanRename
        {
            get { return false; }
        }

        public void HandleRenamed()
        {
            
        }

        public override bool AcceptsParentObject(IObject parentObject)
        {
            // Uses the same parent rule as a non-toplevel module instance: a module instance, a
            // slot without a declaration, or a multi-slot.
            IModuleSlotObject slot = parentObject as IModuleSlotObject;
            return
                (parentObject != null)
                    && (OH.HasObjType<IModuleInstanceObject>(parentObject)
                    || (slot != null && slot.Declaration == null) || OH.IsMultiSlot(slot));
        }
    }
}
