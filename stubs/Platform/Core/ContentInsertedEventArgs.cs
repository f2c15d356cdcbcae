// Stand-in for the platform's syntax editor: the line change of an insert, with the count of lines
// it spans.
namespace PELTELOR.ElreVia.Core
{
    public class ContentInsertedEventArgs : LineChangeCommittedEventArgs
    {
        public int LineCount { get; set; }
    }
}
