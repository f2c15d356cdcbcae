using System.Diagnostics;
using System.Drawing;
using System.IO;
using PELTELOR.ElreVia.Core.Printing;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.LibManEditor
{
	/// <summary>
	/// This class prints a library manager. Right now, this is a very simple case
	/// (somewhat like a text document).
	/// </summary>
	internal class LibManPrintPainter : IPrintPainter
	{
		/// <summary>
		/// Built once in the constructor and read forward by PrintPage, so each page continues
		/// where the previous one stopped and the text cannot be printed a second time.
		/// </summary>
		private StringReader _reader;

		internal LibManPrintPainter(ILibManObject lmo)
		{
			if (lmo == null)
				throw new System.ArgumentNullException("lmo");

			LStringBuilder sb = new LStringBuilder();
			LStack<string> nameStack = new LStack<string>();
			BuildString(sb, lmo.GetAllLibraries(false), nameStack);
			_reader = new StringReader(sb.ToString());
		}

		private static void BuildString(LStringBuilder sb, ILibManItem[] items, LStack<string> nameStack)
		{
			Debug.Assert(sb != null);
			if (items != null)
			{
				foreach (ILibManItem lmi in items)
				{
					// Indent five spaces per ancestor on the stack, so a library two levels deep
					// starts with ten spaces.
					for (int i = 0; i < nameStack.Count; i++)
						sb.Append("     ");
					sb.AppendLine(lmi.Name);
					// A name already on the stack means the dependency chain loops back to an
					// ancestor; printing a marker instead of recursing keeps the walk finite.
					if (nameStack.Contains(lmi.Name))
					{
						for (int i = 0; i < nameStack.Count + 1; i++)
							sb.Append("     ");
						sb.AppendLine("(recursive reference)");
					}
					else
					{
						// recurse
						nameStack.Push(lmi.Name);
						BuildString(sb, lmi.GetDependencies(), nameStack);
						// Pop after the recursive call so siblings are indented and cycle-checked
						// only against their own ancestors, not against libraries already printed.
						nameStack.Pop();
					}
				}
			}
		}

		#region IPrintPainter Members

		/// <summary>
		/// Returns true while lines remain for another page; nConsumedHeight is always the height
		/// of the drawn lines only.
		/// </summary>
		public bool PrintPage(Graphics g, Rectangle pageRect, out int nConsumedHeight)
		{
			using (Font font = new Font(FontFamily.GenericSansSerif, 8.25f))
			{
				string str = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789_";

				// total line height
				int lineheight = g.MeasureString(str, font).ToSize().Height + 1;

				int nLineTop = pageRect.Top;
				string line;
				while (_reader.Peek() != -1)
				{
					// A line that does not fit is left in the reader here; it is not printed on
					// this page and will appear on the next one.
					if (nLineTop + lineheight > pageRect.Bottom)
					{
						nConsumedHeight = nLineTop - pageRect.Top;
						return true;
					}
					line = _reader.ReadLine();
					g.DrawString(line, font, Brushes.Black, pageRect.Left, nLineTop);
					nLineTop += lineheight;
				}
				nConsumedHeight = nLineTop - pageRect.Top;
				return false;
			}
		}

		#endregion
	}
}
