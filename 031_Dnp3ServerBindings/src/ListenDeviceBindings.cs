namespace Dnp3.Server
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using Protocols;

    /// <summary>
    /// Registers the server's bindings that listen on a port with the port conflict check of the
    /// compile, once every system instance is created.
    /// </summary>
    [SystemInterface("Dnp3.Server.ListenDeviceBindings")]
    [TypeGuid("{3010830c-dd24-4e66-af8c-de19a66a951b}")]
    public class ListenDeviceBindings
    {
        public ListenDeviceBindings()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            var listenDeviceBindings = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreListenDeviceBinding>();
            listenDeviceBindings.Add(typeof(Bindings.Dnp3ServerBinding));
            listenDeviceBindings.Add(typeof(Bindings.ClientConnectedSettingsBinding));
        }
    }
}
