// Loads the libraries of a content's
// elements (with the placeholders of the installation defined) that no open project holds yet,
// so that their signatures can be read; Undo leaves them loaded, as the loader keeps them.
using System;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LoadNeededLibrariesAction : IUndoAction
    {
        private readonly IRepositoryContent2 _content;
        private readonly LibraryPlaceholderDefinitions _placeholders;

        public LoadNeededLibrariesAction(IRepositoryContent2 content, LibraryPlaceholderDefinitions placeholders)
        {
            _content = content;
            _placeholders = placeholders;
        }

        public object Redo()
        {
            using (new DuringInstallationHelper(_placeholders))
            {
                foreach (IVisualElementIdentification element in _content.Elements)
                {
                    int nHandle;
                    if (Utilities.ProjectHandleIfOpened(element.InstallationLibrary, out nHandle))
                        continue;
                    IManagedLibrary library = Utilities.FindLibraryByDisplayName(element.InstallationLibrary);
                    if (library == null)
                        throw new VisualElementRepositoryElementNotFoundException(element.InstallationLibrary);
                    Exception exc = APEnvironment.LibraryLoader.TryLoadLibrary(library, APEnvironment.ManagedLibraryMgr.GetFilePath(library), null, false);
                    if (exc != null)
                        throw exc;
                }
            }
            return _content;
        }

        public object Undo()
        {
            return _content;
        }

        public void Finish()
        {
        }
    }
}
