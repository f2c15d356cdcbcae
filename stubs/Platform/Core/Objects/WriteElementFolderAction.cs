// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class WriteElementFolderAction
    {
        public WriteElementFolderAction(string profileRootPath, PELTELOR.ElreVia.VisualElemRepository.IVisualElementIdentification elemInfo, PELTELOR.ElreVia.Core.Objects.UndoManager undoMan)
        {
        }
    }
}
