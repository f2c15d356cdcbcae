// Stand-in for the platform: how a symbol is accessed at a position (declared, read, written), and in which application.
using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    public class AccessInfo : IAccessInfo2
    {
        public AccessInfo(ISourcePosition position, AccessFlag access, Guid applicationGuid, Guid objectGuid)
        {
            Position = position;
            Access = access;
            ApplicationGuid = applicationGuid;
            ObjectGuid = objectGuid;
        }

        public AccessFlag Access { get; private set; }

        public ISourcePosition Position { get; private set; }

        public Guid ApplicationGuid { get; private set; }

        public Guid ObjectGuid { get; private set; }
    }
}
