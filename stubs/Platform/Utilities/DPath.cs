// Stand-in for the platform (declared from what its callers use).
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Utilities
{
    public class DPath
    {
        public static DPath Empty { get; set; }

        public static DPath SubPath(DPath path, int i)
        {
            throw new NotImplementedException();
        }

        public static DPath SubPath(DPath pth, int arg1, int arg2)
        {
            throw new NotImplementedException();
        }

        public DPath(string category, char arg1)
        {
        }

        public DPath(object path)
        {
        }

        public DPath()
        {
        }
        public int NumComponents { get; set; }

        public IEnumerable<string> Components { get; set; }

        public string this[int i]
        {
            get { throw new NotImplementedException(); }
            set { throw new NotImplementedException(); }
        }
    }
}
