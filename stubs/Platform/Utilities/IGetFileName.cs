// Stand-in for the platform (declared from what its callers use).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IGetFileName
    {
        IEnumerable<string> GetLanguages { get; }

        string GetFileName(string name, string language);
    }
}
