// Stand-in for Seldelio.Common.Motors.PermanentMagnetMotorData (the drive maker's library): the
// data of a permanent magnet motor of the motor database, its values as written there.
namespace Seldelio.Common.Motors
{
    public class PermanentMagnetMotorData
    {
        public string Name { get; set; }
        public string BackEmf { get; set; }
        public string Inertia { get; set; }
        public string KT { get; set; }
        public string MaxCurrent { get; set; }
        public string MaxMechanicalSpeed { get; set; }
        public string Poles { get; set; }
        public string RatedCurrent { get; set; }
        public string RatedTorque { get; set; }
        public string StatorInductance { get; set; }
        public string StatorResistance { get; set; }
        public string ThermalTC { get; set; }
    }
}
