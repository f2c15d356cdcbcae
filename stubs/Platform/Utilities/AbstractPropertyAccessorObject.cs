// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.Utilities
{
    public class AbstractPropertyAccessorObject
    {
        public virtual IObjectFactory ObjectFactory { get; set; }

        public virtual string GetLanguageModelImplementation() { throw new NotImplementedException(); }

        public virtual IEmbeddedObject[] EmbeddedObjects { get; set; }

        public virtual IImplementationObject Implementation { get; set; }

        public virtual string GetLanguageModelInterfaceRaw() { throw new NotImplementedException(); }

        public bool _bGet { get; set; }

        public bool IsGetAccessor { get; set; }

        public object _metaObject { get; set; }

        public IEmbeddedObject Interface { get; set; }

        public string GetLanguageModelName()
        {
            throw new NotImplementedException();
        }

        public void UpdateImplementation()
        {
            throw new NotImplementedException();
        }
    }
}
