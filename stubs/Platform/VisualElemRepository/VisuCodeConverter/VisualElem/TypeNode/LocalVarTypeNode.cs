// Stand-in for the platform (declared from what its callers use).
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter.VisualElem.TypeNode
{
    public class LocalVarTypeNode
    {
        public string GetObjectCast(string arg0)
        {
            throw new NotImplementedException();
        }
    }
}
