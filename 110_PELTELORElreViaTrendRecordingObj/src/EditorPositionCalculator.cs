using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
	/// <summary>
	/// Packs a field of the trend recording editor into an editor position and reads it back: the
	/// kind of field (variable list, record condition) is the low byte, the variable index plus one
	/// the bits above it (zero for a field that is no variable).
	/// </summary>
	internal sealed class EditorPositionCalculator
	{
		private const int INDEX_SHIFT = 8;

		internal EEditorPosition CalculateEditorPosition(EEditorPosition kind, int iVariableIndex)
		{
			return (EEditorPosition)(((long)(iVariableIndex + 1) << INDEX_SHIFT) | ((long)kind & 0xFF));
		}

		internal EEditorPosition DetermineEditorPosition(EEditorPosition position, ref int iVariableIndex)
		{
			iVariableIndex = (int)((long)position >> INDEX_SHIFT) - 1;
			return (EEditorPosition)((long)position & 0xFF);
		}
	}
}
