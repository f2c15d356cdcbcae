// Stand-in helper of the simulated devices: an application that a simulated controller holds, by its
// name and state.
namespace PELTELOR.ElreVia.Core.Online.GwClient
{
    public class SimulatedApplication
    {
        public SimulatedApplication(string stName, ApplicationState state)
        {
            Name = stName;
            State = state;
        }

        public string Name { get; private set; }

        public ApplicationState State { get; set; }
    }
}
