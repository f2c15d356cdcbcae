// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ILStackEntry
    {
        public ILStackEntry(string arg0, string stOperator, string arg2, string arg3, bool arg4)
        {
        }
        public string LastAssign { get; set; }

        public string LastInFixOperator { get; set; }

        public string CurrentLine { get; set; }
    }
}
