/*
 * Picks the byte order for binary recipe files from the code generator of the application's
 * reference compile context. It returns big-endian when the generator reports Motorola byte order
 * and little-endian otherwise, and raises RecipesFileException when the context or code generator
 * is missing.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.RecipeManObject
{
  internal static class BinaryRecipesUtils
  {
    public static ByteOrder GetByteOrderCheckForReferenceInfo(Guid gdApplication)
    {
      ICompileContext compileContext = (ICompileContext)APEnvironment.LanguageModelMgr
        .GetReferenceContextIfAvailable(gdApplication);
      if (compileContext == null)
        throw new RecipesFileException(Strings.BinaryFileFormat_DownloadInformationRequired_Error);
      if (compileContext.Codegenerator == null)
        throw new RecipesFileException("No codegenerator available");
      if (!compileContext.Codegenerator.MotorolaByteOrder)
        return ByteOrder.LittleEndian;
      else
        return ByteOrder.BigEndian;
    }
  }
}
