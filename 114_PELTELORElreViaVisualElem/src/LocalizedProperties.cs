/*
 * Translates type-node names, descriptions and display-text ids into the current culture for
 * visualization libraries, keeping a per-library text loader and a per-text result cache. A single
 * instance exists, created once and reachable through Singleton; after all system instances are
 * available it subscribes to culture, project-switch and profile changes, each of which clears
 * both caches. Lookups go through GetCachedLocalization, which tries the specific culture name
 * first and the two-letter language second, and remembers every outcome, including null, until the
 * next clear.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Documents;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Attributes;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;

using VisuElem = PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem.Obsolete;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// helps to get the localized value of properties and types
    /// </summary>
    [SystemInterfaceAttribute("PELTELOR.ElreVia.VisualElem")]
    [TypeGuid("{924203C6-FB0F-4fcd-90EE-E77673D2C2AA}")]
    public class LocalizedProperties : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// Subscribing is deferred to this call rather than the constructor; until it runs, cached
        /// texts are not cleared on culture, project or profile changes.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            APEnvironment.VisualProfileMgr.AfterActiveProfileChanged += OnAfterActiveProfileChanged;
            APEnvironment.Engine.Projects.BeforePrimaryProjectSwitched += OnBeforePrimaryProjectSwitched;
            ComponentManager.Singleton.EffectiveCultureChanged += OnComponentManagerCultureChanged;
        }

        /// <summary>
        /// the singelton
        /// </summary>
        public static LocalizedProperties Singleton
        {
            get { return s_Singleton; }
        }

        #region event handling
        /// <summary>
        /// Clears cached texts and then stores the new culture ids; since lookups refill the cache
        /// lazily, the next lookup uses the new ids.
        /// </summary>
        private void OnComponentManagerCultureChanged(object sender, EventArgs e)
        {
            InvalidateCache();
            _stLanguageIdSpecific = ComponentManager.Singleton.EffectiveCulture.Name;
            _stLanguageIdNeutral = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
        }

        /// <summary>
        /// Texts may come from libraries of the old project, so both caches are dropped.
        /// </summary>
        private void OnBeforePrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            InvalidateCache();
        }

        private void OnAfterActiveProfileChanged(object sender, VisualizationProfileChangedEventArgs e)
        {
            InvalidateCache();
        }
        #endregion


        #region public members

        /// <summary>
        /// returns the localized name of the <paramref name="tn"/>
        /// </summary>
        public string GetName(ITypeNode tn)
        {
            // Starts from the raw name, or an empty string when the name is null or empty.
            if (tn == null)
                throw new ArgumentNullException("tn");

            string stName = string.Empty;
            if (tn.Name != null && tn.Name.Length > 0)
                stName = tn.Name;

            // For a localizable node a non-empty localized text replaces the raw name; when none
            // is found the raw name is kept and the obsolete-name mapping below is not applied.
            ITypeNode3 ts3Node = tn as ITypeNode3;
            if (ts3Node != null && ts3Node.IsLocalizable)
            {
                string stValue = GetCachedLocalization(ts3Node.LibraryId, ts3Node.DisplayTextId);
                if (!string.IsNullOrEmpty(stValue))
                    stName = stValue;
            }
            else if (tn.Parent == null || !(tn.Parent is IVisualizationNode))
                stName = ObsoletePropertyNames.Singleton[stName];

            // Nodes that are not localizable pass through the obsolete-name mapping only when they
            // have no parent or their parent is not a visualization node.
            return stName;
        }

        /// <summary>
        /// returns the localized description of the <paramref name="tn"/>
        /// </summary>
        public string GetDescription(ITypeNode tn)
        {
            if (tn == null)
                throw new ArgumentNullException("tn");

            // Nodes without description support always get an empty string.
            INodeWithDescription descNode = tn as INodeWithDescription;
            if (descNode != null)
            {
                if (descNode.UseParentDescription)
                {
                    if (tn.Parent != null)
                    {
                        // Recurses upward, so a chain of nodes that all defer to their parent ends
                        // at the first ancestor with its own description.
                        string stValue = GetDescription(tn.Parent);
                        if (!string.IsNullOrEmpty(stValue))
                            return stValue;

                        // When the parent gives nothing and the grandparent is a pointer or array
                        // node, the grandparent's description is used instead, so an element
                        // reached through a pointer or array can show the container's text.
                        if (string.IsNullOrEmpty(stValue))
                            if (tn.Parent.Parent != null)
                                if (tn.Parent.Parent is IPointerTypeNode || tn.Parent.Parent is IArrayTypeNode)
                                    return GetDescription(tn.Parent.Parent);
                    }
                }
                else
                {
                    // Needs both the library id and the description text id; if either is null no
                    // lookup is made and the result is empty.
                    ITypeNode3 ts3Node = tn as ITypeNode3;
                    if (ts3Node != null && ts3Node.LibraryId != null && descNode.DescriptionTextId != null)
                    {
                        string stValue = GetCachedLocalization(ts3Node.LibraryId, descNode.DescriptionTextId);
                        if (!string.IsNullOrEmpty(stValue))
                            return stValue;
                    }
                }
            }
            // Empty string, not null, whenever no description is found.
            return string.Empty;
        }

        /// <summary>
        /// returns the localized name of the specified element
        /// </summary>
        public string GetLocalizedName(string stLibraryId, string stDisplayTextId)
        {
            // Returns null for missing ids instead of throwing, unlike the private lookup it
            // calls.
            if (stLibraryId == null || stDisplayTextId == null)
                return null;
            return GetCachedLocalization(stLibraryId, stDisplayTextId);
        }

        #endregion

        #region private members
        /// <summary>
        /// Both caches are cleared together, so a later lookup reloads the loader with the current
        /// active profile.
        /// </summary>
        private void InvalidateCache()
        {
            _dictKey2Localization.Clear();
            _dictLibId2TextLoader.Clear();
        }

        private string GetCachedLocalization(string stLibraryId, string stDisplayTextId)
        {
            if (stLibraryId == null)
                throw new System.ArgumentNullException("stLibraryId");
            if (stDisplayTextId == null)
                throw new System.ArgumentNullException("stDisplayTextId");

            string stResult;
            // A hit returns whatever was stored, including a null recorded by an earlier failed
            // lookup.
            if (_dictKey2Localization.TryGetValue(new Key(stLibraryId, stDisplayTextId), out stResult))
                return stResult;
            else
            {
                // open or create cats
                IVisualizationTextsLocalization textLoader = null;
                // Loader lookup ignores case, so "LibA" and "liba" share one loader, while the
                // result key below compares ids case-sensitively.
                if (!_dictLibId2TextLoader.TryGetValue(stLibraryId, out textLoader))
                {
                    // Exceptions from creating or initializing the loader are swallowed;
                    // textLoader stays null only if creation itself failed or returned null.
                    try
                    {
                        textLoader = APEnvironment.CreateActiveProfileLocalizationHelper();
                        textLoader.Initialize(stLibraryId);
                    }
                    catch
                    { 
                    }
                    // The loader is stored even when null, so a failing library is not retried
                    // until the cache is cleared.
                    _dictLibId2TextLoader.Add(stLibraryId, textLoader);
                }

                LocalizationResult locResult; 
                if (textLoader != null)
                {
                    // Tries the specific culture first, e.g. "de-DE", and only on
                    // TextNotFoundError the neutral language, e.g. "de"; other result codes keep
                    // the first answer.
                    stResult = textLoader.GetLocalizedText(stDisplayTextId, _stLanguageIdSpecific, out locResult);
                    if (locResult == LocalizationResult.TextNotFoundError)
                        stResult = textLoader.GetLocalizedText(stDisplayTextId, _stLanguageIdNeutral, out locResult);

                }
                else
                    stResult = null;


                // Every outcome is cached, so repeated lookups of a missing text do not reach the
                // loader again.
                _dictKey2Localization.Add(new Key(stLibraryId, stDisplayTextId), stResult);
                return stResult;
            }
        }

        /// <summary>
        /// Composite dictionary key of library id and display-text id, both required to be
        /// non-null.
        /// </summary>
        private class Key
        {
            private string _stLib;
            private string _stDispId;
            public Key(string stLib, string stDispId)
            {
                System.Diagnostics.Debug.Assert(stLib != null);
                System.Diagnostics.Debug.Assert(stDispId != null);
                _stLib = stLib;
                _stDispId = stDispId;
            }
            public override int GetHashCode()
            {
                // XOR of the two string hashes; equal keys always produce equal hashes because
                // Equals compares the same two strings.
                return _stLib.GetHashCode() ^ _stDispId.GetHashCode();
            }
            public override bool Equals(object obj)
            {
                Key keyObj = obj as Key;
                // Ordinal, case-sensitive comparison of both parts.
                return keyObj != null && keyObj._stDispId == _stDispId && keyObj._stLib == _stLib;
            }
        }

        /// <summary>
        /// Results per library and text id, including null for texts that could not be found.
        /// </summary>
        Dictionary<Key, string> _dictKey2Localization = new Dictionary<Key, string>();
        /// <summary>
        /// One text loader per library id, compared case-insensitively.
        /// </summary>
        Dictionary<string, IVisualizationTextsLocalization> _dictLibId2TextLoader = new Dictionary<string, IVisualizationTextsLocalization>(StringComparer.OrdinalIgnoreCase);
        #endregion

        /// <summary>
        /// Initializes a new instance of the 'LocalizedProperties' class.
        /// </summary>
        public LocalizedProperties()
        {
            // A second construction throws, so Singleton always refers to the first instance.
            if (s_Singleton != null)
                throw new System.InvalidOperationException("There must be only one instance of LocalizedProperties");
            _stLanguageIdSpecific=ComponentManager.Singleton.EffectiveCulture.Name;
            _stLanguageIdNeutral = ComponentManager.Singleton.EffectiveCulture.TwoLetterISOLanguageName;
            s_Singleton = this;
        }

        /// <summary>
        /// Set at the end of the constructor; null until an instance has been created.
        /// </summary>
        private static LocalizedProperties s_Singleton;
        string _stLanguageIdNeutral;
        string _stLanguageIdSpecific;

    }
}
