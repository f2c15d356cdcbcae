// Stand-in for the platform: what the plug-in cache knows of one class of a plug-in.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Components
{
    public class TypeInformation
    {
        public TypeInformation(Guid typeGuid, string typeName, string systemItf, string[] itfTypes, PlugInName owner)
        {
            TypeGuid = typeGuid;
            TypeName = typeName;
            SystemItf = systemItf;
            ItfTypes = itfTypes ?? new string[0];
            OwningComponent = owner == null ? null : new OwningPlugInComponent(owner);
        }

        public Guid TypeGuid { get; private set; }

        public string TypeName { get; private set; }

        /// <summary>The system interface the class serves, or null.</summary>
        public string SystemItf { get; private set; }

        /// <summary>Full names of every interface the class implements.</summary>
        public string[] ItfTypes { get; private set; }

        public IEnumerable<string> ItfTypesFast
        {
            get { return ItfTypes; }
        }

        public object OwningComponent { get; private set; }
    }
}
