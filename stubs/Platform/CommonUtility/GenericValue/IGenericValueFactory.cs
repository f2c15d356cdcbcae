// Stand-in for the CommonUtility plug-in's generic values: creates the values and the enumeration
// templates of the values.
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public interface IGenericValueFactory
    {
        IGenericValue CreateString();

        IBoolValue CreateBool();

        IEnumValue Create(IEnumValueTemplate template);

        object CreateTemplate(Type type);

        object GetEnumValueTemplate(Guid templateGuid);
    }
}
