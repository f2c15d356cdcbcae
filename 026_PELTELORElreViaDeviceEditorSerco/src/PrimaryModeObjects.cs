namespace PELTELOR.ElreVia.DeviceEditorSercos3
{
    /// <summary>
    /// An entry of the primary operation mode list: the mode number and its text.
    /// </summary>
    public class PrimaryModeObjects
    {
        private uint _uiMode;
        private string _stText;

        public PrimaryModeObjects(uint uiMode, string stText)
        {
            _uiMode = uiMode;
            _stText = stText;
        }

        public uint Mode
        {
            get { return _uiMode; }
        }

        public override string ToString()
        {
            return _stText;
        }
    }
}
