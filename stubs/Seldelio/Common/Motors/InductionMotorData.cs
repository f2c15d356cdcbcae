// Stand-in for Seldelio.Common.Motors.InductionMotorData (the drive maker's library): the name
// plate of an induction motor of the motor database, its values as written there.
namespace Seldelio.Common.Motors
{
    public class InductionMotorData
    {
        public string Name { get; set; }
        public string Current { get; set; }
        public string Frequency { get; set; }
        public string HP { get; set; }
        public string PowerFactor { get; set; }
        public string Power { get; set; }
        public string Speed { get; set; }
        public string Voltage { get; set; }
    }
}
