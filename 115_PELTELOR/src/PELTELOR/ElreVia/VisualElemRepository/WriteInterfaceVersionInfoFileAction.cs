// Part 115's own class, missing from the first commit: writes the interface version of a profile.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteInterfaceVersionInfoFileAction : WriteTextFileAction
    {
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
