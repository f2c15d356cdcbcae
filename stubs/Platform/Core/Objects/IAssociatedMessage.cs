// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IAssociatedMessage
    {
        System.Guid CategoryGuid { get; }

        PELTELOR.ElreVia.Core.Messages.IMessage Message { get; }
    }
}
