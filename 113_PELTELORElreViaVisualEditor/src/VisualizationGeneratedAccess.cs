/*
 * Picks one generated visualization profile, plus any active extension profiles, when constructed,
 * then serves factories, an enum lookup or a visualization instance from the assemblies generated
 * for them. The constructor chooses the profile by usage. Integrated visualization requires the
 * manager's active profile. Offline painting takes the active profile if it draws with GdiPlus,
 * otherwise the oldest profile with the offline painting feature that passes the same check. Each
 * public accessor first calls AssureLoaded, which fills the shared assembly cache on a miss. The
 * accessor then hands each extension's part to the main object under the sanitized extension name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using System.Text;
using System.Diagnostics;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

using PELTELOR.ElreVia.VisualElemRepository;

namespace PELTELOR.ElreVia.VisualEditor
{
  /// <summary>
  /// Provides static access to generated visualization
  /// </summary>
	public class VisualizationGeneratedAccess
	{
    /// <summary>
    /// Static data area for this class
    /// </summary>
    private class VisualizationGeneratedStaticData
    {
      /// <summary>
      /// Both properties forward to process-wide singletons, so every VisualizationGeneratedAccess
      /// instance shares one assembly cache and one loader.
      /// </summary>
      public VisualizationGeneratedAssemblyCache AssemblyCache { get { return VisualizationGeneratedAssemblyCache.Singleton; } }
      public VisualizationGeneratedAssemblyLoader AssemblyLoader { get { return VisualizationGeneratedAssemblyLoader.Singleton; } }

      /// <summary>
      /// Singleton data object to store the assemblies generated from the visualization profiles
      /// </summary>
      public static readonly VisualizationGeneratedStaticData Singleton = new VisualizationGeneratedStaticData();			
    }

    /// <summary>
    /// Set by the constructor when a profile is found, and never changed afterwards; its Name is
    /// the cache key for the main generated assembly.
    /// </summary>
    private IVisualizationProfile _profileToUse;
    /// <summary>
    /// Stays null when the profile manager does not implement IVisualizationProfileManager5; null
    /// makes every accessor skip loading and attaching extensions.
    /// </summary>
    private IVisualizationProfile[] _extensionsToUse;

    /// <summary>
    /// Initializes a new instance of the VisualizationGeneratedAccess type
    /// </summary>
    /// <param name="usage">The usage of visualization assemblies</param>
    public VisualizationGeneratedAccess(VisualizationGeneratedUsageType usage)
    {
      // Integrated use accepts only the active profile; the two exceptions tell apart "no profile
      // loaded at all" from "a profile is loaded but not active".
      if (usage == VisualizationGeneratedUsageType.IntegratedVisualization)
      {
        if (Common.VisualProfileManager.ActiveProfile == null)
        {
          if (Common.VisualProfileManager.LoadedProfile == null)
          {
            throw new InvalidOperationException(Strings.IntegratedVisu_AccessingAssemblyNoVisualizationProfile);
          }
          else
          {
            throw new InvalidOperationException(Strings.IntegratedVisu_AccessingAssemblyVisualizationProfileNotInstalled);
          }
        }
        _profileToUse = Common.VisualProfileManager.ActiveProfile;

        if (Common.VisualProfileManager is IVisualizationProfileManager5)
        {
          _extensionsToUse = ((IVisualizationProfileManager5)Common.VisualProfileManager).ActiveExtensions;
        }
      }
      else if (usage == VisualizationGeneratedUsageType.OfflinePainting)
      {
        // Offline painting first tries the active profile, but only if its repository content
        // draws with GdiPlus.
        if (Common.VisualProfileManager.ActiveProfile != null)
        {
          if (IsProfileSupportingOfflinePainting(Common.VisualProfileManager.ActiveProfile))
          {
            _profileToUse = Common.VisualProfileManager.ActiveProfile;

            if (Common.VisualProfileManager is IVisualizationProfileManager5)
            {
              _extensionsToUse = ((IVisualizationProfileManager5)Common.VisualProfileManager).ActiveExtensions;
            }
          }
        }
        
        // Reached when there is no active profile or it failed the GdiPlus check; falls back to
        // the manager's oldest profile that has the offline painting feature.
        if (_profileToUse == null)
        {
          IVisualizationProfileManager3 manager = Common.VisualProfileManager as IVisualizationProfileManager3;
          if (manager != null)
          {
            IVisualizationProfile2 profile = manager.FindOldestProfileWithFeature(VisualizationProfileFeatures.OfflinePainting);
            if (profile != null)
            {
              // The feature flag alone is not enough: the fallback profile must also pass the
              // GdiPlus drawing-mode check. Extensions are still taken from the manager's active
              // extensions.
              if (IsProfileSupportingOfflinePainting(profile))
              {
                _profileToUse = profile;

                if (Common.VisualProfileManager is IVisualizationProfileManager5)
                {
                  _extensionsToUse = ((IVisualizationProfileManager5)Common.VisualProfileManager).ActiveExtensions;
                }
              }
            }
          }
        }
        
        // Neither the active nor the fallback profile qualified, so offline painting is reported
        // as unsupported rather than leaving the object without a profile.
        if (_profileToUse == null)
        {
          throw new OfflinePaintingNotSupportedException();
        }
      }

      Debug.Assert(_profileToUse != null);
    }

    /// <summary>
    /// Builds the key under which an extension is cached and registered: it keeps only letters and
    /// digits and prefixes an underscore if the result starts with a digit. For example, "3D
    /// Shapes-Ext" becomes "3DShapesExt" and then "_3DShapesExt". If every character is stripped,
    /// the result is empty with no underscore. Callers pass the same name each time, so cache
    /// lookups and registrations agree.
    /// </summary>
    private string GetExtensionObjectName(string stExtension)
    {
      string stName = stExtension;
      System.Text.StringBuilder sb = new System.Text.StringBuilder(32);

      char[] charArray = stExtension.ToCharArray();

      if (charArray != null && 0 < charArray.Length)
      {
        for (int i = 0; i < charArray.Length; i++)
        {
          if (Char.IsLetter(charArray[i]) || Char.IsDigit(charArray[i]))
          {
            sb.Append(charArray[i]);
          }
        }

        stName = sb.ToString();

        if (0 < stName.Length && Char.IsDigit(stName[0]))
        {
          stName = "_" + stName;
        }
      }

      return stName;
    }

    /// <summary>
    /// Returns true only when the profile implements IVisualizationProfile2, has a repository
    /// profile, and that repository's content uses the GdiPlus drawing mode.
    /// </summary>
    private bool IsProfileSupportingOfflinePainting(IVisualizationProfile profile)
    {
      Debug.Assert(profile != null);

      IRepositoryProfile repositoryProfile = null;
      IVisualizationProfile2 profile2 = profile as IVisualizationProfile2;
      if (profile2 != null)
      {
        repositoryProfile = profile2.RepositoryProfile;
      }

      if (repositoryProfile == null)
      {
        return false;
      }

      return repositoryProfile.Content.DrawingMode == RepositoryDrawingMode.GdiPlus;
    }

    /// <summary>
    /// Creates a visualization instance using the visualization assembly
    /// </summary>
    public IGeneratedVisualizationInstance CreateVisualizationInstance(IVisuSettingsMgr settingsMgr, IRequiredExternalMethods externalMethods, IVisuOnlineManager onlineManager, IVisualizationStyle style)
    {
      if (settingsMgr == null) throw new ArgumentNullException("settingsMgr");
      if (externalMethods == null) throw new ArgumentNullException("externalMethods");
      if (onlineManager == null) throw new ArgumentNullException("onlineManager");
      if (style == null) throw new ArgumentNullException("style");
      // Loads the main and extension assemblies first, so the extension cache lookups below find
      // entries.
      IGeneratedAssemblyAccess profileAssembly = AssureLoaded();

      // create generated visualization instance
      Dictionary<string, object> dicParams = new Dictionary<string, object>();
      // These four keys are the parameter names handed to the generated assembly's
      // CreateVisualizationInstance.
      dicParams.Add("VisuSettingsMgr", settingsMgr);
      dicParams.Add("RequiredExternalMethods", externalMethods);
      dicParams.Add("OnlineManager", onlineManager);
      dicParams.Add("VisuStyles", style);

      IGeneratedVisualizationInstance instance = ((IVisuGeneratedAssemblyAccess)profileAssembly).CreateVisualizationInstance(dicParams);
      // Extensions are attached only if the instance's global context supports them. Each
      // extension whose object factory implements the extension interface creates its own global
      // context on top of the main one, registered under the sanitized name; other extensions are
      // skipped silently.
      if (_extensionsToUse != null)
      {
        if (instance.GlobalContext is IGlobalContext2)
        {
          IGeneratedAssemblyAccess extensionAssemblyAccess = null;
          IGlobalContext2 globalContext2 = (IGlobalContext2)instance.GlobalContext;
          IGeneratedAssemblyObjectFactoryExtension factoryExt;
          foreach (IVisualizationProfile ext in _extensionsToUse)
          {
            extensionAssemblyAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(GetExtensionObjectName(ext.Name));
            if (extensionAssemblyAccess.ObjectFactory is IGeneratedAssemblyObjectFactoryExtension)
            {
              factoryExt = (IGeneratedAssemblyObjectFactoryExtension)extensionAssemblyAccess.ObjectFactory;
              globalContext2.AddExtensionInstance(GetExtensionObjectName(ext.Name), factoryExt.CreateGlobalContext(instance.GlobalContext));
            }
          }
        }
      }

      return instance;
    }

    /// <summary>
    /// Returns the object fatory from the visualization assembly
    /// </summary>
    /// <returns>Returns the object factory</returns>
    public IGeneratedAssemblyObjectFactory GetObjectFactory()
    {
      // The main object factory is returned after each extension's object factory has been added
      // to it, provided it implements IGeneratedAssemblyObjectFactoryExtensible. The extension
      // assemblies are cast without a type check, since AssureLoaded has put them in the cache.
      IGeneratedAssemblyAccess profileAssembly = AssureLoaded();
      IGeneratedAssemblyObjectFactory factory = profileAssembly.ObjectFactory;
      if (_extensionsToUse != null)
      {
        if (factory is IGeneratedAssemblyObjectFactoryExtensible)
        {
          IGeneratedAssemblyAccess extensionAssemblyAccess = null;
          foreach (IVisualizationProfile ext in _extensionsToUse)
          {
            extensionAssemblyAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(GetExtensionObjectName(ext.Name));
            ((IGeneratedAssemblyObjectFactoryExtensible)factory).AddExtensionInstance(GetExtensionObjectName(ext.Name), extensionAssemblyAccess.ObjectFactory);
          }
        }
      }

      return factory;
    }

    /// <summary>
    /// Returns the element fatory from the visualization assembly
    /// </summary>
    /// <returns>Returns the element factory</returns>
    public IGeneratedElementObjectFactory GetElementFactory()
    {
      // The main element factory receives each extension's element factory if it implements
      // IGeneratedElementObjectFactory2. The cache entry for each extension is cast to
      // IVisuGeneratedAssemblyAccess to reach its ElementFactory.
      IGeneratedAssemblyAccess profileAssembly = AssureLoaded();
      IGeneratedElementObjectFactory factory = ((IVisuGeneratedAssemblyAccess)profileAssembly).ElementFactory;
      if (_extensionsToUse != null)
      {
        if (factory is IGeneratedElementObjectFactory2)
        {
          IVisuGeneratedAssemblyAccess extensionAssemblyAccess = null;
          foreach (IVisualizationProfile ext in _extensionsToUse)
          {
            extensionAssemblyAccess = (IVisuGeneratedAssemblyAccess)VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(GetExtensionObjectName(ext.Name));
            ((IGeneratedElementObjectFactory2)factory).AddExtensionInstance(GetExtensionObjectName(ext.Name), extensionAssemblyAccess.ElementFactory);
          }
        }
      }

      return factory;
    }

    /// <summary>
    /// Returns the enum value lookup from the visualization assembly
    /// </summary>
    /// <returns>Returns the enum value lookup</returns>
    public IEnumValueLookup GetEnumValueLookup()
    {
      // The main enum lookup receives each extension's lookup under the sanitized name if it
      // implements IEnumValueLookup2; otherwise it is returned without them.
      IGeneratedAssemblyAccess profileAssembly = AssureLoaded();
      IEnumValueLookup lookup = profileAssembly.EnumValueLookup;
      if (_extensionsToUse != null)
      {
        if (lookup is IEnumValueLookup2)
        {
          IGeneratedAssemblyAccess extensionAssemblyAccess = null;
          foreach (IVisualizationProfile ext in _extensionsToUse)
          {
            extensionAssemblyAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(GetExtensionObjectName(ext.Name));
            ((IEnumValueLookup2)lookup).AddExtensionInstance(GetExtensionObjectName(ext.Name), extensionAssemblyAccess.EnumValueLookup);
          }
        }
      }

      return lookup;
    }

    /// <summary>
    /// Loads the main profile's generated assembly only when the cache has no entry for the
    /// profile's unmodified Name. It stores the assembly with the flag false, whereas extensions
    /// are stored with true. It then makes sure the extension assemblies are loaded too, so every
    /// accessor sees a complete set.
    /// </summary>
    private IGeneratedAssemblyAccess AssureLoaded()
    {
      Debug.Assert(_profileToUse != null);

      // load visualization profile assembly
      IGeneratedAssemblyAccess profileAssembly = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(_profileToUse.Name);
      if (profileAssembly == null)
      {
        Assembly assembly = VisualizationGeneratedStaticData.Singleton.AssemblyLoader.LoadGeneratedAssembly(_profileToUse);
        profileAssembly = VisualizationGeneratedStaticData.Singleton.AssemblyCache.SetAssembly(_profileToUse.Name, assembly, false);
      }

      Debug.Assert(profileAssembly != null);

      AssureLoadedExtensions();

      return profileAssembly;
    }

    /// <summary>
    /// Loads each extension assembly that is not yet cached, keyed by its sanitized name. With no
    /// extensions the method returns at once, so a plain profile costs only the main lookup.
    /// </summary>
    private void AssureLoadedExtensions()
    {
      if (_extensionsToUse == null)
      {
        return;
      }

      IGeneratedAssemblyAccess profileAssembly = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(_profileToUse.Name);
      IGeneratedAssemblyAccess extensionAssemblyAccess = null;
      foreach (IVisualizationProfile ext in _extensionsToUse)
      {
        extensionAssemblyAccess = VisualizationGeneratedStaticData.Singleton.AssemblyCache.GetAssemblyAccess(GetExtensionObjectName(ext.Name));
        if (extensionAssemblyAccess == null)
        {
          Assembly assembly = VisualizationGeneratedStaticData.Singleton.AssemblyLoader.LoadGeneratedAssembly(ext);
          // The access object returned by SetAssembly for the newly cached extension replaces
          // profileAssembly, which is what the assertion below then checks.
          profileAssembly = VisualizationGeneratedStaticData.Singleton.AssemblyCache.SetAssembly(GetExtensionObjectName(ext.Name), assembly, true);
        }

        Debug.Assert(profileAssembly != null);
      }
    }
  }
}
