/*
 * Contract for storing and looking up identifier information by an access path string.
 */
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase.CommonInterfaces
{
    public interface IPerformanceBuffer
    {
        IIdentifierInfo GetStoredIdentifierInfo(string accessPath);

        void StoreIdentifierInfo(string accessPath, IIdentifierInfo identifierInfo);
    }
}
