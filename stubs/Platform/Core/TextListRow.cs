// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections;

namespace PELTELOR.ElreVia.Core
{
    public class TextListRow
    {
        public TextListRow()
        {
        }
        public ArrayList LanguageTexts { get; set; }

        public string Default { get; set; }

        public bool Changed { get; set; }

        public bool IsEmpty { get; set; }

        public string ID { get; set; }

        public bool Used { get; set; }

        public int Count { get; set; }

        public object Clone()
        {
            throw new NotImplementedException();
        }
    }
}
