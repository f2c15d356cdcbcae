namespace Iec104.Server
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using Protocols;

    /// <summary>
    /// Registers the server's bindings that listen on a port with the port conflict check of the
    /// compile, once every system instance is created.
    /// </summary>
    [SystemInterface("Iec104.Server.ListenDeviceBindings")]
    [TypeGuid("{5a085261-449e-479b-9907-d924c07e5cf0}")]
    public class ListenDeviceBindings
    {
        public ListenDeviceBindings()
        {
            ComponentManager.Singleton.AllSystemInstancesCreated += this.OnAllSystemInstancesCreated;
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            var listenDeviceBindings = ComponentManager.Singleton.InstanceFactory.GetSystemInstance<IStoreListenDeviceBinding>();
            listenDeviceBindings.Add(typeof(Bindings.Iec104ServerBinding));
            listenDeviceBindings.Add(typeof(Bindings.ClientConnectedSettingsBinding));
        }
    }
}
