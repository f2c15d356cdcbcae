namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// An IDN of a possible value; its instance may still have to be set.
    /// </summary>
    public class PossibleValueAsEIDN
    {
        public EIDN eidn = new EIDN();
        public bool bInstanceNeeded;
    }
}
