namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    public class PossibleValueAsEIDN
    {
        public PossibleValueAsEIDN()
        {
        }
        public object eidn { get; set; }

        public bool bInstanceNeeded { get; set; }
    }
}
