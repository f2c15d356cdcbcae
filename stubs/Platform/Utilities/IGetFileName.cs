// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public interface IGetFileName
    {
        System.Collections.Generic.IEnumerable<string> GetLanguages { get; }

        string GetFileName(string name, string language);
    }
}
