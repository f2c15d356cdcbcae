// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class AbstractPropertyAccessorObject
    {
        public virtual PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory { get; set; }

        public virtual string GetLanguageModelImplementation() { throw new System.NotImplementedException(); }

        public virtual PELTELOR.ElreVia.Core.Objects.IEmbeddedObject[] EmbeddedObjects { get; set; }

        public virtual PELTELOR.ElreVia.ImplementationObject.IImplementationObject Implementation { get; set; }

        public virtual string GetLanguageModelInterfaceRaw() { throw new System.NotImplementedException(); }

        public bool _bGet { get; set; }

        public bool IsGetAccessor { get; set; }

        public object _metaObject { get; set; }

        public PELTELOR.ElreVia.Core.Objects.IEmbeddedObject Interface { get; set; }

        public string GetLanguageModelName()
        {
            throw new System.NotImplementedException();
        }

        public void UpdateImplementation()
        {
            throw new System.NotImplementedException();
        }
    }
}
