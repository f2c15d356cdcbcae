// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core
{
    public class CustomPGModel
    {
        public CustomPGModel()
        {
        }
        public object PG { get; set; }

        public string Error { get; set; }

        public event System.EventHandler<System.ComponentModel.PropertyChangedEventArgs> PropertyChanged;

        public bool LocalDevice { get; set; }

        public bool Tx { get; set; }
    }
}
