/*
 * Registers the persistence generator: creates GenPersistence instances, offers no settings or
 * settings editor (both null), supplies display strings and a fixed identifying guid, and declares
 * a dependency on the standard generator through its factory guid.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Composer
{
	class GenPersistenceFactory : IGeneratorFactory
	{
		#region IGeneratorFactory Members

		public IGenerator Create()
		{
			return new GenPersistence();
		}

		public IGeneratorSettings CreateDefaultSettings()
		{
			return null;
		}

		public IGeneratorSettingsEditor CreateSettingsEditor()
		{
			return null;
		}

		public string DisplayName
		{
			get { return Strings.Gen_Pers_Factory_Name; }
		}

		public string DisplayDescription
		{
			get { return Strings.Gen_Pers_Factory_Desc; }
		}

		#endregion

		#region IGenericObjectFactory Members

		static public Guid TheGuid
		{
			get { return new Guid("{6ED95521-A3E2-411a-8CD4-E69ADA18E097}"); }
		}
		public Guid Guid { get { return TheGuid; } }

		#endregion

		public Guid[] DependsOn
		{
			get { return new Guid[] { GenStandardFactory.TheGuid }; }
		}
	}
}
