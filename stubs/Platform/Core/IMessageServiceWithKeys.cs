// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Core
{
    /// <summary>The message service with the keyed messages and prompts of IMessageService3 to 5.</summary>
    public interface IMessageServiceWithKeys : IMessageService5
    {
    }
}
