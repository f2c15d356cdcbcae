// Stand-in for the platform (declared from what its callers use).
using System.Drawing;

namespace PELTELOR.ElreVia.Core.Messages
{
    public interface IMessage2 : IMessage
    {
        Color FontColor { get; }
    }
}
