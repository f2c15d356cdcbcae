/*
 * Chooses the hotkey provider and the target-constraint provider that apply to one object in a
 * project, based on where that object sits. The constructor records the object's parent GUID once.
 * GetCurrentTargetProviders then reads visualization managers through SystemInstances.ObjectMgr
 * and returns a two-slot array: slot 0 holds a hotkey provider and slot 1 holds a constraints
 * provider or null. When no visualization manager can supply a provider, one is created through
 * ComponentManager.Singleton from the GUID constants at the top of the class.
 * StandardGradientProvider, declared below, supplies a fixed gradient constraint and carries the
 * same type GUID as the StandardGradientProvider constant used here.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualObject;
using System.Collections;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.VisualEditor
{    
    class AvailableTargetProviderSearcher
    {
        /// <summary>
        /// Component type GUIDs passed to ComponentManager.Singleton.CreateInstance. The value of
        /// StandardGradientProvider matches the TypeGuid attribute on the class of that name below.
        /// </summary>
        private static readonly Guid IntersectionKeysProvider = new Guid("{ECF4D8D9-6A53-486a-86F1-9294CB3C70B8}");
        private static readonly Guid UnifiingKeysProvider = new Guid("{4D21CE94-AFA2-4089-9EEB-9CE07E70B889}");
        private static readonly Guid AllStandardKeysProvider = new Guid("{CB73A13E-6CCC-4bc6-8859-F5AA98BB116B}");
        private static readonly Guid StandardGradientProvider = new Guid("{5C0EDB7C-3577-40D2-8D3B-4BBDD7C7FA80}");

        public AvailableTargetProviderSearcher(int nProjectHandle, Guid gdSearchingObject)
        {
            _nProjectHandle = nProjectHandle;
            IMetaObjectStub stub = SystemInstances.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdSearchingObject);         
            // Only the parent GUID is kept. An empty GUID marks an object with no parent and
            // selects the project-wide branch of GetCurrentTargetProviders.
            _gdParentObject = stub.ParentObjectGuid;
        }

        /// <summary>
        /// Every return path gives an array of length 2, but slot 1 may be null, so callers must
        /// check it. Managers are looked up again on each call and nothing is cached.
        /// </summary>
        public IAvailableTargetProvider[] GetCurrentTargetProviders()
        {
            IAvailableTargetProvider[] avaliableTargetProviders = new IAvailableTargetProvider[2];
            if (_gdParentObject == System.Guid.Empty)
            {
                // Hotkeys in the visu are set to all available
                // so all return all available hotkeys
                ICollection<IMetaObjectStub> visuManagerStubs = Utilities.FindAllVisualizationManagers(_nProjectHandle);
                // With no visualization managers, slot 1 gets the standard gradient provider.
                // Control then falls through to the common ending, which stores a new
                // all-standard-keys instance in slot 0.
                if (visuManagerStubs.Count == 0)
                {
                    avaliableTargetProviders[0] = (IAvailableTargetProvider)ComponentManager.Singleton.CreateInstance(AllStandardKeysProvider);
                    avaliableTargetProviders[1] = (IAvailableTargetProvider)ComponentManager.Singleton.CreateInstance(StandardGradientProvider);
                }
                else
                {
                    IAvailableHotkeysProvider unionHotkeyProvider =
                        (IAvailableHotkeysProvider)ComponentManager.Singleton.CreateInstance(UnifiingKeysProvider);

                    // The union provider must also implement IJoinableHotkeysProvider, or this
                    // cast throws InvalidCastException.
                    IJoinableHotkeysProvider joinableKeyProvider = (IJoinableHotkeysProvider)unionHotkeyProvider;
                   
                    // Stays null unless exactly one manager exists and its target properties
                    // implement IVisualizationTargetProperties2. For example, two managers give a
                    // null slot 1 even if both offer constraints.
                    IAvailableTargetConstraintsProvider constraintsProvider = null;
                    foreach (IMetaObjectStub visuManagerStub in visuManagerStubs )
                    {
                        IMetaObject visuManagerMeta = SystemInstances.ObjectMgr.GetObjectToRead(visuManagerStub.ProjectHandle, visuManagerStub.ObjectGuid);
                        Debug.Assert(visuManagerMeta != null);
                        IVisualManagerObject2 visuManager = visuManagerMeta.Object as IVisualManagerObject2;
                        if (visuManager != null)
                        {
                            IAvailableHotkeysProvider visuAvail = visuManager.TargetProperties.AvailableHotkeys;
                            if (visuAvail != null)
                            {
                                // Each manager's hotkeys are joined into the single union
                                // provider. Managers whose object is not IVisualManagerObject2, or
                                // that have no available hotkeys, add nothing.
                                joinableKeyProvider.Join(visuAvail);
                            }

                            //only if there is only one visualization the constraints are shown
                            if (visuManagerStubs.Count == 1 && visuManager.TargetProperties is IVisualizationTargetProperties2)
                            {
                                constraintsProvider = ((IVisualizationTargetProperties2)visuManager.TargetProperties).AvailableTargetConstraints;
                            }
                        }
                    }
                    avaliableTargetProviders = new IAvailableTargetProvider[2];
                    avaliableTargetProviders[0] = (IAvailableTargetProvider)unionHotkeyProvider;
                    avaliableTargetProviders[1] = constraintsProvider;
                    return avaliableTargetProviders;  
                }
            }
            else
            {
                IMetaObjectStub parentObjectStub = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, _gdParentObject);
                // Only a parent that is an application object is searched for its visualization
                // manager. Any other parent type, a missing manager, or a manager that is not
                // IVisualManagerObject2 falls through to the common ending.
                if (typeof(IApplicationObject).IsAssignableFrom(parentObjectStub.ObjectType))
                {
                    Guid gdVisuManager = Utilities.FindVisualManager(_nProjectHandle, _gdParentObject);
                    if (gdVisuManager != System.Guid.Empty)
                    {
                        IMetaObject visuManagerMeta = SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, gdVisuManager);
                        Debug.Assert(visuManagerMeta != null);
                        IVisualManagerObject2 visuManager = visuManagerMeta.Object as IVisualManagerObject2;
                        if (visuManager != null)
                        {
                            var availableHotkeys = visuManager.TargetProperties.AvailableHotkeys;
                            var availableTargetConstraints = default(IAvailableTargetConstraintsProvider);
                            if (visuManager.TargetProperties is IVisualizationTargetProperties2)
                            {
                                availableTargetConstraints = ((IVisualizationTargetProperties2)visuManager.TargetProperties).AvailableTargetConstraints;
                            }
                            avaliableTargetProviders = new IAvailableTargetProvider[2];
                            // The manager's own hotkey provider is used directly here, not joined
                            // into a union, and it may be null.
                            avaliableTargetProviders[0] = (IAvailableTargetProvider)availableHotkeys;
                            avaliableTargetProviders[1] = availableTargetConstraints;
                            return avaliableTargetProviders;
                        }
                    }
                }
            }
            // Common ending for every path that did not return early. Slot 0 gets the
            // all-standard-keys provider; slot 1 stays null unless the no-manager case above set
            // it.
            avaliableTargetProviders[0] = (IAvailableTargetProvider)ComponentManager.Singleton.CreateInstance(AllStandardKeysProvider);
            return avaliableTargetProviders;
        }
        #region private data
        private int _nProjectHandle;
        private Guid _gdParentObject;
        #endregion
    }

    /// <summary>
    /// Supplies one fixed constraint, SupportGradientFill, shared by every instance.
    /// </summary>
    [TypeGuid("{5C0EDB7C-3577-40D2-8D3B-4BBDD7C7FA80}")]
    [StorageVersion("3.5.0.0")]
    public class StandardGradientProvider : IAvailableTargetProvider
    { 
        /// <summary>
        /// Reads the GUID from the TypeGuid attribute by reflection on each access. Indexing [0]
        /// works because that attribute is declared on this class.
        /// </summary>
        public static Guid Guid
        {
            get { return ((TypeGuidAttribute)typeof(StandardGradientProvider).GetCustomAttributes(
                typeof(TypeGuidAttribute), false)[0]).Guid; }
        }
        #region IAvailableTargetProvider member

        /// <summary>
        /// Returns the static list itself, so a change made through one instance is seen by all
        /// instances.
        /// </summary>
        public List<IVisualElemTargetConstraint> AvailableGradient
        {
            get { return targetConstraints; }
        }
      
        #endregion

        #region Creation and Initialization

        /// <summary>
        /// Default constructor.
        /// </summary>
        public StandardGradientProvider()
        {
        }

        /// <summary>
        /// Runs once, before the type is first used, and builds the single-entry list that every
        /// instance shares.
        /// </summary>
        static StandardGradientProvider()
        {
            targetConstraints = new List<IVisualElemTargetConstraint>();
            targetConstraints.Add(new VisualElemTargetConstraint("SupportGradientFill", (IConversion)null, String.Empty, VisualElemTargetContraintFlags.None, true));
        }
        #endregion
        static private List<IVisualElemTargetConstraint> targetConstraints;
    }

}
