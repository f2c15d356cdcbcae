/*
 * Describes one generator entry of a pipeline: which generator to run, identified by
 * GeneratorGuid, together with its settings, an enabled flag, an optional cleanup action and
 * stored data. Each field is serialized under the name in its attribute. The Guid and flag are
 * duplicated shallowly, while settings, cleanup action and stored data are marked for CopyObject
 * duplication. The Settings getter falls back to the factory registered for GeneratorGuid when no
 * settings were stored.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Composer
{
	[TypeGuid("{26DF8F77-4772-4f6a-BF10-B495289F9DB0}")]
    [StorageVersion("3.5.0.0")]
	public class GeneratorInst : GenericObject2, IGeneratorInst
	{
		#region Fields
        /// <summary>
        /// Key passed to GeneratorData.FindFactory by the Settings getter; it is Guid.Empty after
        /// the parameterless constructor.
        /// </summary>
        [DefaultSerialization("GeneratorGuid")]
        [DefaultDuplication(DuplicationMethod.ShallowObject)]
        [StorageVersion("3.5.0.0")]
        Guid m_gdGenerator;
        [DefaultSerialization("Settings")]
        [DefaultDuplication(DuplicationMethod.CopyObject)]
        [StorageVersion("3.5.0.0")]
        IGeneratorSettings m_settings;
        [DefaultSerialization("Enabled")]
        [DefaultDuplication(DuplicationMethod.ShallowObject)]
        [StorageVersion("3.5.0.0")]
        bool m_bEnabled;
        [DefaultSerialization("CleanupAction")]
        [DefaultDuplication(DuplicationMethod.CopyObject)]
        [StorageVersion("3.5.0.0")]
        ICleanupAction m_cleanupAction;
        [DefaultSerialization("StoredData")]
        [DefaultDuplication(DuplicationMethod.CopyObject)]
        [StorageVersion("3.5.0.0")]
        IGenericObject m_storedData;
		#endregion

		#region Constructors
        /// <summary>
        /// Yields Guid.Empty, null settings and a disabled entry.
        /// </summary>
        public GeneratorInst()
			: this(Guid.Empty, null, false)
		{ }

        /// <summary>
        /// Cleanup action and stored data always start as null here and can only be filled through
        /// their properties.
        /// </summary>
        public GeneratorInst(Guid gdGenerator, IGeneratorSettings settings, bool bEnabled)
		{
            m_gdGenerator = gdGenerator;
            m_settings = settings;
            m_bEnabled = bEnabled;
            m_cleanupAction = null;
            m_storedData = null;
		}
		#endregion

		#region IGeneratorInst Members
        public Guid GeneratorGuid
		{
            get { return this.m_gdGenerator; }
            set { this.m_gdGenerator = value; }
		}

        public IGeneratorSettings Settings
		{
            // The default settings built here are never cached in m_settings, so each call returns
            // a new object and edits to it are lost unless assigned back through the setter; with
            // no stored settings and no factory, the result is null.
            get {
                // Saved generator instances may have no settings, this is the case if the tool presents no settings.
                // In this situation no settings are saved with the generator instance.
                if (m_settings == null && GeneratorData.FindFactory(this.GeneratorGuid) != null)
                    return GeneratorData.FindFactory(this.GeneratorGuid).CreateDefaultSettings();

                return m_settings; 
            }
            set { this.m_settings = value; }
		}

		public bool Enabled
        {
            get { return this.m_bEnabled; }
            set { this.m_bEnabled = value; }
		}

        public ICleanupAction CleanupAction
        {
            get { return this.m_cleanupAction; }
            set { this.m_cleanupAction = value; }
        }

        public IGenericObject StoredData
        {
            get { return this.m_storedData; }
            set { this.m_storedData = value; }
        }
        #endregion
	}
}
