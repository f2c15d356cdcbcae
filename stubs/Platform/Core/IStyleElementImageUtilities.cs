// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IStyleElementImageUtilities
    {
        string GetAdditionalLocalizedEnumValue(string stNodeValue);

        bool AdditionalTypeInfosExist(string stKeyToLookFor, int nProjectHandle, System.Guid owningObjectGuid);

        string GetDefaultInitValue(string szMemberValue);
    }
}
