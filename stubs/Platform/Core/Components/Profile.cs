// Stand-in for the platform's profile: the plug-ins it takes, each with a version constraint and
// whether it is an extension, and the extensions that other components (originators) control. A
// profile file is XML: <Profile><PlugIn Guid="..." Version="1.2.3.4|newest|>=1.2" Extension="true" />
// <ControlledExtension Originator="..." Guid="..." Version="..." /></Profile>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class Profile : IActiveProfile
    {
        readonly Dictionary<Guid, VersionConstraint> _constraints = new Dictionary<Guid, VersionConstraint>();
        readonly HashSet<Guid> _extensions = new HashSet<Guid>();
        readonly Dictionary<string, Dictionary<Guid, Version>> _controlledExtensions = new Dictionary<string, Dictionary<Guid, Version>>();

        public Profile()
        {
        }

        public static Profile FromFile(string stPath)
        {
            using (FileStream fs = File.OpenRead(stPath))
                return FromStream(fs);
        }

        public static Profile FromStream(Stream stream)
        {
            var profile = new Profile();
            XElement root = XDocument.Load(stream).Root;
            foreach (XElement plugIn in root.Elements("PlugIn"))
            {
                Guid guid = new Guid((string)plugIn.Attribute("Guid"));
                profile._constraints[guid] = VersionConstraint.FromText((string)plugIn.Attribute("Version"));
                if ((string)plugIn.Attribute("Extension") == "true")
                    profile._extensions.Add(guid);
            }
            foreach (XElement extension in root.Elements("ControlledExtension"))
                profile.AddControlledExtension((string)extension.Attribute("Originator"), new Guid((string)extension.Attribute("Guid")), Version.Parse((string)extension.Attribute("Version")));
            return profile;
        }

        public void Save(Stream stream)
        {
            new XDocument(new XElement("Profile",
                _constraints.Select(c => new XElement("PlugIn", new XAttribute("Guid", c.Key.ToString("B")), new XAttribute("Version", c.Value.ToText()),
                    _extensions.Contains(c.Key) ? new XAttribute("Extension", "true") : null)),
                _controlledExtensions.SelectMany(o => o.Value.Select(e => new XElement("ControlledExtension",
                    new XAttribute("Originator", o.Key), new XAttribute("Guid", e.Key.ToString("B")), new XAttribute("Version", e.Value))))))
                .Save(stream);
        }

        internal void Save(string stPath)
        {
            using (FileStream fs = File.Create(stPath))
                Save(fs);
        }

        /// <summary>The plug-ins the profile takes.</summary>
        public Guid[] GetEntries()
        {
            return _constraints.Keys.ToArray();
        }

        /// <summary>The constraint of the plug-in, or null when the profile does not take it.</summary>
        public VersionConstraint GetVersionConstraint(Guid plugInGuid)
        {
            VersionConstraint constraint;
            return _constraints.TryGetValue(plugInGuid, out constraint) ? constraint : null;
        }

        /// <summary>A null constraint takes the plug-in out of the profile.</summary>
        public void SetVersionConstraint(Guid plugInGuid, VersionConstraint constraint)
        {
            if (constraint == null)
            {
                _constraints.Remove(plugInGuid);
                _extensions.Remove(plugInGuid);
            }
            else
                _constraints[plugInGuid] = constraint;
        }

        /// <summary>Only a plug-in the profile takes can be an extension.</summary>
        public void SetExtension(Guid plugInGuid, bool bExtension)
        {
            if (bExtension && _constraints.ContainsKey(plugInGuid))
                _extensions.Add(plugInGuid);
            else
                _extensions.Remove(plugInGuid);
        }

        public bool IsExtension(Guid plugInGuid)
        {
            return _extensions.Contains(plugInGuid);
        }

        public bool HasExtensions()
        {
            return _extensions.Count > 0;
        }

        public void AddControlledExtension(string stOriginator, Guid plugInGuid, Version plugInVersion)
        {
            Dictionary<Guid, Version> extensions;
            if (!_controlledExtensions.TryGetValue(stOriginator, out extensions))
                _controlledExtensions[stOriginator] = extensions = new Dictionary<Guid, Version>();
            extensions[plugInGuid] = plugInVersion;
        }

        public void RemoveControlledExtension(string stOriginator, Guid plugInGuid)
        {
            Dictionary<Guid, Version> extensions;
            if (_controlledExtensions.TryGetValue(stOriginator, out extensions))
                extensions.Remove(plugInGuid);
        }

        /// <summary>Profiles are equal when they take the same plug-ins in the same versions, with the same extensions.</summary>
        public override bool Equals(object obj)
        {
            Profile other = obj as Profile;
            return other != null && ToText() == other.ToText();
        }

        public override int GetHashCode()
        {
            return ToText().GetHashCode();
        }

        string ToText()
        {
            return string.Join(";", _constraints.OrderBy(c => c.Key).Select(c => c.Key + "=" + c.Value.ToText() + (_extensions.Contains(c.Key) ? "+" : "")))
                + "|" + string.Join(";", _controlledExtensions.OrderBy(o => o.Key).SelectMany(o => o.Value.OrderBy(e => e.Key).Select(e => o.Key + ":" + e.Key + "=" + e.Value)));
        }

        /// <summary>Null when the originator controls no extension of the plug-in.</summary>
        public Version GetControlledExtension(string stOriginator, Guid plugInGuid)
        {
            Dictionary<Guid, Version> extensions;
            Version version;
            return _controlledExtensions.TryGetValue(stOriginator, out extensions) && extensions.TryGetValue(plugInGuid, out version) ? version : null;
        }
    }
}
