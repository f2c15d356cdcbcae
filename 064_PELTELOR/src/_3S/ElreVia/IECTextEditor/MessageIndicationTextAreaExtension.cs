using System;
using System.Drawing;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Messages;

namespace PELTELOR.ElreVia.IECTextEditor
{
	/// <summary>
	/// Renders the indications. Different from precompile error markers, the indication
	/// merely point-out a particular region of the text.
	/// </summary>
	class MessageIndicationTextAreaExtension : Controls.Controls.TextAreaExtension
	{		
		IECTextEditor _textEditor;

		public void Initialize(IECTextEditor textEditor)
		{
			if(textEditor == null)
			{
				throw new ArgumentNullException("textEditor");
			}
			_textEditor = textEditor;
		}

		public void Uninitialize()
		{			
		}

		public override void PaintValidLine(Graphics g, int nScreenLine, int nPhysicalLine, int nStart, int nEnd, int y)
		{
			base.PaintValidLine(g, nScreenLine, nPhysicalLine, nStart, nEnd, y);
			DrawMessageIndications(g, nPhysicalLine);
		}

		/// <summary>
		/// Returns the appropriate tooltip text for the given X, Y positions.
		/// </summary>		
		public override string GetToolTipText(int x, int y)
		{
			return base.GetToolTipText(x, y);			
		}
				
		void DrawMessageIndications(Graphics g, int physicalLine)
		{
			//Draw error markers first.
			bool errorMarkerPresent = false;
			// Errors on a line suppress all warnings on that same line, so only one colour is
			// drawn per line.
			foreach (MessageIndication info in
				_textEditor.MessageIndicationController.GetMessageIndications(physicalLine, p => p.Severity == Severity.Error))
			{
				errorMarkerPresent = true;
				// Precompile messages get a wavy underline, all others a double straight line.
				if (info.Precompile)
				{
					DrawWavyMessageIndication(g, Pens.Red, info, physicalLine);
				}
				else
				{
					DrawLineMessageIndication(g, Pens.Red, info, physicalLine);
				}
			}

			//If no error marker is present in the line draw warning markers.
			if (!errorMarkerPresent)
			{				
				foreach (MessageIndication info in
					_textEditor.MessageIndicationController.GetMessageIndications(physicalLine, p => p.Severity == Severity.Warning))
				{
					if (info.Precompile)
					{
						DrawWavyMessageIndication(g, Pens.Blue, info, physicalLine);
					}
					else
					{
						DrawLineMessageIndication(g, Pens.Blue, info, physicalLine);
					}			
				}
			}			
		}

		/// <summary>
		/// Returns true when points for drawing could be calculated. False otherwise.
		/// </summary>
		bool GetPoints(int physicalLine, MessageIndication messageIndication, out int startX, out int endX, out int y)
		{
			startX = endX = y = 0;

			PELTELOR.ElreVia.TextDocument.ITextDocument doc = _textEditor.GetTextDocument(false);
			//(must include indention inside the start offset)
			int lineStartOffset = doc.GetLineStartOffset(physicalLine);
			// End offset is start plus length, so a line starting at 10 with length 5 ends at 15.
			int lineEndOffset = doc.GetLineStartOffset(physicalLine) + doc.GetLineLength(physicalLine);
			int messageStartOffset = messageIndication.Offset;
			int messageEndOffset = messageIndication.Offset + messageIndication.Length;

			// Clips the message to this line; a message spanning lines is drawn piecewise on each
			// line it touches.
			int startOffset = Math.Max(lineStartOffset, messageStartOffset);
			int endOffset = Math.Min(lineEndOffset, messageEndOffset);

			// Equal offsets still pass, so a zero-length message at a valid spot gets drawn with
			// the minimum width.
			if (endOffset < startOffset)
				return false; //message indication not within this line
						
			object pFrom = _textEditor.SynEdControl.OffsetToXY(startOffset);							
			object pTo = _textEditor.SynEdControl.OffsetToXY(endOffset);

			// Both ends must map to the same screen row; otherwise nothing is drawn.
			if ((pFrom != null) && (pTo != null) && (((Point )pFrom).Y == ((Point )pTo).Y))
			{			
				startX = ((Point )pFrom).X;
				endX = ((Point )pTo).X;				
				
				//message indication should be at least as wide as one symbol
				if (endX - startX < _textEditor.SynEdControl.TextArea.LineHeight)
					endX = startX + _textEditor.SynEdControl.TextArea.LineHeight;

				// Places the underline two pixels above the bottom of the line.
				y = ((Point )pFrom).Y + _textEditor.SynEdControl.TextArea.LineHeight - 2;
				
				return true;
			}

			return false; //no line or multiple lines (this should'nt happen)
		}

		void DrawWavyMessageIndication(Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
		{
			int startX, endX, y;

			if(GetPoints(physicalLine, messageIndication, out startX, out endX, out y))
			{
				// Each step draws a 4 pixel wide zigzag (up 1, then down 2), so the wave may
				// extend up to 3 pixels past endX.
				for (int x = startX; x < endX; x += 4)
				{
					g.DrawLine(pen, x, y, x + 1, y - 1);
					g.DrawLine(pen, x + 1, y - 1, x + 3, y + 1);
				}
			}
		}

		void DrawLineMessageIndication(Graphics g, Pen pen, MessageIndication messageIndication, int physicalLine)
		{
			int startX, endX, y;

			if (GetPoints(physicalLine, messageIndication, out startX, out endX, out y))
			{
				// Two lines, one pixel above and one below y, form the double underline.
				g.DrawLine(pen, startX, y - 1, endX, y - 1);
				g.DrawLine(pen, startX, y + 1, endX, y + 1);
			}
		}		
	}
}
