// Stand-in for the platform's profile: the plug-ins it takes, each with a version constraint. A
// profile file is XML: <Profile><PlugIn Guid="..." Version="1.2.3.4|newest|>=1.2" /></Profile>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    public class Profile
    {
        readonly Dictionary<Guid, VersionConstraint> _constraints = new Dictionary<Guid, VersionConstraint>();

        public static Profile FromFile(string extractedLocalPath)
        {
            using (FileStream fs = File.OpenRead(extractedLocalPath))
                return FromStream(fs);
        }

        public static Profile FromStream(Stream fs)
        {
            var profile = new Profile();
            foreach (XElement plugIn in XDocument.Load(fs).Root.Elements("PlugIn"))
                profile._constraints[new Guid((string)plugIn.Attribute("Guid"))] = VersionConstraint.FromText((string)plugIn.Attribute("Version"));
            return profile;
        }

        internal void Save(string stPath)
        {
            new XDocument(new XElement("Profile", _constraints.Select(c =>
                new XElement("PlugIn", new XAttribute("Guid", c.Key.ToString("B")), new XAttribute("Version", c.Value.ToText())))))
                .Save(stPath);
        }

        public Profile()
        {
        }

        /// <summary>The constraint of the plug-in, or null when the profile does not take it.</summary>
        public VersionConstraint GetVersionConstraint(Guid entry)
        {
            VersionConstraint constraint;
            return _constraints.TryGetValue(entry, out constraint) ? constraint : null;
        }

        public IEnumerable<Guid> GetEntries()
        {
            return _constraints.Keys.ToList();
        }

        public void AddControlledExtension(string stOriginator, Guid pluginGuid, Version pluginVersion)
        {
            throw new NotImplementedException();
        }

        /// <summary>A null constraint takes the plug-in out of the profile.</summary>
        public void SetVersionConstraint(Guid plugInGuid, VersionConstraint constraint)
        {
            if (constraint == null)
                _constraints.Remove(plugInGuid);
            else
                _constraints[plugInGuid] = constraint;
        }

        public void SetExtension(Guid plugInGuid, bool arg1)
        {
            throw new NotImplementedException();
        }

        public bool HasExtensions()
        {
            throw new NotImplementedException();
        }

        public void RemoveControlledExtension(string stOriginator, Guid plugInGuid)
        {
            throw new NotImplementedException();
        }

        public Version GetControlledExtension(string stOriginator, Guid plugInGuid)
        {
            throw new NotImplementedException();
        }
    }
}
