// Stand-in for the platform (declared from what its callers use).
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
    public class MinMaxOnlineVariable
    {
        public TypeClass TypeClass { get; set; }

        public string Expression { get; set; }

        public bool Configured { get; set; }

        public string CheckForFatalError(string messagePrefix)
        {
            throw new NotImplementedException();
        }
        public object Value { get; set; }

        public VarRefState State { get; set; }
    }
}
