// Stand-in for the platform (declared from what its callers use): a trend recording object of a project.
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    public interface ITrendRecordingObject : IObject
    {
    }
}
