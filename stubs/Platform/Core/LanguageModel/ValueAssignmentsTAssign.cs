// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public class ValueAssignmentsTAssign
    {
        public string Content { get; set; }

        public string TextId { get; set; }
    }
}
