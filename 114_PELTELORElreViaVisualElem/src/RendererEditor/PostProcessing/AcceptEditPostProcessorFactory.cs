/*
 * Picks the post-processor that runs after an application or data source edit is accepted, based
 * on the editor type and the kind of visual element. Only trend elements and alarm table or alarm
 * banner elements get one, and each is recognized by matching both its element name and its type
 * name. CreateInstance returns null for any other element, and for editor types other than
 * "Application2" and "DataSource".
 */
namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal sealed class AcceptEditPostProcessorFactory
	{
		#region Properties

		private static AcceptEditPostProcessorFactory s_Instance;

		#endregion

		//----------------------------------------------------------------------------

		/// <summary>
		/// Prevent instantiation of this class from outside this class
		/// </summary>
		private AcceptEditPostProcessorFactory()
		{
		}

		//----------------------------------------------------------------------------

		internal static AcceptEditPostProcessorFactory Instance
		{
			// Creates the single instance on first access and returns that same instance
			// afterwards.
			get
			{
				if (null == s_Instance)
				{
					s_Instance = new AcceptEditPostProcessorFactory();
				}
				return s_Instance;
			}
		}

		//----------------------------------------------------------------------------

		internal static IAcceptEditPostProcessor CreateInstance(string stEditorType, GenericVisualElem visuElem)
		{
			IAcceptEditPostProcessor acceptEditPostProcessor = null;

			// Both names must match, so an element named Trend with a different type name gets no
			// trend post-processor.
			bool boTrend = "Trend".Equals(visuElem.ElementName) && ("VisuFbElemTrend".Equals(visuElem.TypeName));
			bool boAlarm = ("AlarmTable".Equals(visuElem.ElementName) && ("VisuFbElemAlarmTable".Equals(visuElem.TypeName)))
				|| ("AlarmBanner".Equals(visuElem.ElementName) && ("VisuFbElemAlarmBanner".Equals(visuElem.TypeName)));

			switch (stEditorType)
			{
				// Alarm elements get the same post-processor for both editor types.
				case "Application2":
					if (boTrend)
					{
						acceptEditPostProcessor = new TrendApplicationAcceptEditPostProcessor(visuElem);
					}
					else if (boAlarm)
					{
						acceptEditPostProcessor = new AlarmAcceptEditPostProcessor(visuElem);
					}
					break;
				case "DataSource":
					if (boTrend)
					{
						acceptEditPostProcessor = new TrendDataSourceAcceptEditPostProcessor(visuElem);
					}
					else if (boAlarm)
					{
						acceptEditPostProcessor = new AlarmAcceptEditPostProcessor(visuElem);
					}
					break;
			}

			return acceptEditPostProcessor;
		}
	}
}
