// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Utilities
{
    public interface IInputAssistantTarget2 : IInputAssistantTarget
    {
        Guid InputAssistantGuid { get; }
    }
}
