// Writes the format version of a
// repository as "major.minor", read back by VersionInfo.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteFormatInfoFileAction : WriteTextFileAction
    {
        readonly int _iMajor;
        readonly int _iMinor;

        public WriteFormatInfoFileAction(string stFile, int iMajor, int iMinor)
            : base(stFile)
        {
            _iMajor = iMajor;
            _iMinor = iMinor;
        }

        protected override string Text
        {
            get { return _iMajor + "." + _iMinor; }
        }
    }
}
