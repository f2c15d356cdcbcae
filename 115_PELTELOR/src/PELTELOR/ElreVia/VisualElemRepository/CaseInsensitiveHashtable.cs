// A hashtable whose string keys are
// compared ignoring case.
using System;
using System.Collections;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class CaseInsensitiveHashtable : Hashtable
    {
        public CaseInsensitiveHashtable()
            : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
