/*
 * Small helpers for the visual editor. Two IVisualElementCreator2 implementations pass element
 * creation to VisualObjectManager.Singleton: one is keyed by a toolbox item, the other by a type
 * name plus a localized sub-element name. There is also a read-only context object that carries
 * the project handle, object Guid, style, target constraints and hotkey settings. Finally, a list
 * of generated-object protectors is found through the plug-in cache, built on first access and
 * then reused.
 */
using System;
using System.Collections.Generic;

    using PELTELOR.ElreVia.VisualObject;


namespace PELTELOR.ElreVia.VisualEditor
{
	using PELTELOR.ElreVia.VisualElem;
	using PELTELOR.ElreVia.VisualStyles;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Components;
	using static PELTELOR.ElreVia.Core.SystemInstances;

    /// <summary>
    /// Creates elements from the toolbox item given at construction, which must not be null.
    /// </summary>
    class VisualElementCreatorByToolboxItem : IVisualElementCreator2
    {
        private VisualElemToolBoxItem _toolboxItem;

        internal VisualElementCreatorByToolboxItem(VisualElemToolBoxItem toolboxItem)
        {
            if (toolboxItem == null)
            {
                throw new ArgumentNullException("toolboxItem");
            }
            _toolboxItem = toolboxItem;
        }

        /// <summary>
        /// This overload has no project handle and passes -1 in its place; otherwise it matches the
        /// overload below.
        /// </summary>
        public IVisualElem Create(string stElemIdentifer, int nId, Guid gdOwningObject, bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
        {
            return VisualObjectManager.Singleton.CreateElementFromToolbox(_toolboxItem, stElemIdentifer, nId, -1, gdOwningObject, bInitByDefault, hotkeysProvider, hotkeysConfig);
        }

        public IVisualElem Create(string stElemIdentifer, int nId, int iProjectHandle, Guid gdOwningObject, bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
        {
            return VisualObjectManager.Singleton.CreateElementFromToolbox(_toolboxItem, stElemIdentifer, nId, iProjectHandle, gdOwningObject, bInitByDefault, hotkeysProvider, hotkeysConfig);
        }
    }

	/// <summary>
	/// Creates elements by type name. The localized sub-element name is passed on unchanged and may
	/// be null; the type name may not.
	/// </summary>
	class VisualElementCreatorByName : IVisualElementCreator2
	{
		private string _stTypeName;
        private string _stLocalizedSubElementName;

		internal VisualElementCreatorByName(string stTypeName, string stLocalizedSubElementName)
		{
			if( stTypeName == null ) {
				throw new ArgumentNullException("stTypeName");
			}
			_stTypeName = stTypeName;
            _stLocalizedSubElementName = stLocalizedSubElementName;
		}
        /// <summary>
        /// Passes -1 as the project handle, like the toolbox creator's overload without a handle.
        /// </summary>
        public IVisualElem Create(string stElemIdentifer, int nId, Guid gdOwningObject, bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
        {
            return VisualObjectManager.Singleton.CreateElementByTypeName(_stTypeName, _stLocalizedSubElementName, stElemIdentifer, nId, -1, gdOwningObject, bInitByDefault, hotkeysProvider, hotkeysConfig);
        }

        public IVisualElem Create(string stElemIdentifer, int nId, int iProjectHandle, Guid gdOwningObject, bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
        {
            return VisualObjectManager.Singleton.CreateElementByTypeName(_stTypeName, _stLocalizedSubElementName, stElemIdentifer, nId, iProjectHandle, gdOwningObject, bInitByDefault, hotkeysProvider, hotkeysConfig);
        }
	}

	/// <summary>
	/// Holds values fixed at construction. There are no null checks, so each getter returns exactly
	/// what was passed in.
	/// </summary>
	class VisualElemEditorContext : IVisualElemEditiorContext
	{
		private IVisualElemTargetConstraint[] _targetConstraints;
		private int _nProjectHandle;
		private Guid _gdObject;
		private IVisualizationStyle _style;
        private IAvailableHotkeysProvider _availableHotkeys;
        private IHotkeysConfiguration _hotkeysConfig;

        internal VisualElemEditorContext(
			int nProjectHandle, Guid gdObject, IVisualizationStyle style, IVisualElemTargetConstraint[] targetConstraints, 
            IAvailableHotkeysProvider availableHotkeys, IHotkeysConfiguration hotkeysConfig)
		{
			_nProjectHandle = nProjectHandle;
			_gdObject = gdObject;
			_style = style;
            _targetConstraints = targetConstraints;
            _availableHotkeys = availableHotkeys;
            _hotkeysConfig = hotkeysConfig;
		}

		public IVisualElemTargetConstraint[] TargetConstraints
		{
			get
			{
				return _targetConstraints;
			}
		}

		public int ProjectHandle
		{
			get
			{
				return _nProjectHandle;
			}
		}

		public Guid ObjectGuid
		{
			get
			{
				return _gdObject;
			}
		}

		public IVisualizationStyle CurrentlyActiveStyle
		{
			get
			{
				return _style;
			}
		}

        /// <summary>
        /// Both hotkey members are typed as object, although they hold an IAvailableHotkeysProvider
        /// and an IHotkeysConfiguration.
        /// </summary>
        public object AvailableHotkeysProvider
        {
            get
            {
                return _availableHotkeys;
            }
        }

        public object HotkeysConfiguration
        {
            get
            {
                return _hotkeysConfig;
            }
        }
	}

	class GeneratableObjectProtectors
	{
		private List<IGeneratedObjectProtector> m_protectors;

		public IEnumerable<IGeneratedObjectProtector> Protectors
		{
			get
			{
				// On first access, finds every type registered in the plug-in cache under the
				// IGeneratedObjectProtector interface name and creates one instance of each; later
				// accesses reuse the same list.
				if( m_protectors == null )
				{
					IEnumerable<Guid> types = ComponentManager.Singleton.PlugInCache.GetTypesFast(typeof(IGeneratedObjectProtector).FullName);

					m_protectors = new List<IGeneratedObjectProtector>();
					foreach( Guid gdType in types )
					{
						IGeneratedObjectProtector protector = (IGeneratedObjectProtector)ComponentManager.Singleton.InstanceFactory.CreateInstance(gdType);
						m_protectors.Add(protector);
					}
				}
				// Returns a read-only wrapper over the cached list, so callers cannot add or
				// remove protectors.
				return m_protectors.AsReadOnly();
			}
		}
	}
}
