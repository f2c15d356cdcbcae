// Stand-in for the platform (declared from what its callers use).
using System;
using System.ComponentModel;

namespace PELTELOR.ElreVia.Core
{
    public class CustomPGModel
    {
        public CustomPGModel()
        {
        }
        public object PG { get; set; }

        public string Error { get; set; }

        public event EventHandler<PropertyChangedEventArgs> PropertyChanged;

        public bool LocalDevice { get; set; }

        public bool Tx { get; set; }
    }
}
