// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Logging
{
    public interface ILoggerTextTranslator
    {
        string GetTranslatedLoggerText(string name, uint infoID, string description);

        void Dispose();
    }
}
