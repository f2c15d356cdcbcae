// Part 115's own class, missing from the first commit: the message category of the visual
// element repository's messages.
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal class VisualElementRepositoryMessageCategory : IMessageCategory
    {
        public static readonly VisualElementRepositoryMessageCategory Singleton = new VisualElementRepositoryMessageCategory();

        public string Text
        {
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualElementRepositoryMessageCategory"); }
        }
    }
}
