/*
 * Tests whether a pointer value lies in a section and reads the bytes behind it.
 */
namespace PELTELOR.ElreVia.CoreDump
{
    internal interface IIECPointerDestination
    {
        bool IsPointerInsideSection(object pointerValue);

        byte[] DeRefPointer(object pointerValue, int offset, int size);
    }
}
