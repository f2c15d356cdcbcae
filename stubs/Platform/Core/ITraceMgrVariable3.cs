// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface ITraceMgrVariable3 : PELTELOR.ElreVia.Core.ITraceMgrVariable2
    {
        string VisibilityVariableName { get; set; }

        System.Collections.Generic.List<ulong> TimeStampBuffer { get; }

        PELTELOR.ElreVia.Core.IValueBuffer ValueBuffer { get; }

        PELTELOR.ElreVia.Core.Online.ITraceMgrInfo tmiVariableInfo { get; }
    }
}
