namespace Evsatro.DiagramEditor.Plugin.Interface.IoMappings
{
    using System.Collections.Generic;
    using PELTELOR.ElreVia.Core.Components;

    /// <summary>
    /// The list of I/O modules that the controller plug-ins register (by device identification),
    /// kept as the system instance of <see cref="IIoModulesList"/>.
    /// </summary>
    [TypeGuid("{5d0f6a8e-3c1b-4f57-9a0e-2b7c8d41e6f3}")]
    [SystemInterface("Evsatro.DiagramEditor.Plugin.Interface.IoMappings.IIoModulesList")]
    public class IoModulesList : IIoModulesList
    {
        private readonly HashSet<string> _modules = new HashSet<string>();

        public void AddIoModule(string deviceIdentification)
        {
            _modules.Add(deviceIdentification);
        }

        public bool Contains(string deviceIdentification)
        {
            return _modules.Contains(deviceIdentification);
        }
    }
}
