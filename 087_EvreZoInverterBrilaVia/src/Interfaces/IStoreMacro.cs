// A macro offered by the configuration store.
using System;

namespace EvreZo.Inverter.BrilaVia.Interfaces
{
    public interface IStoreMacro
    {
        string Name { get; }
        string ShortDescription { get; }
        string FullDescription { get; }
        Uri Thumbnail { get; }
        Uri Diagram { get; }
        string Price { get; }
        /// <summary>
        /// A link kept as a plain string, unlike Thumbnail and Diagram, which are Uri values; its
        /// form is not checked here.
        /// </summary>
        string ArchiveUrl { get; }
        string ManualUrl { get; }
    }
}
