// Stand-in for the platform: the texts of address modes, compared with a node's address text.
namespace PELTELOR.ElreVia.Core.Online
{
    public static class AddressMode
    {
        public const string UNRESOLVED_ADDRESS = "<unresolved>";
    }
}
