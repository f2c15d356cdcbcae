/*
 * Declares combinable 64-bit code generation flags.
 */
using System;

namespace PELTELOR.ElreVia.VisualElemRepository.VisuCodeConverter
{
    [Flags]
    public enum VisuConversionFlags : long
    {
        GenerateVisualElementFactory = 0x1000000000,
        GenerateVisualizationInstance = 0x2000000000,
        GeneratePaintResult = 0x4000000000,

        /// <summary>
        /// Holds the three named bits (0x4000000000 equals GeneratePaintResult) plus three low bits
        /// that have no named member.
        /// </summary>
        GenerateAllPublicAccess = GenerateVisualElementFactory | GenerateVisualizationInstance | 0x4000000000 | 0x800 | 0x100 | 0x10,
    }
}
