// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Online
{
    public class MinMaxOnlineVariable
    {
        public PELTELOR.ElreVia.Core.LanguageModel.TypeClass TypeClass { get; set; }

        public object Expression { get; set; }

        public bool Configured { get; set; }

        public string CheckForFatalError(string arg0)
        {
            throw new System.NotImplementedException();
        }
        public object Value { get; set; }

        public PELTELOR.ElreVia.Core.Online.VarRefState State { get; set; }
    }
}
