// Stand-in for the platform's profile: the plug-ins a product is made of, each with the version
// constraint that picks its version, whether it is an extension, and the extensions other
// components (originators) control. Stored as XML.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace PELTELOR.ElreVia.Core.Components
{
    [Serializable]
    public class Profile : IActiveProfile
    {
        class Entry
        {
            internal VersionConstraint Constraint;
            internal bool Extension;
        }

        readonly Dictionary<Guid, Entry> _entries = new Dictionary<Guid, Entry>();
        readonly Dictionary<string, Dictionary<Guid, Version>> _controlledExtensions = new Dictionary<string, Dictionary<Guid, Version>>();

        public Profile()
        {
        }

        public static Profile FromFile(string path)
        {
            using (FileStream fs = File.OpenRead(path))
                return FromStream(fs);
        }

        public static Profile FromStream(Stream stream)
        {
            var doc = new XmlDocument();
            doc.Load(stream);
            var profile = new Profile();
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("PlugIn"))
            {
                Guid guid = new Guid(element.GetAttribute("guid"));
                profile.SetVersionConstraint(guid, VersionConstraint.Parse(element.GetAttribute("version")));
                profile.SetExtension(guid, element.GetAttribute("extension") == "true");
            }
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("ControlledExtension"))
                profile.AddControlledExtension(element.GetAttribute("originator"), new Guid(element.GetAttribute("guid")), new Version(element.GetAttribute("version")));
            return profile;
        }

        public void Save(Stream stream)
        {
            using (var writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8) { Formatting = Formatting.Indented })
            {
                writer.WriteStartElement("Profile");
                foreach (var pair in _entries)
                {
                    writer.WriteStartElement("PlugIn");
                    writer.WriteAttributeString("guid", pair.Key.ToString());
                    writer.WriteAttributeString("version", pair.Value.Constraint.ToString());
                    if (pair.Value.Extension)
                        writer.WriteAttributeString("extension", "true");
                    writer.WriteEndElement();
                }
                foreach (var originator in _controlledExtensions)
                    foreach (var pair in originator.Value)
                    {
                        writer.WriteStartElement("ControlledExtension");
                        writer.WriteAttributeString("originator", originator.Key);
                        writer.WriteAttributeString("guid", pair.Key.ToString());
                        writer.WriteAttributeString("version", pair.Value.ToString());
                        writer.WriteEndElement();
                    }
                writer.WriteEndElement();
            }
        }

        /// <summary>The plug-ins the profile names.</summary>
        public Guid[] GetEntries()
        {
            return _entries.Keys.ToArray();
        }

        /// <summary>Null when the profile does not name the plug-in.</summary>
        public VersionConstraint GetVersionConstraint(Guid plugInGuid)
        {
            Entry entry;
            return _entries.TryGetValue(plugInGuid, out entry) ? entry.Constraint : null;
        }

        /// <summary>Null removes the plug-in from the profile.</summary>
        public void SetVersionConstraint(Guid plugInGuid, VersionConstraint constraint)
        {
            if (constraint == null)
            {
                _entries.Remove(plugInGuid);
                return;
            }
            Entry entry;
            if (!_entries.TryGetValue(plugInGuid, out entry))
                _entries[plugInGuid] = entry = new Entry();
            entry.Constraint = constraint;
        }

        /// <summary>Only a plug-in the profile names can be an extension.</summary>
        public void SetExtension(Guid plugInGuid, bool bExtension)
        {
            Entry entry;
            if (_entries.TryGetValue(plugInGuid, out entry))
                entry.Extension = bExtension;
        }

        public bool IsExtension(Guid plugInGuid)
        {
            Entry entry;
            return _entries.TryGetValue(plugInGuid, out entry) && entry.Extension;
        }

        public bool HasExtensions()
        {
            return _entries.Values.Any(e => e.Extension);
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

        /// <summary>Null when the originator controls no extension of the plug-in.</summary>
        public Version GetControlledExtension(string stOriginator, Guid plugInGuid)
        {
            Dictionary<Guid, Version> extensions;
            Version version;
            return _controlledExtensions.TryGetValue(stOriginator, out extensions) && extensions.TryGetValue(plugInGuid, out version) ? version : null;
        }
    }
}
