/*
 * Hooks persistence code generation into the language model manager's late-language-model event
 * for as long as the object lives. Dispose unhooks it.
 */
namespace PELTELOR.ElreVia.Composer
{
	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.LanguageModel;

	internal class PersistenceEventHook : System.IDisposable
	{
		public PersistenceEventHook()
		{
			SystemInstances.LanguageModelMgr.AddLateLanguageModel += AddLateLanguageModel;
		}

		public void Dispose()
		{
			SystemInstances.LanguageModelMgr.AddLateLanguageModel -= AddLateLanguageModel;
		}

		private static void AddLateLanguageModel(object sender, AddLanguageModelEventArgs e) 
		{
			// An empty result adds nothing. Otherwise the generated code joins the language models
			// of that application.
			string stLang = Persistence.CreateCodeForApp(e.ApplicationGuid);
			if (stLang != "")
				e.LanguageModelList.AddLanguageModel(stLang);
		}
	}
}
