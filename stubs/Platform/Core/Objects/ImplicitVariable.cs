// Stand-in for the platform: a hidden variable that the code of a network needs (a pending result, a branch).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class ImplicitVariable
    {
        public ImplicitVariable(string stName, long id, int nIndex)
        {
            Name = stName;
            Id = id;
            Index = nIndex;
        }

        public string Name { get; private set; }

        /// <summary>The element that needs it and which of its variables it is.</summary>
        public long Id { get; private set; }

        public int Index { get; private set; }
    }
}
