namespace PELTELOR.ElreVia.AlarmConfigurationObjects.CodeGeneration
{
    /// <summary>
    /// Packs the cell of an embedded table into an editor position and reads it back: the low byte
    /// stays free for the field of an observation, the attribute (column) is the next byte, the row
    /// identifier the next 32 bits (for attribute rows split into a 16-bit identifier and a 16-bit
    /// value), and the subelement the byte above them.
    /// </summary>
    internal sealed class EditorPositionCalculator : IEditorPositionCalculator
    {
        private const int ATTRIBUTE_SHIFT = 8;
        private const int IDENTIFIER_SHIFT = 16;
        private const int SUBELEMENT_SHIFT = 48;

        EditorPosition IEditorPositionCalculator.CalculateEditorPosition(EmbeddedSubelement subelement, int nSubelementIdentifier, byte byAttributeIdentifier)
        {
            long l = ((long)(byte)subelement << SUBELEMENT_SHIFT)
                | ((long)(uint)nSubelementIdentifier << IDENTIFIER_SHIFT)
                | ((long)byAttributeIdentifier << ATTRIBUTE_SHIFT);
            return (EditorPosition)l;
        }

        /// <summary>
        /// The position of an attribute of a row whose identifier is split into two 16-bit halves.
        /// </summary>
        internal EditorPosition CalculateEditorPosition(EmbeddedSubelement subelement, int nSubelementIdentifier, int nSubelementValue, byte byAttributeIdentifier)
        {
            int nIdentifier = (nSubelementIdentifier & 0xFFFF) | (nSubelementValue << 16);
            return ((IEditorPositionCalculator)this).CalculateEditorPosition(subelement, nIdentifier, byAttributeIdentifier);
        }

        internal void DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement subelement, out int nSubelementIdentifier, out byte byAttributeIdentifier)
        {
            long l = (long)position;
            subelement = (EmbeddedSubelement)(byte)(l >> SUBELEMENT_SHIFT);
            nSubelementIdentifier = (int)(uint)(l >> IDENTIFIER_SHIFT);
            byAttributeIdentifier = (byte)(l >> ATTRIBUTE_SHIFT);
        }

        internal void DetermineEditorPosition(EditorPosition position, out EmbeddedSubelement subelement, out int nSubelementIdentifier, out int nSubelementValue, out byte byAttributeIdentifier)
        {
            int nIdentifier;
            DetermineEditorPosition(position, out subelement, out nIdentifier, out byAttributeIdentifier);
            nSubelementIdentifier = nIdentifier & 0xFFFF;
            nSubelementValue = (int)((uint)nIdentifier >> 16);
        }
    }
}
