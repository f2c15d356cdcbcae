// Stand-in for the platform's serializable base of the object kinds: GenericObject with the
// version-aware archive calls; a null version info means the current version.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    [Serializable]
    public class GenericObject2 : GenericObject, IArchivable2
    {
        public virtual void BeforeSerialize(IArchiveVersionInfo info)
        {
            BeforeSerialize();
        }

        public virtual void SetSerializableValue(string stValueName, object value, IArchiveReporter reporter)
        {
            SetSerializableValue(stValueName, value);
        }

        public virtual string[] GetSerializableValueNames(IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            return SerializableValueNames;
        }

        public virtual object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
        {
            return GetSerializableValue(stValueName);
        }
        public PELTELOR.ElreVia.Core.Objects.IBPImages BPImages { get; set; }
    }
}
