// Writes the interface version of a profile.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteInterfaceVersionInfoFileAction : WriteTextFileAction
    {
        /// <summary>
        /// Text returns only the version passed in, with nothing added. A null version gives a null
        /// Text.
        /// </summary>
        readonly string _stVersion;

        public WriteInterfaceVersionInfoFileAction(string stFile, string stVersion)
            : base(stFile)
        {
            _stVersion = stVersion;
        }

        protected override string Text
        {
            get { return _stVersion; }
        }
    }
}
