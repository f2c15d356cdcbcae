/*
 * Builds the visual editor's toolbox and creates visual elements from the installed element
 * repository, all through one lazily created manager instance. GetAvailableToolBoxItems takes the
 * deduplicated element list and sorts it when the entries support ordering. It groups entries into
 * categories and filters each element or sub-element through target-visu support, the allow, deny
 * and inverse tables, and, for alarm tables and banners, the owning device's alarm-manager target
 * setting. The Create methods look an element up by toolbox item, type name or group type and hand
 * it to one shared static factory. The instance subscribes to project, repository and profile
 * events when constructed: profile and repository changes refresh the toolbox, while a primary
 * project switch detaches the handlers and drops the instance so the next Singleton access builds
 * a fresh one.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.RuntimeStorage;
using PELTELOR.ElreVia.TaskConfigUtilities;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.Text;

using PELTELOR.ElreVia.ObjectManagerUtilities;

using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.Controls;

using System;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualEditor
{
	/// <summary>
	/// At most one instance exists at a time; it is reached through Singleton and replaced after a
	/// primary project switch.
	/// </summary>
	public class VisualObjectManager : IVisualObjectManager
	{
		// static members
		private static VisualObjectManager s_Instance;

		// instance members
		private bool _bAlarmManagementAvailable;

        /// <summary>
        /// Throws when an instance already exists, so new instances come only from Singleton after
        /// s_Instance is null; the handlers attached here stay live until OnPrimaryProjectSwitched
        /// detaches them.
        /// </summary>
        private VisualObjectManager()
		{
			if (s_Instance != null)
				throw new InvalidOperationException("Only one instance of the visualobjectmanager allowed");
			AttachToEvents();
		}

		/// <summary>
		/// Static, so the same factory is used by every Create method and survives replacement of
		/// the manager instance.
		/// </summary>
		private static VisualElemFactory s_vefFactory = new VisualElemFactory();


		private static IObjectManagerUtilities s_ObjectManagerUtilities;

		/// <summary>
		/// Creates the instance on first access, and again after OnPrimaryProjectSwitched has reset
		/// s_Instance to null.
		/// </summary>
		public static VisualObjectManager Singleton
		{
			get
			{
				if (s_Instance == null)
                    s_Instance = new VisualObjectManager();
				return s_Instance;
			}
		}

		/// <summary>
		/// Resolved from the component manager on first use and cached in a static field from then
		/// on.
		/// </summary>
		private static IObjectManagerUtilities ObjectManagerUtilities
		{
			get
			{
				if (s_ObjectManagerUtilities == null)
				{
					s_ObjectManagerUtilities = (IObjectManagerUtilities)ComponentManager.Singleton.CreateInstance(Guids.OBJECT_MANAGER_UTILITIES);
				}
				return s_ObjectManagerUtilities;
			}
		}


		/// <summary>
		/// Finds the device object that owns metaObj and reads a boolean key from that device's
		/// target settings. Returns bDefaultValue when no owning device is found or the device's
		/// identification has no target settings.
		/// </summary>
		private static bool IsTargetSettingKeySet(IMetaObject metaObj, string stKey, bool bDefaultValue)
		{
			bool bIsSetted = bDefaultValue;

			IMetaObjectStub owMetaObj = ObjectManagerUtilities.FindOwningObject(metaObj.ProjectHandle, metaObj.ObjectGuid, typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject));
			if (owMetaObj != null)
			{
				IMetaObject owMetaObjDetail = SystemInstances.ObjectMgr.GetObjectToRead(owMetaObj.ProjectHandle, owMetaObj.ObjectGuid);
				PELTELOR.ElreVia.DeviceObject.IDeviceObject devObj = (PELTELOR.ElreVia.DeviceObject.IDeviceObject)owMetaObjDetail.Object;
                var devID = devObj.DeviceIdentification;
                // To be able to access the 'alternative' device id.
                if (devObj is PELTELOR.ElreVia.DeviceObject.IDeviceObject5)
                {
                    PELTELOR.ElreVia.DeviceObject.IDeviceObject5 oRealDevice = (PELTELOR.ElreVia.DeviceObject.IDeviceObject5) devObj;
                    devID = oRealDevice.DeviceIdentificationNoSimulation;
                }
                
				ITargetSettings ts = SystemInstances.TargetSettingsMgr.Settings.GetTargetSettingsById(devID);
				if (ts != null)
				{
					bIsSetted = ts.GetBoolValue(stKey, bDefaultValue);
				}
				else
					bIsSetted = bDefaultValue;
			}
			return bIsSetted;
		}

        /// <summary>
        /// Pairs an element's signature with the handle of the project it belongs to, plus optional
        /// sub-element data selected by an index into enum values. The project is the primary
        /// project when the context's library path is empty, otherwise the open project whose Id
        /// matches that path.
        /// </summary>
        private class VisualElemObjectIdentification
        {
            private int _iProjectHandle;
            private ISignature _sign;
            private string _stSubElementMember;
            private string[] _stsEnumValues;
            private int _nEnumValue;

            public VisualElemObjectIdentification(ISignature signObj, IPreCompileContext ctxt)
            {
                Debug.Assert(signObj != null && ctxt != null);
                _sign = signObj;

                if (ctxt.LibraryPath == String.Empty)
                    _iProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                else
                    _iProjectHandle = FindProjectHandleById(ctxt.LibraryPath);
            }

            public VisualElemObjectIdentification(ISignature signObj, IPreCompileContext ctxt, string stSubElementMember, string[] stsEnumValues, int nEnumValue)
            {
                Debug.Assert(signObj != null && ctxt != null);
                _sign = signObj;
                if (ctxt.LibraryPath == String.Empty)
                    _iProjectHandle = SystemInstances.Engine.Projects.PrimaryProject.Handle;
                else
                    _iProjectHandle = FindProjectHandleById(ctxt.LibraryPath);

                _stSubElementMember = stSubElementMember;
                _stsEnumValues = stsEnumValues;
                _nEnumValue = nEnumValue;
            }

            public int ProjectHandle
            {
                get
                {
                    return _iProjectHandle;
                }
            }

            public Guid ObjectGuid
            {
                get
                {
                    return _sign.ObjectGuid;
                }
            }

            public ISignature Signature
            {
                get
                {
                    return _sign;
                }
            }

            /// <summary>
            /// With enum values present, returns the value at _nEnumValue; for example values
            /// {"A","B"} with index 1 give "B". Otherwise uses the signature's "Name" attribute
            /// when present, else the signature's own name.
            /// </summary>
            public string ElementName
            {
                get
                {
                    if (_stsEnumValues != null && _stsEnumValues.Length > 0)
                        return _stsEnumValues[_nEnumValue];
                    if (_sign.HasAttribute("Name"))
                        return _sign.GetAttributeValue("Name");
                    return _sign.Name;
                }
            }

            public int EnumValue
            {
                get
                {
                    return _nEnumValue;
                }
            }

            public string[] SubElementNames
            {
                get
                {
                    if (_stsEnumValues != null && _stsEnumValues.Length > 0)
                        return _stsEnumValues;
                    return null;
                }
            }

            /// <summary>
            /// Only when enum values exist does this pair the sub-element member with the selected
            /// value; otherwise null, matching SubElementNames.
            /// </summary>
            public ISubElementType SubElementType
            {
                get
                {
                    if (_stsEnumValues != null && _stsEnumValues.Length > 0)
                        return new SubElementType(_stSubElementMember, _stsEnumValues[_nEnumValue]);
                    return null;
                }
            }

            /// <summary>
            /// Compares project Ids ordinally and ignoring case; throws ArgumentException when no
            /// open project matches.
            /// </summary>
            private int FindProjectHandleById(string stId)
            {
                IProject[] projects = SystemInstances.Engine.Projects.Projects;
                foreach (IProject p in projects)
                {
                    if (String.Compare(p.Id, stId, StringComparison.OrdinalIgnoreCase) == 0)
                        return p.Handle;
                }
                throw new ArgumentException("Invalid Project path", "stPath");
            }
        }
        /// <summary>
        /// Builds the toolbox items for one visualization object. bAll also includes elements whose
        /// Visible flag is false. Exceptions are written to debug output and swallowed, so the
        /// caller receives whatever items were collected up to the failure.
        /// </summary>
        internal ToolboxItems GetAvailableToolBoxItems(bool bAll, Hashtable htAvailableElements, Hashtable htNotAvailableElements, Hashtable htInverseAvailableTargetVisualElements, IMetaObject metaObjVisu)
        {
            // (Re)Check, if the alarm management is enabled for this device.
            _bAlarmManagementAvailable = IsTargetSettingKeySet(metaObjVisu, "alarmmanager\\alarms", false);

            // Check whether this is a target visualization.
            bool bTargetVisuLight = false;
            // When the target-visu-light helper reports a light target for this object,
            // CheckAvailability additionally asks it whether each element is supported.
            ITargetVisuLight iTargetVisuLight = Utilities.TargetVisuLight;
            if (iTargetVisuLight != null)
            {
                iTargetVisuLight.Initialize(metaObjVisu.ProjectHandle, metaObjVisu.ObjectGuid);
                if (iTargetVisuLight.IsTargetVisuLight())
                    bTargetVisuLight = true;
            }
            
            ToolboxItems items = new ToolboxItems();

            try
            {
                IVisualElementIdentification[] elements = AllAvailableElements;
                
                // Sort IVisualElementIdentification4 by sort order.
                if (elements != null && elements.Length > 0 && elements[0] is IVisualElementIdentification4)
                {
                    Array.Sort(elements, VisualElementIdentification4Comparer.Instance);
                }
                
                // Keyed by category string, so elements with the same category share one
                // VisualToolBoxCategory whose text and description are both that string; elements
                // without a category fall back to the default resource-based category.
                Hashtable htCategories = new Hashtable();
                for (int i = 0; i < elements.Length; i++)
                {
                    IVisualElementIdentification elem = (IVisualElementIdentification)elements[i];

                    VisualToolBoxCategory category;
                    if (elem.Category != null && elem.Category.Length > 0)
                    {
                        var stCategory = elem.Category;
                        if (!htCategories.Contains(stCategory))
                        {
                            htCategories[stCategory] = new VisualToolBoxCategory(stCategory, stCategory);
                        }

                        category = (VisualToolBoxCategory)htCategories[stCategory];
                    }
                    else
                    {
                        category = VisualToolBoxCategory.Singleton;
                    }

                    string stDescription = string.Empty;
                    if (elem.Description != null)
                    {
                        stDescription = elem.Description;
                    }

                    if (!IsHiddenElement(elem) || bAll)
                    {
                        // Each sub-element becomes its own toolbox item, with the icons at the
                        // same index and the index j stored so the item can later name its
                        // sub-element type.
                        if (elem.SubElementTypes.Length > 0)	// Dieses Element hat untergeordnete Unter-Elemente
                        {
                            Debug.Assert(elem.SubElementTypes.Length == elem.SmallIcons.Length &&
                                elem.SubElementTypes.Length == elem.LargeIcons.Length);
                            for (int j = 0; j < elem.SubElementTypes.Length; j++)
                            {
                                string stName, stCanonicalName;
                                // The canonical name, not the localized one, is what the
                                // availability tables and the target-visu support check are
                                // matched against.
                                stName = ElementTranslationHelper.GetLocalizedSubElementName(elem, j, out stCanonicalName);

                                Icon smallIcon = elem.SmallIcons[j];
                                Icon largeIcon = elem.LargeIcons[j];

                                if (CheckAvailability(stCanonicalName, htAvailableElements, htNotAvailableElements, htInverseAvailableTargetVisualElements, iTargetVisuLight, bTargetVisuLight))
                                {
                                    items.AddItem(new VisualElemToolBoxItem(
                                        smallIcon, largeIcon, elem, j, stName, stDescription, category
                                    ));
                                }
                            }
                        }
                        else	// Dieses Element hat keine Unter-Elemente
                        {
                            Debug.Assert(elem.SmallIcons.Length == 1 && elem.LargeIcons.Length == 1);
                            {
                                string stName, stCanonicalName;
                                // An element without sub-elements yields a single item with index
                                // -1, which VisualElemToolBoxItem treats as the whole element.
                                stName = ElementTranslationHelper.GetLocalizedElementName(elem, out stCanonicalName);

                                Icon smallIcon = elem.SmallIcons[0];
                                Icon largeIcon = elem.LargeIcons[0];

                                if (CheckAvailability(stCanonicalName, htAvailableElements, htNotAvailableElements, htInverseAvailableTargetVisualElements, iTargetVisuLight, bTargetVisuLight))
                                {
                                    // We must check for the existence of an alarm management server to
                                    // decide whether the VisuFbElemAlarmTable should be offered as a visu element.
                                    bool bIsAlarmTable = 
                                        "AlarmTable".Equals(elem.Name) && "VisuFbElemAlarmTable".Equals(elem.TypeName) ||
                                        "AlarmBanner".Equals(elem.Name) && "VisuFbElemAlarmBanner".Equals(elem.TypeName);
                                    // Alarm table and alarm banner elements are added only when
                                    // the alarm-manager target setting is true; every other
                                    // element passing CheckAvailability is added.
                                    bool bNeedsCheck = true;
                                    if (bIsAlarmTable)
                                    {
                                        bNeedsCheck = _bAlarmManagementAvailable;
                                    }

                                    if (bNeedsCheck)
                                        items.AddItem(new VisualElemToolBoxItem(
                                            smallIcon, largeIcon, elem, -1, stName, stDescription, category
                                        ));
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Swallowed on purpose in the sense of the flow: items added before the exception
                // are still returned below.
                Debug.WriteLine(e.ToString());
            }
            return items;
        }

        /// <summary>
        /// True when every key of the allow table also appears in the inverse table; an empty allow
        /// table also gives true.
        /// </summary>
        private bool HasOnlyInversElements(Hashtable htAvailableElements, Hashtable htInverseAvailableTargetVisualElements)
        {
            foreach (string stElement in htAvailableElements.Keys)
            {
                if (!htInverseAvailableTargetVisualElements.ContainsKey(stElement))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Decides in this order: unsupported on a target visu light means false; a name in the
        /// inverse table is offered only if explicitly listed in the allow table; a non-empty allow
        /// table holding at least one non-inverse name rejects names not in it; the deny table
        /// rejects last. Example: allow {A}, inverse {}, deny {}: "B" is rejected, "A" passes. With
        /// allow {X} and X in inverse, the allow list holds only inverse names, so "B" skips the
        /// allow check and only the deny table can reject it.
        /// </summary>
        private bool CheckAvailability(string stName, Hashtable htAvailableElements, Hashtable htNotAvailableElements, Hashtable htInverseAvailableTargetVisualElements, ITargetVisuLight iTargetVisuLight, bool bTargetVisuLight)
        {
            if (iTargetVisuLight != null && bTargetVisuLight) // TargetVisu
            {
                if (!iTargetVisuLight.IsSupportedElement(stName))
                {
                    return false;
                }
            }

            if (htInverseAvailableTargetVisualElements.ContainsKey(stName))
            {
                return htAvailableElements.ContainsKey(stName);
            }
            if (htAvailableElements.Count > 0 && !HasOnlyInversElements(htAvailableElements, htInverseAvailableTargetVisualElements) && !htAvailableElements.ContainsKey(stName))
                return false;

            if (htNotAvailableElements.Count > 0 && htNotAvailableElements.ContainsKey(stName))
                return false;
            return true;
        }

		/// <summary>
		/// Localized names of all visible elements, one per sub-element; no availability tables or
		/// target checks are applied here.
		/// </summary>
		public string[] AvailableElements
		{
			get
			{
                List<string> elements = new List<string>();
				foreach (var visualElementIdentification in AllAvailableElements)
				{
                    if(!IsHiddenElement(visualElementIdentification))
                    {
                        if (visualElementIdentification.SubElementTypes.Length > 0)
                        {
                            for (int i = 0; i < visualElementIdentification.SubElementTypes.Length; i++)
                            {
                                elements.Add(ElementTranslationHelper.GetLocalizedSubElementName(visualElementIdentification, i));
                            }
                        }
                        else
                        {
                            elements.Add(ElementTranslationHelper.GetLocalizedElementName(visualElementIdentification));
                        }
                    }
				}

                return elements.ToArray();
			}
		}

		/// <summary>
		/// Passes the item's canonical sub-element type (null for a whole-element item) to the
		/// shared factory.
		/// </summary>
		public IVisualElem CreateElementFromToolbox(VisualElemToolBoxItem toolboxItem,
			string stIdentifier, int nId, int iProjectHandle, Guid owningObjectGuid,
			bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
		{
		    if (toolboxItem == null)
		        throw new ArgumentNullException("toolboxItem");
            

		    return s_vefFactory.Create(toolboxItem.ElementIdentification, stIdentifier, nId, iProjectHandle,
				owningObjectGuid, bInitByDefault, toolboxItem.SubElementName, hotkeysProvider, hotkeysConfig);
		}

		/// <summary>
		/// Throws ArgumentException with a localized message when the type is not installed.
		/// </summary>
		public IVisualElem CreateElementByTypeName(string stElemType, string stLocalizedSubElemName, string stIdentifier, int nId,
			int iProjectHandle, Guid owningObjectGuid, bool bInitByDefault, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
		{
			IVisualElementIdentification el = Common.VisualElementRepository.FindInstalledElement(stElemType);
            
		    if (el == null)
		        throw new ArgumentException(
		            string.Format(SystemInstances.Engine.ResourceManager.GetString(typeof(Strings), "ElementNotInstalled_Pattern"),
		                          stElemType));

            String stSubElemType = null;

            // The sub-element is found by exact, case-sensitive comparison of localized names;
            // when none matches, stSubElemType stays null and the element is created without a
            // sub-element type.
            if (el.SubElementTypes.Length > 0)
            {
                for (int i = 0; i < el.SubElementTypes.Length; i++)
                {
                    string stLocalizedName = ElementTranslationHelper.GetLocalizedSubElementName(el, i);

                    if (stLocalizedName == stLocalizedSubElemName)
                    {
                        stSubElemType = el.SubElementTypes[i];
                        break;
                    }
                }
            }

            return s_vefFactory.Create(el, stIdentifier, nId, iProjectHandle,
				owningObjectGuid, bInitByDefault, stSubElemType, hotkeysProvider, hotkeysConfig);
		}

		/// <summary>
		/// Matches ignoring case against localized element or sub-element names, including hidden
		/// elements, and returns the first match in the array's order; null when nothing matches.
		/// </summary>
		public IVisualElementIdentification FindVisualElementIdentification(string stLocalizedElementName)
		{
			IVisualElementIdentification[] elements = AllAvailableElements;

			foreach (IVisualElementIdentification elem in elements)
			{
				if (elem.SubElementTypes.Length > 0)
				{
					for (int j = 0; j < elem.SubElementTypes.Length; j++)
					{
						if (stLocalizedElementName.Equals(ElementTranslationHelper.GetLocalizedSubElementName(elem, j),
							StringComparison.OrdinalIgnoreCase))
						{
							return elem;
						}
					}
				}
				else
				{
					if (stLocalizedElementName.Equals(ElementTranslationHelper.GetLocalizedElementName(elem),
						StringComparison.OrdinalIgnoreCase))
					{
						return elem;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Always initializes by default and passes no sub-element type; throws ArgumentException
		/// when the group element is not installed.
		/// </summary>
		internal IVisualElem5 CreateGroupElement(int iProjectHandle, 
			Guid gdOwningObjectGuid, string stIdentifier, int nId, IAvailableHotkeysProvider hotkeysProvider, IHotkeysConfiguration hotkeysConfig)
		{
			IVisualElementIdentification elem = Common.VisualElementRepository.FindInstalledElement("VisuFbGroup");
			if (elem == null)
				throw new ArgumentException(String.Format(Strings.ElementNotInstalled_Pattern, Strings.GroupElement));

			return (IVisualElem5)s_vefFactory.Create(elem, stIdentifier, nId, iProjectHandle,
				gdOwningObjectGuid, true, null, hotkeysProvider, hotkeysConfig);
		}

		/// <summary>
		/// Only identifications implementing IVisualElementIdentification4 can be hidden, via
		/// Visible; any other identification counts as visible.
		/// </summary>
		private bool IsHiddenElement(IVisualElementIdentification elemIdent)
		{
			Debug.Assert(elemIdent != null);
			IVisualElementIdentification4 elemIdent2 = elemIdent as IVisualElementIdentification4;
			if (elemIdent2 != null)
			{
				if (!elemIdent2.Visible)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Keeps the first identification seen for each TypeName; because the result is copied from
		/// hashtable values, its order does not follow the repository's order.
		/// </summary>
		private IVisualElementIdentification[] AllAvailableElements
		{
			get
			{
				var allIdentifiers = Common.VisualElementRepository.AllInstalledElements;

				// the repository may deliver duplicate identifiers,
				// so we need a filtering pass before we return them
				Hashtable uniqueIdentifiers = new Hashtable();
				foreach (var ident in allIdentifiers)
				{
					if (!uniqueIdentifiers.Contains(ident.TypeName))
					{
						uniqueIdentifiers.Add(ident.TypeName, ident);
					}
				}
				var result = new IVisualElementIdentification[uniqueIdentifiers.Count];
				uniqueIdentifiers.Values.CopyTo(result, 0);

				return result;
			}
		}

		/// <summary>
		/// The project and repository handlers are registered outside the try, so they stay
		/// attached even when fetching the profile manager throws.
		/// </summary>
		private void AttachToEvents()
		{
			SystemInstances.Engine.Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
			Common.VisualElementRepository.RepositorySourceUpdated += OnVisuElemRepositoryUpdated;

			try
			{
				// At the moment there is no core instance of the visuprofilemanager and we must avoid being
				// forced to use it by registering the eventhandler before using Utils.VisualizationProfileManager
				IVisualizationProfileManager vpm = (IVisualizationProfileManager)ComponentManager.Singleton.InstanceFactory
					.GetSystemInstance(typeof(IVisualizationProfileManager).FullName);

				vpm.AfterActiveProfileChanged += OnActiveVisuProfileChanged;

                // Extension changes can only be observed on IVisualizationProfileManager5, so
                // older profile managers get just the profile handler.
                if (vpm is IVisualizationProfileManager5)
                {
                    ((IVisualizationProfileManager5)vpm).AfterActiveExtensionsChanged += OnActiveVisuExtensionsChanged;
                }
			}
			catch
			{
				// ignore
				// This happens if the visualization profile manager wasn't registered in meta.xml,
				// the visual editor doesn't depend on it at runtime in this case
			}
		}
		
		/// <summary>
		/// Mirrors AttachToEvents handler for handler; failures while reaching the profile manager
		/// are ignored here as well.
		/// </summary>
		private void DetachFromEvents()
		{
			SystemInstances.Engine.Projects.PrimaryProjectSwitched -= OnPrimaryProjectSwitched;
			Common.VisualElementRepository.RepositorySourceUpdated -= OnVisuElemRepositoryUpdated;

			try
			{
				// At the moment there is no core instance of the visuprofilemanager and we must avoid being
				// forced to use it by registering the eventhandler before using Utils.VisualizationProfileManager
				IVisualizationProfileManager vpm = (IVisualizationProfileManager)ComponentManager.Singleton.InstanceFactory
					.GetSystemInstance(typeof(IVisualizationProfileManager).FullName);

				vpm.AfterActiveProfileChanged -= OnActiveVisuProfileChanged;

                if (vpm is IVisualizationProfileManager5)
                {
                    ((IVisualizationProfileManager5)vpm).AfterActiveExtensionsChanged -= OnActiveVisuExtensionsChanged;
                }
			}
			catch
			{
				// ignore
			}
		}

		void OnActiveVisuProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
		{
			RefreshToolbox();
		}

        void OnActiveVisuExtensionsChanged(object sender, VisualizationExtensionsChangedEventArgs e)
        {
            RefreshToolbox();
        }

		/// <summary>
		/// Detaching first stops the old instance from reacting to further events; resetting
		/// s_Instance lets the constructor's guard pass, so the next Singleton access creates and
		/// attaches a new manager.
		/// </summary>
		private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
		{
			DetachFromEvents();
			SystemInstances.MessageStorage.ClearMessages(new VisualMessageCategory());

			s_Instance = null;
		}

		/// <summary>
		/// Identifies the standard command that updates the toolbox content, run by
		/// ExecuteStandardCommand below.
		/// </summary>
		private static readonly Guid GUID_UPDATETOOLBOXCONTENT = new Guid("{9EF5E7A1-8C81-456E-966D-73DD73379102}");
		/// <summary>
		/// Prefers the command manager's standard-command path; without ICommandManager2 it builds
		/// the command directly and runs it only when it reports itself visible and enabled.
		/// </summary>
		private void RefreshToolbox()
		{
			if (SystemInstances.Engine.CommandManager is ICommandManager2)
			{
				((ICommandManager2)SystemInstances.Engine.CommandManager).ExecuteStandardCommand(
					GUID_UPDATETOOLBOXCONTENT, false);
			}
			else
			{
				// fallback
				UpdateToolboxContentCommand cmd = new UpdateToolboxContentCommand();
				if (cmd.IsVisible(false) && cmd.Enabled)
				{
					cmd.ExecuteBatch(cmd.CreateBatchArguments());
				}
			}
		}

		private void OnVisuElemRepositoryUpdated(object sender, RepositorySourceUpdatedEventArgs e)
		{
			RefreshToolbox();
		}
	}

	/// <summary>
	/// assists in translating element and subelement names
	/// </summary>
	internal static class ElementTranslationHelper
	{
	    /// <summary>
	    /// Maps canonical sub-element enum names to readable names; the mapped names serve as
	    /// canonical names for availability checks.
	    /// </summary>
	    private static Dictionary<string, string> s_dictEnum2Name;
        static ElementTranslationHelper()
        {
            s_dictEnum2Name = new Dictionary<string, string>();
            s_dictEnum2Name.Add("VISU_ST_RECTANGLE", "Rectangle");
            s_dictEnum2Name.Add("VISU_ST_ROUNDRECT", "Rounded Rectangle");
            s_dictEnum2Name.Add("VISU_ST_CIRCLE", "Ellipse");
            s_dictEnum2Name.Add("VISU_PT_POLYGON", "Polygon");
            s_dictEnum2Name.Add("VISU_PT_POLYLINE", "Polyline");
            s_dictEnum2Name.Add("VISU_PT_POLYBEZIERS", "Curve");
        }
		#region implementation of IVisualElementIdentification6 support

		/// <summary>
		/// gets the localized name of a sub element
		/// </summary>
		/// <param name="elemIdent">the element identification</param>
		/// <param name="iIndex">the index of the subelement</param>
		/// <returns>the localized name</returns>
		public static string GetLocalizedSubElementName(IVisualElementIdentification elemIdent, int iIndex)
		{
			string stCanonical;
			return GetLocalizedSubElementName(elemIdent, iIndex, out stCanonical);
		}

		/// <summary>
		/// gets the localized name of a sub element
		/// </summary>
		/// <param name="elemIdent">the element identification</param>
		/// <param name="iIndex">the index of the subelement</param>
		/// <param name="stCanonicalName">the canonical name of the subelement</param>
		/// <returns>the localized name</returns>
		public static string GetLocalizedSubElementName(IVisualElementIdentification elemIdent, int iIndex, out string stCanonicalName)
		{
			if (elemIdent == null)
				throw new ArgumentNullException("elemIdent");

			Debug.Assert(iIndex < elemIdent.SubElementTypes.Length);
            string stResult = stCanonicalName = elemIdent.SubElementTypes[iIndex];
            string stTemp;
            if (s_dictEnum2Name.TryGetValue(stCanonicalName, out stTemp))
                stCanonicalName = stTemp;
            
			IVisualElementIdentification6 identification = elemIdent as IVisualElementIdentification6;
			if (identification != null)
			{
				Debug.Assert(iIndex < identification.LocalizedSubElementTypes.Length);
                stTemp = identification.LocalizedSubElementTypes[iIndex];
                if (stTemp != stResult)
                    stResult = stTemp;
                else
				    stResult = stCanonicalName;
			}

			return stResult;
		}

		#endregion

		#region implementation of IVisualElementIdentification6 support

		/// <summary>
		/// gets the localized element name
		/// </summary>
		/// <param name="elemIdent">the element identification</param>
		/// <returns>the localized element name</returns>
		public static string GetLocalizedElementName(IVisualElementIdentification elemIdent)
		{
			string stCanonical;
			return GetLocalizedElementName(elemIdent, out stCanonical);
		}

		/// <summary>
		/// gets the localized element name
		/// </summary>
		/// <param name="elemIdent">the element identification</param>
		/// <param name="stCanonicalName">the canonical name</param>
		/// <returns>the localized element name</returns>
		public static string GetLocalizedElementName(IVisualElementIdentification elemIdent, out string stCanonicalName)
		{
			if (elemIdent == null)
				throw new ArgumentNullException("elemIdent");

			IVisualElementIdentification6 identification = elemIdent as IVisualElementIdentification6;
            string stResult = stCanonicalName = elemIdent.Name;
			if (identification != null)
                stResult = identification.LocalizedName;
            return stResult;
		}

		#endregion
	}
}
