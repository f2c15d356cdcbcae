namespace PELTELOR.ElreVia.NWLObject
{
    /// <summary>
    /// A position inside a network list: the element code in the upper two bytes of the 48 bit
    /// position id, the item id in the lower four (PositionHelper puts the offset in the element
    /// above them).
    /// </summary>
    internal static class NWLElementPosition
    {
        const long ID_MASK = 0xFFFFFFFFL;
        const long ELEMENT_MASK = 0xFFFF00000000L;

        /// <summary>The whole item (an operand's text, a box's type).</summary>
        public const long Full = 0L;

        /// <summary>A network (its title).</summary>
        public const long Network = 0x100000000000L;

        /// <summary>The field of the item in the element that owns it (an input pin of a box).</summary>
        public const long OwnerField = 0x400000000000L;

        /// <summary>The item as a part of the network panel.</summary>
        public const long PanelItem = 0x500000000000L;

        /// <summary>The EN or ENO assignment of a box.</summary>
        public const long EnParam = 0xC00000000000L;

        public static long Combine(long id, long lElementPosition)
        {
            return (id & ID_MASK) | (lElementPosition & ELEMENT_MASK);
        }

        public static void Split(long nOffsetInPosition, out long nObjId, out long nElement)
        {
            nObjId = nOffsetInPosition & ID_MASK;
            nElement = nOffsetInPosition & ELEMENT_MASK;
        }
    }
}
