/*
 * After an accepted edit, resets the alarm element's group and class members to "__All", which
 * ObjectRenderer shows as the localized all text; both PostProcess arguments are ignored, and
 * members that are not found are skipped.
 */
namespace PELTELOR.ElreVia.VisualElem.RendererEditor.PostProcessing
{
	internal sealed class AlarmAcceptEditPostProcessor : IAcceptEditPostProcessor
	{
		private GenericVisualElem _visuElem;

		internal AlarmAcceptEditPostProcessor(GenericVisualElem visuElem)
		{
			_visuElem = visuElem;
		}

		private void SetAll(string stCompletePath)
		{
			IVisualElemMember vemAlarmClasses = _visuElem.GetVisualElemMember(stCompletePath);
			if (null != vemAlarmClasses)
			{
				vemAlarmClasses.Value = "__All";
			}
		}

		#region IAcceptEditPostProcessor Members

		public void PostProcess(object selectionPrerequisites, object value)
		{
			SetAll("AlarmConfiguration.AlarmGroups");
			SetAll("AlarmConfiguration.AlarmClasses");
		}

		#endregion
	}
}
