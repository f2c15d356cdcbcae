// Stand-in for the platform (declared from what its callers use).
using System;
using System.Globalization;

namespace PELTELOR.ElreVia.ProjectInfoObject
{
    public interface ILibraryCategory
    {
        IVersion Version { get; }

        string DefaultName { get; }

        Guid ParentCategoryId { get; }

        Guid Id { get; }

        string GetLocalizedName(CultureInfo cultureInfo, bool arg1);
    }
}
