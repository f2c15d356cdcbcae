// Stand-in for the platform's generic interface extension provider: the base to which editors
// and objects hand the generic events of their IGenericInterfaceExtensionProvider. It keeps the
// handlers attached to each event and calls them when the event is raised; it offers no
// functions of its own.
using System;
using System.Collections.Generic;
using System.Xml;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core
{
    [TypeGuid("{BB638AD5-B61D-4e5e-AF2A-C68E0100BFEB}")]
    public class GenericInterfaceExtensionProvider : IGenericInterfaceExtensionProvider
    {
        private readonly Dictionary<string, GenericEventDelegate> _handlers = new Dictionary<string, GenericEventDelegate>();

        public void AttachToEvent(string stEvent, GenericEventDelegate callback)
        {
            GenericEventDelegate handlers;
            _handlers.TryGetValue(stEvent, out handlers);
            _handlers[stEvent] = handlers + callback;
        }

        public void DetachFromEvent(string stEvent, GenericEventDelegate callback)
        {
            GenericEventDelegate handlers;
            if (_handlers.TryGetValue(stEvent, out handlers))
                _handlers[stEvent] = handlers - callback;
        }

        public void RaiseEvent(string stEvent, XmlDocument eventData)
        {
            GenericEventDelegate handlers;
            if (_handlers.TryGetValue(stEvent, out handlers) && handlers != null)
                handlers(stEvent, eventData);
        }

        public bool IsFunctionAvailable(string stFunction)
        {
            return false;
        }

        public XmlDocument CallFunction(string stFunction, XmlDocument functionData)
        {
            throw new NotSupportedException("No generic function " + stFunction);
        }
    }
}
