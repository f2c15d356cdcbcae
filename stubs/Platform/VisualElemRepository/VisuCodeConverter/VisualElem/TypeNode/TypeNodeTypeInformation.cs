// Stand-in for the platform (declared from what its callers use): the type of a type node of an
// element, handed to the code converter with the library the element comes from.
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class TypeNodeTypeInformation
    {
        public TypeNodeTypeInformation(ITypeNode typeNode, string stLibraryPath)
        {
            TypeNode = typeNode;
            LibraryPath = stLibraryPath;
        }

        public ITypeNode TypeNode { get; private set; }

        public string LibraryPath { get; private set; }
    }
}
