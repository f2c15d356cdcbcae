// A rule of the wizard: from a page of a task to another page.
namespace EvreZo.Inverter.BrilaVia.Model.State_Machine
{
    public interface IPageTransition
    {
        int TaskId { get; }
        int SourceId { get; }
        int TargetId { get; }
        bool Allows(bool sourcePageValid);
    }
}
