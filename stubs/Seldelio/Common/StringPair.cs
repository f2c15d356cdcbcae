// Stand-in for Seldelio.Common.stringPair (the drive maker's library): a line of the about box.
namespace Seldelio.Common
{
    public class stringPair
    {
        public string Message { get; set; }

        public string Detail { get; set; }
    }
}
