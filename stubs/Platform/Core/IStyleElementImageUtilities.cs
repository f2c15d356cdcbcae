// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.Core
{
    public interface IStyleElementImageUtilities
    {
        string GetAdditionalLocalizedEnumValue(string stNodeValue);

        bool AdditionalTypeInfosExist(string stKeyToLookFor, int nProjectHandle, Guid owningObjectGuid);

        string GetDefaultInitValue(string szMemberValue);
    }
}
