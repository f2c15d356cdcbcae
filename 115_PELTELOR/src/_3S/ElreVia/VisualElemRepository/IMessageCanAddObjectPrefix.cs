using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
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
