using _3S.ElreVia.Core.Messages;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.VisualElemRepository
{
    /// <summary>interface for defining a Message which will be shown in the IDE message window. </summary>
    internal interface IMessageCanAddObjectPrefix
    {
        /// <summary>
        /// Prefixes the message with its object when that object can be determined.
        /// </summary>
        void PrefixIfPossible();
    }
}
