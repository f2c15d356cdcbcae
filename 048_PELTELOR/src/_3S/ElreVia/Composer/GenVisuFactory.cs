/*
 * Supplies the visualisation generator to the generator framework. It provides a new generator,
 * default settings and a settings editor, along with display strings and a fixed identity.
 * DependsOn ties this generator to the standard generator factory's Guid.
 */
using System;
using System.ComponentModel;
using System.IO;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.VisualObject;

using Path = System.IO.Path;

namespace PELTELOR.ElreVia.Composer
{
    /// <summary>
    /// Visualisation generator factory class.
    /// </summary>
    internal class GenVisuFactory : IGeneratorFactory
    {
        #region IGeneratorFactory methods

        public IGenerator Create()
        {
            return new GenVisu();
        }
        public IGeneratorSettings CreateDefaultSettings()
        {
            return new GenVisuSettings();
        }
        public IGeneratorSettingsEditor CreateSettingsEditor()
        {
            return new GenVisuSettingsEditor();
        }
        public string DisplayName
        {
            get 
            { 
                return Strings.Gen_Visu_Factory_Name; 
            }
        }
        public string DisplayDescription
        {
            get 
            { 
                return Strings.Gen_Visu_Factory_Desc; 
            }
        }
        public Guid Guid
        {
            get 
            { 
                // A new Guid is built from the same constant on every call, so callers always see
                // an equal value.
                return new Guid("{9CA622B8-59A2-44b3-B3BA-FF37C71B8F74}"); 
            }
        }
        public Guid[] DependsOn
        {
            get
            {
                // The array is created anew on each read, so changing it has no effect on later
                // reads.
                return new Guid[] { GenStandardFactory.TheGuid };
            }
        }

        #endregion
    }
}
