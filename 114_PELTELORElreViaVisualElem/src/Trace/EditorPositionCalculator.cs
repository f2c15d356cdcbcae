/*
 * Packs a variable index into an editor position value and unpacks it again. The low byte holds
 * the position kind. Only the two variable-specific kinds also carry an index, which sits in bits
 * 8–15. The two public methods are inverses of each other for indexes 0–255.
 */
namespace PELTELOR.ElreVia.VisualElem.Trace {
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;

	#endregion Using Directives

	[TypeGuid("{DF6123DF-B1B6-4A36-A150-C6E6EFF886A8}")]
	internal sealed class EditorPositionCalculator : IEditorPositionCalculator {

		private const byte MAX_COLUMNS_PER_ROW = 31;

		private bool IsVariableSpecificPosition(EEditorPosition position) {
			return EEditorPosition.EP_BEFORE_SELECTED_VARIABLE == position || EEditorPosition.EP_REPLACE_SELECTED_VARIABLE == position;
		}

		public EEditorPosition CalculateEditorPosition(EEditorPosition editorPosition, int iVariableIndex) {
			if(IsVariableSpecificPosition(editorPosition)) {
				long lEditorPosition = (long)editorPosition;

				// The index is shifted above the low byte that holds the kind. For example, index
				// 3 adds 0x300 to the kind value.
				lEditorPosition |= ((long)iVariableIndex) << 8;

				return (EEditorPosition)lEditorPosition;
			} else
				return editorPosition;
		}

		public EEditorPosition DetermineEditorPosition(EEditorPosition position, out int iVariableIndex) {
			long lEditorPosition = (long)position;

			// Masking to the low byte strips any packed index, so the returned kind can be
			// compared directly.
			position = (EEditorPosition)(lEditorPosition & 0xFF);

			iVariableIndex = -1;

			if(IsVariableSpecificPosition(position)) {
				// Only bits 8–15 are read, so indexes above 255 do not survive a round trip. Plain
				// kinds report -1.
				iVariableIndex = (int)((lEditorPosition & 0xFF00) >> 8);
			}

			return position;
		}
	}
}
