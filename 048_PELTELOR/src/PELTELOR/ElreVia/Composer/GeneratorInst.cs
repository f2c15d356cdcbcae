/*
 * Holds one generator's entry in a pipeline: the generator's GUID, its settings, an enabled flag,
 * an optional cleanup action and an optional stored-data object, all exposed through plain get/set
 * properties. Every field carries storage-version, serialization and duplication attributes, so
 * the whole record is persisted and copied through the attribute-driven handling of
 * GenericObject2. When no settings were stored, the Settings getter falls back to the generator
 * factory's defaults rather than the stored null.
 */
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
    // -------------------------------------------------------
    [TypeGuid("{26DF8F77-4772-4f6a-BF10-B495289F9DB0}")]
    [StorageVersion("3.5.0.0")]
    public class GeneratorInst : GenericObject2, IGeneratorInst
    {
        [StorageVersion("3.5.0.0")]
        [DefaultSerializationAttribute("GeneratorGuid")]
        [DefaultDuplicationAttribute(DuplicationMethod.Value)]
        private Guid m_gdGenerator;

        [DefaultDuplicationAttribute(DuplicationMethod.Object)]
        [StorageVersion("3.5.0.0")]
        [DefaultSerializationAttribute("Settings")]
        private IGeneratorSettings m_settings = null;

        [StorageVersion("3.5.0.0")]
        [DefaultDuplicationAttribute(DuplicationMethod.Value)]
        [DefaultSerializationAttribute("Enabled")]
        private bool m_bEnabled;

        [DefaultDuplicationAttribute(DuplicationMethod.Object)]
        [StorageVersion("3.5.0.0")]
        [DefaultSerializationAttribute("CleanupAction")]
        private ICleanupAction m_cleanupAction;

        [DefaultDuplicationAttribute(DuplicationMethod.Object)]
        [StorageVersion("3.5.0.0")]
        [DefaultSerializationAttribute("StoredData")]
        private IGenericObject m_storedData;
        // -------------------------------------------------------
        public GeneratorInst()
            : this(Guid.Empty, null, false)
        {
        }

        // -------------------------------------------------------
        public GeneratorInst(Guid gdGenerator, IGeneratorSettings settings, bool bEnabled)
        {
            // Both constructors end up here; the parameterless one passes Guid.Empty, null
            // settings and false, so a fresh instance is disabled and names no generator.
            m_gdGenerator = gdGenerator;
            m_settings = settings;
            m_bEnabled = bEnabled;
            // Cleanup action and stored data always start null and are only filled in later
            // through their properties.
            m_cleanupAction = null;
            m_storedData = null;
        }

        // -------------------------------------------------------
        public Guid GeneratorGuid
        {
            get { return m_gdGenerator; }
            set { m_gdGenerator = value; }
        }

        // -------------------------------------------------------
        public IGeneratorSettings Settings
        {
            get 
            {
                if (m_settings == null)
                {
                    // Generator instance without settings (e.g. SymbolConfig)
                    // -> Create default settings for this generator
                    IGeneratorFactory factory = GeneratorData.FindFactory(GeneratorGuid);
                    // If no factory matches GeneratorGuid, the getter yields null even though a
                    // generator GUID may be set.
                    if (factory != null)
                        return factory.CreateDefaultSettings();
                    else
                        return null;
                }
                return m_settings;
            }
            set { m_settings = value; }
        }

        // -------------------------------------------------------
        public bool Enabled
        {
            get { return m_bEnabled; }
            set { m_bEnabled = value; }
        }

        // -------------------------------------------------------
        public ICleanupAction CleanupAction
        {
            get { return m_cleanupAction; }
            set { m_cleanupAction = value; }
        }

        // -------------------------------------------------------
        public IGenericObject StoredData
        {
            get { return m_storedData; }
            set { m_storedData = value; }
        }
    }
}
