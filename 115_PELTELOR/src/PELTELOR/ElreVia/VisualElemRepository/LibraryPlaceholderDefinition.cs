// A library placeholder and the library
// (display name) it resolves to while elements are installed.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LibraryPlaceholderDefinition
    {
        public LibraryPlaceholderDefinition(string stPlaceholder, string stResolution)
        {
            Placeholder = stPlaceholder;
            Resolution = stResolution;
        }

        public string Placeholder { get; private set; }

        public string Resolution { get; private set; }
    }
}
