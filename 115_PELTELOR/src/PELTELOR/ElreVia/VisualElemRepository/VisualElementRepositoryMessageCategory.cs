// The message category of the visual
// element repository's messages.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    [TypeGuid("{5B0E2C71-4A9D-4F3E-8C61-2D7A9E4B1F08}")]
    internal class VisualElementRepositoryMessageCategory : IMessageCategory
    {
        /// <summary>
        /// The category holds no state, so one shared instance serves all messages of the
        /// repository.
        /// </summary>
        public static readonly VisualElementRepositoryMessageCategory Singleton = new VisualElementRepositoryMessageCategory();

        public string Text
        {
            // The text is fetched from the resource manager on every read, not cached, using the
            // key "VisualElementRepositoryMessageCategory" in the Strings resources.
            get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "VisualElementRepositoryMessageCategory"); }
        }
    }
}
