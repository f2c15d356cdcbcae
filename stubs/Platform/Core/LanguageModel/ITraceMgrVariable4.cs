// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ITraceMgrVariable4 : ITraceMgrVariable3
    {
        string DescriptionTextID { get; set; }

        string AttachedYAxis { get; set; }

        bool DisplayVariableName { get; set; }

        bool Enabled { get; }
    }
}
