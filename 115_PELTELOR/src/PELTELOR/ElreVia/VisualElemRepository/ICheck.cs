// The result of a check, as messages.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal interface ICheck
    {
        IEnumerable<IMessage> GetResultingMessages();
    }
}
