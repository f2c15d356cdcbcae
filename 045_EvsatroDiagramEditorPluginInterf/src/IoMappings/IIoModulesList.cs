/*
 * Contract for recording I/O modules by device identification and checking membership.
 */
namespace Evsatro.DiagramEditor.Plugin.Interface.IoMappings
{
    public interface IIoModulesList
    {
        void AddIoModule(string deviceIdentification);

        bool Contains(string deviceIdentification);
    }
}
