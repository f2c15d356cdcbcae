/*
 * Creates AllDeviceDescriptionConverter instances and offers one file filter that covers XML files
 * plus the patterns of every other registered converter factory.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Linq;

namespace PELTELOR.ElreVia.DeviceRepository
{
    [TypeGuid("{C633F245-876F-45E8-AAB4-3FBD994C08B8}")]
    public class AllDeviceDescriptionConverterFactory : IDeviceDescriptionConverterFactory
    {
        public static readonly string XMLFILEEXTENSION = "xml";

        public string Name
        {
            get { return Strings.AllDeviceDescriptionConverter_Name; }
        }

        public IDeviceDescriptionConverter Create()
        {
            return new AllDeviceDescriptionConverter();
        }

        public string FileFilter
        {
            get { return _filter.Value; }
        }
        /// <summary>
        /// Built once, on the first read of FileFilter. For each other factory it takes the pattern
        /// part of "text|pattern" and appends it after ";". Example: "*.xml" plus a factory filter
        /// "EDS|*.eds" gives "*.xml;*.eds".
        /// </summary>
        private Lazy<string> _filter = new Lazy<string>(() =>
        {
            // other XML extensions are left out, because *.xml already covers them
            string stSupExt = "*." + AllDeviceDescriptionConverterFactory.XMLFILEEXTENSION;
            foreach (var fac in APEnvironment.CreateDeviceDescriptionConverterFactories())
            {
                if (!(fac is AllDeviceDescriptionConverterFactory))
                {
                    var pars = fac.FileFilter.Split('|');
                    // A pattern is skipped when it contains "xml" in any case or already appears
                    // as a substring of the list; filters with fewer than two parts are ignored.
                    if (pars.Length >= 2 && !pars[1].ToLowerInvariant().Contains(AllDeviceDescriptionConverterFactory.XMLFILEEXTENSION) && !stSupExt.Contains(pars[1]))
                        stSupExt += ";" + pars[1];
                }
            }
            return string.Format(Strings.AllDeviceDescriptionConverter_Filter, stSupExt, stSupExt);
        });
    }
}
