// Writes the time stamp (ticks) of a profile, read back with long.Parse.
namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class WriteTimeStampFileAction : WriteTextFileAction
    {
        readonly long _lTicks;

        public WriteTimeStampFileAction(string stFile, long lTicks)
            : base(stFile)
        {
            _lTicks = lTicks;
        }

        protected override string Text
        {
            get { return _lTicks.ToString(System.Globalization.CultureInfo.InvariantCulture); }
        }
    }
}
