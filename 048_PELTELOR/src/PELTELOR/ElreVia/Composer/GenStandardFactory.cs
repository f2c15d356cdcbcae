/*
 * Supplies the standard generator as a pluggable component, handing out a new generator, a fresh
 * default-settings object and a settings editor, together with display text and identity. The
 * component is identified by a fixed GUID and lists exactly one dependency, the GUID taken from
 * GenDeviceFactory.
 */
using System;

using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Factory for creating instances of <see cref="GenStandard"/>
    /// </summary>
    internal class GenStandardFactory : IGeneratorFactory
    {
        #region IGeneratorFactory Members

        /// <see cref="IGeneratorFactory.Create"/>
        public IGenerator Create()
        {
            // Each call builds a new generator, so no two callers share one instance.
            return new GenStandard();
        }

        /// <see cref="IGeneratorFactory.CreateDefaultSettings"/>
        public IGeneratorSettings CreateDefaultSettings()
        {
            // A newly constructed settings object is returned each time, so a caller may change it
            // freely; the default values come from the GenStandardSettings constructor.
            return new GenStandardSettings();
        }

        /// <see cref="IGeneratorFactory.CreateSettingsEditor"/>
        public IGeneratorSettingsEditor CreateSettingsEditor()
        {
            return new GenStandardSettingsEditor();
        }

        /// <see cref="IGeneratorFactory.DisplayName"/>
        public string DisplayName
        {
            get { return Strings.Gen_Std_Factory_Name; }
        }

        /// <see cref="IGeneratorFactory.DisplayDescription"/>
        public string DisplayDescription
        {
            get { return Strings.Gen_Std_Factory_Desc; }
        }

        /// <summary>
        /// Guid of component
        /// </summary>
        public static Guid TheGuid
        {
            get
            {
                // The Guid is parsed from the same literal on every access, so the value is
                // constant even though no field stores it.
                return new Guid("{ACDB91BC-71AE-4fa0-8775-ADF9CF5DBB09}");
            }
        }

        /// <see cref="IGeneratorFactory.Guid"/>
        public Guid Guid
        {
            // Instance form of TheGuid, so interface callers and static callers see the same
            // identity.
            get { return TheGuid; }
        }

        /// <see cref="IGeneratorFactory.DependsOn"/>
        public Guid[] DependsOn
        {
            // A new one-element array is built per call, so a caller that modifies it cannot alter
            // what later calls return.
            get { return new Guid[] { GenDeviceFactory.DEV_GEN_GUID }; }
        }

        #endregion
    }
}
