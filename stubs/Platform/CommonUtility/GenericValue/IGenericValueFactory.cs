// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public interface IGenericValueFactory
    {
        IEnumValue CreateString();

        IEnumValue CreateBool();

        IEnumValue Create(IEnumValueTemplate template);

        object CreateTemplate(Type arg0);

        object GetEnumValueTemplate(Guid gUID_ENUMTEMPLATE_MONITORING);
    }
}
