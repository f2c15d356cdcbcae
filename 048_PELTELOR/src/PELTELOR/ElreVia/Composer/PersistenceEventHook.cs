/*
 * Subscribes to the language model manager's late-language-model event while alive. On each event
 * it generates persistence code for the event's application and adds it as an extra language model
 * unless it is empty.
 */
namespace PELTELOR.ElreVia.Composer
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using System;

    internal class PersistenceEventHook : IDisposable
    {
        public PersistenceEventHook()
        {
            SystemInstances.LanguageModelMgr.AddLateLanguageModel += new AddLanguageModelEventHandler(AddLateLanguageModel);
        }

        public void Dispose()
        {
            // Removal works with a new delegate because delegates to the same static method
            // compare equal.
            SystemInstances.LanguageModelMgr.AddLateLanguageModel -= new AddLanguageModelEventHandler(AddLateLanguageModel);
        }

        private static void AddLateLanguageModel(object sender, AddLanguageModelEventArgs e)
        {
            string st = Persistence.CreateCodeForApp(e.ApplicationGuid);
            if (st != "")
            {
                e.LanguageModelList.AddLanguageModel(st);
            }
        }
    }
}
