// Stand-in for Telerik.Windows.Diagrams.Core.ILink (Telerik's diagrams): a connection of two items.
namespace Telerik.Windows.Diagrams.Core
{
    public interface ILink
    {
        object Source { get; set; }

        object Target { get; set; }
    }
}
