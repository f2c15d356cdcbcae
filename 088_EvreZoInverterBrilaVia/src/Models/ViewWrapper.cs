/*
 * Holds a view together with a factory GUID, as two settable properties.
 */
using PELTELOR.ElreVia.Core.Views;
using System;

namespace EvreZo.Inverter.BrilaVia.Models
{
    internal class ViewWrapper
    {
        public Guid FactoryGuid { get; set; }
        public IView View { get; set; }
    }
}
