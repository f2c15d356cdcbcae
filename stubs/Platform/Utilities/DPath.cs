// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Utilities
{
    public class DPath
    {
        public static PELTELOR.ElreVia.Utilities.DPath Empty { get; set; }

        public static PELTELOR.ElreVia.Utilities.DPath SubPath(PELTELOR.ElreVia.Utilities.DPath path, int i)
        {
            throw new System.NotImplementedException();
        }

        public static PELTELOR.ElreVia.Utilities.DPath SubPath(PELTELOR.ElreVia.Utilities.DPath pth, int arg1, int arg2)
        {
            throw new System.NotImplementedException();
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

        public System.Collections.Generic.IEnumerable<string> Components { get; set; }

        public string this[int i]
        {
            get { throw new System.NotImplementedException(); }
            set { throw new System.NotImplementedException(); }
        }
    }
}
