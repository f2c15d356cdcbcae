namespace PELTELOR.ElreVia.TextList
{
	/// <summary>
	/// A cell of a text list, for find and replace: its row and column (0 the ID, 1 the default
	/// text, 2 and on the languages) packed into one position id, the row above the lower 16 bits.
	/// </summary>
	internal class TextPosition
	{
		public TextPosition()
		{
		}

		public TextPosition(long nPositionId)
		{
			Row = (int)(nPositionId >> 16);
			Column = (int)(nPositionId & 0xFFFF);
		}

		public string Text { get; set; }

		public int Row { get; set; }

		public int Column { get; set; }

		public long PositionId
		{
			get { return ((long)Row << 16) | (long)(Column & 0xFFFF); }
		}
	}
}
