// How the libraries of a visualization
// profile go into the library managers of a project (as placeholders, or as managed libraries).
using System;
using System.Text;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.VisualElemRepository.Profiles;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    public class LibraryUtils
    {
        /// <summary>The main element library and the placeholder replacements go into projects; the other
        /// element libraries come with them as their dependencies.</summary>
        public static bool LibraryToInsert(SingleLibraryInformation sli)
        {
            return sli.UsageType == VisuLibraryUsage.MainElementLibrary || sli.UsageType == VisuLibraryUsage.PlaceholderReplacementLibrary;
        }

        /// <summary>Adds the library as a placeholder (its title) resolving to it, unless the library
        /// manager holds that placeholder already; tells whether it did.</summary>
        public static bool AddLibraryAsPlaceholder(ILibManObject libman, SingleLibraryInformation sli, bool bSystemLibrary)
        {
            foreach (ILibManItem item in libman.GetAllLibraries(false))
            {
                IPlaceholderLibManItem placeholder = item as IPlaceholderLibManItem;
                if (placeholder != null && string.Equals(placeholder.PlaceholderName, sli.PlaceholderName, StringComparison.OrdinalIgnoreCase))
                    return true;
            }
            libman.Add(((ILibManObject3)libman).CreatePlaceholderLibManItem(sli.PlaceholderName, sli.DisplayName, -1L));
            return false;
        }

        /// <summary>Adds the library of that display name as a managed library, unless it stands there already.</summary>
        public static void AddManagedLibrary(ILibManObject libman, string stLibraryName, bool bSystemLibrary)
        {
            foreach (ILibManItem item in libman.GetAllLibraries(false))
            {
                IManagedLibManItem managed = item as IManagedLibManItem;
                if (managed != null && string.Equals(managed.Name, stLibraryName, StringComparison.OrdinalIgnoreCase))
                    return;
            }
            libman.Add(((ILibManObject2)libman).CreateManagedLibManItem(stLibraryName, -1L));
        }

        /// <summary>The library manager below the parent (Guid.Empty: the project's own), added when there is none.</summary>
        public static void AssureLibraryManager(int nProjectHandle, Guid gdParent, out Guid gdLibMan)
        {
            Guid[] candidates = gdParent == Guid.Empty
                ? APEnvironment.ObjectMgr.GetAllObjects(nProjectHandle)
                : APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdParent).SubObjectGuids;
            foreach (Guid guid in candidates)
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, guid);
                if (stub.ParentObjectGuid == gdParent && typeof(ILibManObject).IsAssignableFrom(stub.ObjectType))
                {
                    gdLibMan = guid;
                    return;
                }
            }
            IObjectFactory factory = APEnvironment.CreateLibManObjectFactory();
            gdLibMan = APEnvironment.ObjectMgr.AddObject(nProjectHandle, gdParent, Guid.NewGuid(), factory.Create(), factory.ObjectBaseName, -1);
        }

        /// <summary>The namespace of a library's title: the title with what is no identifier character as '_'.</summary>
        public static string LibraryNamespaceFromLibTitle(string stTitle)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in stTitle ?? string.Empty)
                sb.Append(char.IsLetterOrDigit(c) || c == '_' ? c : '_');
            return sb.ToString();
        }
    }
}
