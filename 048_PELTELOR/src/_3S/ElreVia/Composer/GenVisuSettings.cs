using System;
using System.Collections.Generic;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Class that defines the settings stored within the ACP file for the HMI generator.
    /// </summary>
    [TypeGuid("{34E96778-8607-4fe8-9FD6-A3FF27018CEF}")]
    [StorageVersion("3.5.0.0")]
	internal class GenVisuSettings : GenericObject2, IGeneratorSettings2
	{
        /// <summary>
        /// Page width and height bounds in pixels, enforced by the PageWidth and PageHeight
        /// setters.
        /// </summary>
        public const uint MIN_DIMENSION = 100;
        public const uint MAX_DIMENSION = 10000;
        /// <summary>
        /// Bounds for MaxClients, enforced by its setter; zero clients is rejected.
        /// </summary>
        public const uint MIN_MAXCLIENTS = 1;
        public const uint MAX_MAXCLIENTS = 128;

        #region Members

        /// TopLevelTemplate as defined within one of the visualisation objects (to be static).
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("ToplevelTemplate")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string m_stToplevelTemplate = "";

        /// Width of the visualisation page area in pixels.
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("PageWidth")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private uint m_uiWidth = 640;

        /// Height of the visualisation page area in pixels.
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("PageHeight")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private uint m_uiHeight = 480;

        /// Maximum number of simultaneous visualisation clients
        [StorageVersion("3.5.0.0")]
        [DefaultSerialization("MaxClients")]
        [DefaultDuplication(DuplicationMethod.Shallow)]
        private uint m_uiMaxClients = 8; 
        
        #endregion

        #region IGeneratorSettings2 methods

        /// <summary>
        /// Get a hash code for this settings that changes if and only if
        /// these settings would change the generated output.
        /// This excludes the visualisation template, as changes to it are
        /// tracked separately in the project management (ProjectCompare).
        /// </summary>
        public byte[] GetGeneratorSettingsHashCode()
        {
            // The template is hashed through string.GetHashCode, which is not stable across
            // runtimes or processes, so stored hashes may differ between sessions even when
            // settings are unchanged. The uint values are cast to int; all lie in range, so no
            // sign change occurs.
            return GeneratorData.CombinedMD5Hash(new IEnumerable<byte>[]
            {
                GeneratorData.BytesFromInt(new int[] 
                {
                    (int)m_uiHeight,
                    (int)m_uiWidth,
                    (int)m_uiMaxClients,
                    m_stToplevelTemplate.GetHashCode()
                })
            });
        }

        #endregion

        #region Properties

        /// <summary>
        /// Get/Set the TopLevelTemplate of the visualisation.
        /// </summary>
        public string ToplevelTemplate
        {
            get
            {
                return m_stToplevelTemplate;
            }
            set
            {
                m_stToplevelTemplate = value;
            }
        }

        /// <summary>
        /// Get/Set the width of the visualisation page area in pixels.
        /// </summary>
        public uint PageWidth
        {
            get
            {
                return m_uiWidth;
            }
            // Out-of-range values throw and leave the old width unchanged; for example 50 or 20000
            // is rejected, 100 and 10000 are accepted.
            set
            {
                if (value < MIN_DIMENSION || value > MAX_DIMENSION)
                {
                    throw new ArgumentException("GenVisuSettings.PageWidth");
                }
                m_uiWidth = value;
            }
        }

        /// <summary>
        /// Get/Set the height of the visualisation page area in pixels.
        /// </summary>
        public uint PageHeight
        {
            get
            {
                return m_uiHeight;
            }
            // Same range check as PageWidth; a rejected value leaves the stored height unchanged.
            set
            {
                if (value < MIN_DIMENSION || value > MAX_DIMENSION)
                {
                    throw new ArgumentException("GenVisuSettings.PageHeight");
                }
                m_uiHeight = value;
            }
        }

        /// <summary>
        /// Get/Set the maximum number of simultaneous visualisation clients
        /// </summary>
        public uint MaxClients
        {
            get
            {
                return m_uiMaxClients;
            }
            // Accepts 1 to 128 inclusive; anything else throws and keeps the old value.
            set
            {
                if (value < MIN_MAXCLIENTS || value > MAX_MAXCLIENTS)
                {
                    throw new ArgumentException("GenVisuSettings.MaxClients");
                }
                m_uiMaxClients = value;
            }
        }

        #endregion

    }
}
