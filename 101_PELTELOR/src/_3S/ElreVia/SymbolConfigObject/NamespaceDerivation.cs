/*
 * Resolves the namespaces of a library id relative to the parent object of a given meta object.
 * The work is delegated to a namespace builder that is chosen once, in the constructor, by
 * checking the compiler version. The single-argument overload always checks versions. The explicit
 * INamespaceDerivation3 member forwards to the internal method, so its list is returned as an
 * enumerable.
 */
namespace PELTELOR.ElreVia.SymbolConfigObject
{
  using System.Collections;
  using PELTELOR.ElreVia.Core.Objects;
  using PELTELOR.ElreVia.Utilities;
  using PELTELOR.ElreVia.Core;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.LibManObject;
  using System.Collections.Generic;

  public sealed class NamespaceDerivation : INamespaceDerivation3
  {
    private readonly INamespaceBuilder _nsBuilder;

    /// <summary>
    /// The builder is fixed at construction; only the newer builder also receives the project
    /// handle, and later version changes do not replace it.
    /// </summary>
    internal NamespaceDerivation(IMetaObject mo)
    {
      if (CompilerVersions.GE_V35_1)
        _nsBuilder = new NamespaceBuilder(mo.ProjectHandle, mo.ParentObjectGuid);
      else
        _nsBuilder = new NamespaceBuilder_Before351(mo.ParentObjectGuid);
    }

    #region INamespaceDerivation Members

    public string[] GetNamespace(string stLibId)
    {
      return (GetNamespace(stLibId,true));
    }

    #endregion

    #region INamespaceDerivation2 Members

    public string[] GetNamespace(string stLibId, bool bCheckVersion)
    {
      // A null or empty id returns an empty array without consulting the builder.
      if (string.IsNullOrEmpty(stLibId))
        return(new string[0]);
      return (_nsBuilder.GetNamespaceFromLibraryIdAsArray(stLibId,bCheckVersion));
    }

    #endregion

    #region
    internal List<string[]> GetAllNameSpacesShortestFirst(string stLibId)
    {
      return (_nsBuilder.GetAllNameSpacesShortestFirst(stLibId));
    }
    #endregion

    #region INamespaceDerivation3 Members

    /// <summary>
    /// Explicit implementation, so interface callers receive the internal List typed as
    /// IEnumerable.
    /// </summary>
    IEnumerable<string[]> INamespaceDerivation3.GetAllNameSpacesShortestFirst(string stLibId)
    {
      return (GetAllNameSpacesShortestFirst(stLibId));
    }

    #endregion
  }
}
