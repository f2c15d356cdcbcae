// Stand-in for the CommonUtility plug-in's generic values: string, BOOL and enumeration values that
// keep their IEC text and are saved with the objects that hold them. An enumeration template is
// registered under its guid when a value is created from it.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public class GenericValueFactory : IGenericValueFactory
    {
        static readonly Dictionary<Guid, IEnumValueTemplate> s_templates = new Dictionary<Guid, IEnumValueTemplate>();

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
            lock (s_templates)
                s_templates[template.TemplateGuid] = template;
            return new EnumValue(template.TemplateGuid);
        }

        public object CreateTemplate(Type type)
        {
            return typeof(IEnumValueTemplate).IsAssignableFrom(type) ? new EnumValueTemplate() : null;
        }

        public object GetEnumValueTemplate(Guid templateGuid)
        {
            IEnumValueTemplate template;
            lock (s_templates)
                s_templates.TryGetValue(templateGuid, out template);
            return template;
        }
    }
}
