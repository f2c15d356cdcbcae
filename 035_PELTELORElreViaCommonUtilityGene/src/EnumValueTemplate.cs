/*
 * Keeps a registry of enum value templates keyed by template Guid, in one lazily created shared
 * instance. Add stores a template the first time its Guid appears, and later only replaces its
 * localization table. Get returns null for an unknown Guid. Strings looks up text ids through the
 * engine's resource manager.
 */
using System;
using System.Text;
using System.Collections;
using System.Diagnostics;
using PELTELOR.ElreVia.CommonUtility.APEnvironment;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
	#region EnumTemplateManager
	internal class EnumTemplateManager
	{
		static EnumTemplateManager _singleton;

		private Hashtable _htEnums = new Hashtable();

		private EnumTemplateManager()
		{
		}

		public IEnumValueTemplate Get(Guid guid)
		{
			if(_htEnums.ContainsKey(guid))
			{
				return _htEnums[guid] as IEnumValueTemplate;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns true only for a new Guid. On a duplicate, the stored template object stays in
		/// place and false is returned.
		/// </summary>
		public bool Add(IEnumValueTemplate template)
		{
			Debug.Assert(!template.TemplateGuid.Equals(Guid.Empty)
				);
			if(!_htEnums.ContainsKey(template.TemplateGuid))
			{
				_htEnums[template.TemplateGuid] = template;
				return true;
			}
			else
			{
				// only replace the localization table
				if( template.LocalizationTable != null)
				{
					(_htEnums[template.TemplateGuid] as IEnumValueTemplate).LocalizationTable = template.LocalizationTable;
				}
				return false;
			}
		}

		public static EnumTemplateManager Singleton
		{
			get
			{
				// Created on first access, so every later call returns the same instance.
				if(_singleton == null)
				{
					_singleton = new EnumTemplateManager();
				}
				return _singleton;
			}
		}

	}
	#endregion
	#region GenericValueStrings
	internal abstract class Strings
	{
		public static string GetString(string id)
		{
			return Engine.ResourceManager.GetString(typeof(Strings), id);
		}
	}
	#endregion
}
