// Stand-in for the platform's device object: a named section of a parameter set, which groups
// parameters for display and holds sub-sections.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceObject
{
    public class DeviceParameterSection : IParameterSection2
    {
        private readonly List<IParameterSection2> _liSubSections = new List<IParameterSection2>();

        public DeviceParameterSection(string stName, string stDescription)
        {
            Name = stName ?? string.Empty;
            Description = stDescription ?? string.Empty;
        }

        public string Name { get; private set; }

        public string Description { get; private set; }

        public IParameterSection2[] SubSections
        {
            get { return _liSubSections.ToArray(); }
        }

        public IParameterSection2 AddSubSection(IStringRef srName, IStringRef srHelp, int nIndex)
        {
            var section = new DeviceParameterSection(DeviceStringRef.TextOf(srName), DeviceStringRef.TextOf(srHelp));
            if (nIndex < 0 || nIndex > _liSubSections.Count)
                _liSubSections.Add(section);
            else
                _liSubSections.Insert(nIndex, section);
            return section;
        }

        public IParameterSection2 AddSubSection(IStringRef itemname, IStringRef itemhelp)
        {
            return AddSubSection(itemname, itemhelp, -1);
        }

        public void RemoveSubSection(object section)
        {
            _liSubSections.Remove(section as IParameterSection2);
        }
    }
}
