// Gives a repository content (a copy of a
// profile's content) its new elements; Undo gives it the elements of the content it copies.

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class AssignElementsToContentAction : AssignGenericAction<IVisualElementIdentification[]>
    {
        public AssignElementsToContentAction(RepositoryContent content, RepositoryContent originalContent, IVisualElementIdentification[] newElements, IVisualElementIdentification[] originalElements)
            : base(content, originalElements, newElements, (c, elements) => c.Elements = elements)
        {
        }
    }
}
