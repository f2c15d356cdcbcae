// A wizard transition taken only when the page is valid.
namespace EvreZo.Inverter.BrilaVia.Model.State_Machine
{
    public class ValidPageTransition : AlwaysPageTransition
    {
        public ValidPageTransition(int taskId, int sourceId, int targetId)
            : base(taskId, sourceId, targetId)
        {
        }

        public override bool Allows(bool sourcePageValid)
        {
            return sourcePageValid;
        }
    }
}
