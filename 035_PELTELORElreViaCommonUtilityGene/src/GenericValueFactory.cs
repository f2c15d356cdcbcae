// The generic value factory of this plug-in (missing from the part; written from its callers):
// string, BOOL and enumeration values that keep their IEC text and are saved with the objects that
// hold them. An enumeration template is registered under its guid in the part's EnumTemplateManager
// when a value is created from it.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public class GenericValueFactory : IGenericValueFactory
    {
        public IGenericValue CreateString()
        {
            return new StringValue();
        }

        public IBoolValue CreateBool()
        {
            return new BoolValue();
        }

        public IEnumValue Create(IEnumValueTemplate template)
        {
            EnumTemplateManager.Singleton.Add(template);
            return new EnumValue(template.TemplateGuid);
        }

        public object CreateTemplate(Type type)
        {
            return typeof(IEnumValueTemplate).IsAssignableFrom(type) ? new EnumValueTemplate() : null;
        }

        public object GetEnumValueTemplate(Guid templateGuid)
        {
            return EnumTemplateManager.Singleton.Get(templateGuid);
        }
    }
}
