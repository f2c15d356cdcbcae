// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public interface IProjectSource
    {
        PELTELOR.ElreVia.Core.Objects.IFlags Flags { get; }

        bool HasUntakenObjects { get; }

        System.Collections.Generic.IEnumerable<PELTELOR.ElreVia.Core.IProjectSourceNode> RootObjects { get; }

        event System.EventHandler<PELTELOR.ElreVia.Core.Objects.ObjectTakeOverRequiredEventArgs> ObjectTakeOverRequired;

        void Dispose();

        bool PushOneUntakenObject();

        object this[System.Guid orphanGuid] { get; }
    }
}
