// Stand-in for the platform's text list interfaces: a text list that a reference names is gone.
using System;

namespace PELTELOR.ElreVia.TextList
{
    public class TextListNotFoundException : Exception
    {
        public TextListNotFoundException(string stTextListName)
            : base(string.Format("Text list '{0}' not found", stTextListName))
        {
            TextListName = stTextListName;
        }

        public string TextListName { get; private set; }
    }
}
