// Stand-in for the platform's message service: a prompt with the message alone, which the user
// only acknowledges.
namespace PELTELOR.ElreVia.Core
{
    public static class MessageServiceExtensions
    {
        public static void Prompt(this IMessageService messageService, string stMessage)
        {
            messageService.Prompt(stMessage, PromptChoice.OK, PromptResult.OK);
        }
    }
}
