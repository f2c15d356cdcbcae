/*
 * Contract for creators that fill themselves from a GenericVisualElem.
 */
namespace PELTELOR.ElreVia.VisualElem.ElementCreation.Elements.Common
{
    internal interface ICreatorFillingFromElement
    {
        void Fill(GenericVisualElem elem);
    }
}
