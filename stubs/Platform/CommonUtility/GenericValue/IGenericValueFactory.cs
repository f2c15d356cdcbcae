// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.CommonUtility.GenericValue
{
    public interface IGenericValueFactory
    {
        PELTELOR.ElreVia.Core.Components.IEnumValue CreateString();

        PELTELOR.ElreVia.Core.Components.IEnumValue CreateBool();

        PELTELOR.ElreVia.Core.Components.IEnumValue Create(PELTELOR.ElreVia.CommonUtility.GenericValue.IEnumValueTemplate template);

        object CreateTemplate(System.Type arg0);

        object GetEnumValueTemplate(System.Guid gUID_ENUMTEMPLATE_MONITORING);
    }
}
