// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Logging
{
    public interface ILoggerTextTranslator2 : ILoggerTextTranslator
    {
        string GetTranslatedLoggerText(string component, uint infoId, string value, string arg3);
    }
}
