/*
 * Looks up typed visualization settings by key and falls back to the caller's default whenever a
 * key is not recognized or the data behind it cannot be found. The paint buffer size, and the font
 * name and size factor for each language, come from a visualization manager object. That object is
 * read from the object manager by project handle and guid, then cached. The fixed-dialog-position
 * flag comes from the build property of the visualization manager's parent object, by searching
 * its compiler defines text.
 */
namespace PELTELOR.ElreVia.VisualEditor.IntegratedVisu
{
	using System;
	using PELTELOR.ElreVia.ConvertedIECCode;
	using PELTELOR.ElreVia.ObjectManagerUtilities;
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.Core.LanguageModel;

	public class VisuSettingsManager : IVisuSettingsMgr
	{
		private const string LANGUAGESPEC_FONTETTINGS = ".LanguageSpecific.Font";
		private const string LANGUAGESPEC_SIZEFACTOR = ".LanguageSpecific.Sizefactor";
		private const string PAINTBUFFERSIZE = "Memory.PaintbufferSize";
		private const string FIX_DIALOG_POSITION = "General.FixDialogPosition";
		/// <summary>
		/// Turns the floating size factor into the integer the lookup returns, e.g. a size factor
		/// of 1.25 becomes 1250.
		/// </summary>
		private const float Factor = 1000f;

		/// <summary>
		/// the project handle we reside in
		/// </summary>
		public int _nProjectHandle;
		/// <summary>
		/// the visu manager to which this mgr instance belongs
		/// </summary>
		public Guid _gdVisuManager;
		/// <summary>
		/// Guid of the build property
		/// </summary>
		private static readonly Guid GUID_BUILDPROPERTY = new Guid("{24568A24-C491-472c-A21F-EE5D33859FAB}");
		/// <summary>
		/// Reference to the visualization manager object(so that we don't have to request it constantly)
		/// </summary>
		private IVisualManagerObject _visualManagerObject;

		/// <summary>
		/// ctor
		/// </summary>
		/// <param name="nProjectHandle">the project handle we reside in</param>
		/// <param name="gdVisuManager">the visu manager to which this mgr instance belongs</param>
		public VisuSettingsManager(int nProjectHandle, Guid gdVisuManager)
		{
			this._nProjectHandle  = nProjectHandle;
			this._gdVisuManager = gdVisuManager;
		}

		/// <summary>
		/// returns the visualization manager
		/// </summary>
		private IVisualManagerObject VisualizationManager
		{
			get
			{
				// The cache is filled only when the read object really is an IVisualManagerObject;
				// otherwise the field stays null and the object manager is asked again on the next
				// access.
				if (_visualManagerObject == null)
				{
					// try to get the visu manager
					IMetaObject visuMgrMeta = SystemInstances.ObjectMgr.GetObjectToRead(this._nProjectHandle, 
						this._gdVisuManager);
					if (visuMgrMeta.Object is IVisualManagerObject)
					{
						_visualManagerObject = (IVisualManagerObject) visuMgrMeta.Object;
					}
				}
				return _visualManagerObject;
			}
		}

		#region IVisuSettingsMgr Member

		public System.String GetStringValue(System.String stKey, System.String stDefault, IGlobalContext globalContext)
		{
			// Keys have the form "<language>.LanguageSpecific.Font". A substring check is used
			// because the language part in front varies.
			if (stKey.Contains(LANGUAGESPEC_FONTETTINGS))
			{
				return GetFontnameToUse(stKey, stDefault, globalContext);
			}
			return stDefault;
		}

		public System.Int32 GetDintValue(System.String stKey, System.Int32 diDefault, IGlobalContext globalContext)
		{
			if (PAINTBUFFERSIZE.Equals(stKey))
			{
				IVisualManagerObject manager = VisualizationManager;
				// If the manager cannot be obtained, control falls through to return the default.
				if (manager != null)
				{
					IVisualManagerViewSettings viewSettings = manager.ViewSettings;
					return viewSettings.PaintBufferSize;
				}
			}
			else if(stKey.Contains(LANGUAGESPEC_SIZEFACTOR))
			{
				return GetSizeFactorToUse(stKey, diDefault, globalContext);
			}
			return diDefault;
		}

