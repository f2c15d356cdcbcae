// A wizard transition taken whatever the state of the page.
namespace EvreZo.Inverter.BrilaVia.Model.State_Machine
{
    public class AlwaysPageTransition : IPageTransition
    {
        public AlwaysPageTransition(int taskId, int sourceId, int targetId)
        {
            TaskId = taskId;
            SourceId = sourceId;
            TargetId = targetId;
        }

        public int TaskId { get; }
        public int SourceId { get; }
        public int TargetId { get; }

        public virtual bool Allows(bool sourcePageValid)
        {
            return true;
        }
    }
}
