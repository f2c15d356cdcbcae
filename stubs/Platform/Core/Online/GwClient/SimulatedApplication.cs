// Stand-in helper of the simulated devices: an application that a simulated controller holds, by its
// name and state, the ids of its code and data, and the breakpoints set in its code (area, address).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class SimulatedApplication
    {
        public SimulatedApplication(string stName, ApplicationState state)
        {
            Name = stName;
            State = state;
            CodeGuid = Guid.NewGuid();
            DataGuid = Guid.NewGuid();
            Breakpoints = new HashSet<Tuple<ushort, uint>>();
        }

        public Guid CodeGuid { get; set; }

        public Guid DataGuid { get; set; }

        public HashSet<Tuple<ushort, uint>> Breakpoints { get; private set; }

        public string Name { get; private set; }

        public ApplicationState State { get; set; }
    }
}
