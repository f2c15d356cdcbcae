/*
 * Reads translations from drive customization XML supplied by an IDriveCustomizationXmlProvider,
 * and exposes a signature for that customization.
 */
using System.Collections.Generic;

namespace EvreZo.Common.CustomLanguages
{
    public interface IDriveCustomizationStringReader
    {
        uint DriveCustomizationSignature { get; }

        IEnumerable<ITranslation> GetStringsFromDriveCustomization(IDriveCustomizationXmlProvider driveCustomizationXmlProvider);
    }
}
