// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage2 : PELTELOR.ElreVia.Core.Messages.IMessage
    {
        System.Drawing.Color FontColor { get; }
    }
}
