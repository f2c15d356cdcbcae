// A text of a text list with the list's name.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class FullyQualifiedTextlistRow
    {
        public FullyQualifiedTextlistRow(string stTextList, string stId, string stText)
        {
            TextList = stTextList;
            Id = stId;
            Text = stText;
        }

        public string TextList { get; private set; }

        public string Id { get; private set; }

        public string Text { get; private set; }
    }
}
