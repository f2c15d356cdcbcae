/*
 * Decides which of modify, rename and remove are blocked for an object, and cancels the matching
 * object manager requests. The blocked set starts from the object's own prevent-modification
 * property, adjusted in turn by each matching override. Every registered rule's result is then
 * OR'ed into it. A global suspend, or a per-object suspend by GUID, lifts all protection for the
 * affected objects. The constructor subscribes the three cancel handlers to the object manager.
 */
#pragma warning disable 1591
namespace Protocols.PreventModification
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using CodeBase.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// Singleton component which allow preventing modification on objects.
    /// </summary>
    [TypeGuid("{a6dd166f-6670-4bb9-a244-273949a49629}")]
    [SystemInterface("Protocols.PreventModification.IPreventObjectModification")]
    public class PreventObjectModification : IPreventObjectModification
    {
        /// <summary>
        /// While true, every object reports Nothing; only ResumeAll clears it.
        /// </summary>
        private bool _isSuspendAll;
        /// <summary>
        /// Each rule returns the flags to block. The results are OR'ed, so a rule can add
        /// restrictions but never remove them.
        /// </summary>
        private List<Func<IMetaObjectStub, ModificationOption>> _preventModifications;
        /// <summary>
        /// Holds GUIDs only, without a project handle, so a suspension applies to an object with
        /// that GUID in any project.
        /// </summary>
        private List<Guid> _suspendedGuidList;

        public PreventObjectModification()
        {
            _preventModifications = new List<Func<IMetaObjectStub, ModificationOption>>();
            _suspendedGuidList = new List<Guid>();
            SystemInstances.ObjectMgr.ObjectModificationRequested += OnObjectModificationRequested;
            SystemInstances.ObjectMgr.ObjectRemoving += OnObjectRemoving;
            SystemInstances.ObjectMgr.ObjectRenaming += OnObjectRenaming;
        }

        /// <summary>
        /// By default all three operations are blocked; a null predicate matches every object of
        /// the type or its subtypes.
        /// </summary>
        public void Add(Type type, ModificationOption modificationOption = ModificationOption.Modify | ModificationOption.Rename | ModificationOption.Remove, Predicate<IMetaObjectStub> predicate = null)
        {
            _preventModifications.Add(new PreventObject(type, modificationOption, predicate).GetModificationOption);
        }

        public void Add(Func<IMetaObjectStub, ModificationOption> preventModification)
        {
            _preventModifications.Add(preventModification);
        }

        public void SuspendAll()
        {
            _isSuspendAll = true;
        }

        public void ResumeAll()
        {
            _isSuspendAll = false;
            // Also clears the per-object suspensions, so a later Resume for any object has nothing
            // left to remove.
            _suspendedGuidList.Clear();
        }

        public void Suspend(Guid objectGuid)
        {
            // Suspensions are not counted, so after two Suspend calls one Resume already restores
            // protection.
            if (!_suspendedGuidList.Contains(objectGuid))
            {
                _suspendedGuidList.Add(objectGuid);
            }
        }

        public void Resume(Guid objectGuid)
        {
            _suspendedGuidList.Remove(objectGuid);
        }

        public void ResetAllProtections()
        {
            // Leaves the global suspend flag and the objects' own properties untouched, so
            // property-based protection still applies.
            _preventModifications.Clear();
            _suspendedGuidList.Clear();
        }

        public ModificationOption GetModificationOption(int projectHandle, Guid objectGuid)
        {
            // A missing object, a global suspend or a suspended GUID returns Nothing early, so no
            // rule or property is consulted.
            if (!SystemInstances.ObjectMgr.ExistsObject(projectHandle, objectGuid) || _isSuspendAll || _suspendedGuidList.Contains(objectGuid))
            {
                return ModificationOption.Nothing;
            }

            var mos = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);

            ModificationOption GetPreventModifications()
            {
                var mp = mos.GetProperty<IPreventModificationProperty>();
                if (mp != null)
                {
                    // Overrides are applied in sequence, each receiving the result of the one
                    // before.
                    var overrides = AP.OverridePreventModificationProperty.Where(o => o.IsMatch(mos));
                    var options = mp.ModificationOption;
                    foreach (var modificationOverride in overrides)
                    {
                        options = modificationOverride.Override(options);
                    }

                    return options;
                }

                return ModificationOption.Nothing;
            }

            var res = GetPreventModifications();
            foreach (var preventModification in _preventModifications)
            {
                // Example: the property blocks Rename and a rule returns Remove, so the result is
                // Rename|Remove and modifying is still allowed.
                res |= preventModification(mos);
            }

            return res;
        }

        public IPreventModificationProperty CreateModificationProperty(ModificationOption options)
        {
            return new PreventModificationProperty(options);
        }

        private void OnObjectModificationRequested(object sender, PELTELOR.ElreVia.Core.Objects.ObjectCancelEventArgs e)
        {
            var modificationOptions = GetModificationOption(e.ProjectHandle, e.ObjectGuid);
            // The comparison with zero only tests whether the Modify flag is set; the object's
            // name is put into the cancel message.
            if ((modificationOptions & ModificationOption.Modify) > 0)
            {
                var mo = SystemInstances.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                e.Cancel(new PreventObjectModificationException(string.Format(CultureInfo.InvariantCulture, Strings.PreventModification_CannotBeModified, mo.Name)));
            }
        }

        private void OnObjectRemoving(object sender, PELTELOR.ElreVia.Core.Objects.ObjectCancelEventArgs e)
        {
            var modificationOptions = GetModificationOption(e.ProjectHandle, e.ObjectGuid);
            if ((modificationOptions & ModificationOption.Remove) > 0)
            {
                e.Cancel(new PreventObjectModificationException(Strings.PreventModification_CannotBeDeleted));
            }
        }

        private void OnObjectRenaming(object sender, ObjectRenamingEventArgs e)
        {
            var modificationOptions = GetModificationOption(e.ProjectHandle, e.ObjectGuid);
            if ((modificationOptions & ModificationOption.Rename) > 0)
            {
                e.Cancel(new PreventObjectModificationException(Strings.PreventModification_CannotBeRenamed));
            }
        }

        private class PreventObject
        {
            public PreventObject(Type type, ModificationOption option = ModificationOption.Modify | ModificationOption.Rename | ModificationOption.Remove, Predicate<IMetaObjectStub> predicate = null)
            {
                Type = type;
                Option = option;
                // A null predicate is replaced by one that accepts everything, so only the type
                // test remains.
                Predicate = predicate ?? (mos => true);
            }

            public Type Type { get; private set; }

            public ModificationOption Option { get; private set; }

            public Predicate<IMetaObjectStub> Predicate { get; private set; }

            public ModificationOption GetModificationOption(IMetaObjectStub mos)
            {
                // IsAssignableFrom also matches derived types and, for an interface type,
                // implementing types.
                if (Type.IsAssignableFrom(mos.ObjectType) && Predicate(mos))
                {
                    return Option;
                }

                return ModificationOption.Nothing;
            }
        }
    }
}
#pragma warning restore 1591
