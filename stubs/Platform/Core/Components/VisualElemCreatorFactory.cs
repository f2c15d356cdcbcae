// Stand-in for the platform (declared from what its callers use): the factory of the visual element
// creators (a plug-in that this repo does not hold).
namespace PELTELOR.ElreVia.Core.Components
{
    public class VisualElemCreatorFactory : PELTELOR.ElreVia.VisualElem.IVisualElemCreatorFactory
    {
        public VisualElemCreatorFactory()
        {
        }

        public PELTELOR.ElreVia.VisualElem.IVisualElemCreator CreateInstance(object stElementTypeName)
        {
            throw new System.NotImplementedException();
        }
    }
}
