// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.TargetSettings
{
    public interface ITargetSettings
    {
        ITargetSectionList Sections { get; }

        string GetStringValue(string key, string defaultValue);

        int GetIntValue(string stKeyMaxGVLSize, int maxValue);

        bool GetBoolValue(string stKey, bool bDefaultValue);
    }
}
