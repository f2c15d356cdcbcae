/*
 * Builds language file bytes from one language's strings, its fixed and soft string counts, the
 * device version and the drive customization signature.
 */
using System;

namespace EvreZo.Common.CustomLanguages
{
    public interface ILanguageFileGenerator
    {
        byte[] CreateLanguageFileBytes(ILanguageStringCollection languageStringCollection, ushort fixedStringCount, ushort softStringCount, Version deviceVersion, uint driveCustomizationSignature);
    }
}