		public System.Boolean GetBoolValue(System.String stKey, System.Boolean bDefault, IGlobalContext globalContext)
		{
			if (FIX_DIALOG_POSITION.Equals(stKey))
			{
				// Any exception on this path, such as the parent object lacking the build
				// property, ends the lookup and yields the default.
				try
				{
					// fix dialog position
					IMetaObjectStub plcCfgstub = SystemInstances.ObjectMgr.GetMetaObjectStub(_nProjectHandle, this._gdVisuManager);
					if (plcCfgstub != null && plcCfgstub.ParentObjectGuid != Guid.Empty)
					{
						IMetaObject plCfg= SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, plcCfgstub.ParentObjectGuid);
						if (plCfg != null)
						{
							IBuildProperty buildProperty = plCfg.GetProperty(GUID_BUILDPROPERTY) as IBuildProperty;
							// The match is case-insensitive and on a substring, so the text only
							// has to appear somewhere in the defines.
							if (buildProperty.CompilerDefines.ToString().ToLowerInvariant().Contains("visu_dialogs_in_fix_position"))
							{
								return true;
							}
						}
					}
				}
				catch(Exception)
				{
					// only for robustness purposes
				}
			}
			return bDefault;
		}

		private string GetFontnameToUse(string stKey, string stDefault, IGlobalContext globalContext)
		{
			// get fontname
			int index = stKey.IndexOf(LANGUAGESPEC_FONTETTINGS);
			// Remove(index) keeps only the prefix before the marker, e.g.
			// "de.LanguageSpecific.Font" gives "de". A key that starts with the marker gives an
			// empty language and the default.
			string stLang = stKey.Remove(index);
			if (string.IsNullOrEmpty(stLang))
			{
				return stDefault;
			}
			IVisualManagerObject manager = VisualizationManager;
			if (manager != null && manager is IVisualManagerObject7)
			{
				// get fontname from language specific settings
				IVisualManagerObject7 curManager = manager as IVisualManagerObject7;
				if (curManager.LanguageFontsConfig != null &&
					curManager.LanguageFontsConfig.Configuration != null)
				{
					ISingleLanguageFont languageFont = curManager.LanguageFontsConfig.GetLanguageSetting(stLang);
					// An empty font name for the language means there is no override, so the
					// caller's default font is kept.
					if (string.IsNullOrEmpty(languageFont.Fontname))
					{
						return stDefault;
					}
					else
						return languageFont.Fontname;
				}
			}
			return stDefault;
		}

		private int GetSizeFactorToUse(string stKey, int diDefault, IGlobalContext globalContext)
		{
			// get Sizefactor
			int index = stKey.IndexOf(LANGUAGESPEC_SIZEFACTOR);
			// Same prefix extraction as for the font key, e.g. "fr.LanguageSpecific.Sizefactor"
			// gives "fr".
			string stLang = stKey.Remove(index);
			if (string.IsNullOrEmpty(stLang))
			{
				return diDefault;
			}
			IVisualManagerObject manager = VisualizationManager;
			if (manager != null && manager is IVisualManagerObject7)
			{
				// get Sizefactor from language specific settings
				IVisualManagerObject7 curManager = manager as IVisualManagerObject7;
				if (curManager.LanguageFontsConfig != null &&
					curManager.LanguageFontsConfig.Configuration != null)
				{
					ISingleLanguageFont languageFont = curManager.LanguageFontsConfig.GetLanguageSetting(stLang);
					// A factor of exactly 1 means no scaling and keeps the default. Any other
					// value is multiplied by Factor and cut toward zero, e.g. 0.75 gives 750.
					if (1 == languageFont.SizeFactor )
					{
						return diDefault;
					}
					else
						return (int)(languageFont.SizeFactor * Factor);
				}
			}
			return diDefault;
		}
		#endregion
	}
}
