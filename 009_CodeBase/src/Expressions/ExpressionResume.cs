/*
 * Holds an expression's text with its data location, compiled type and size, all set once by the
 * constructor.
 */
namespace CodeBase.Expressions
{
	using PELTELOR.ElreVia.Core.LanguageModel;

	public class ExpressionResume
	{
		public ExpressionResume(string text, IDataLocation dataLocation, ICompiledType type, int size)
		{
			this.Text = text;
			this.Type = type;
			this.DataLocation = dataLocation;
			this.Size = size;
		}

		public string Text { get; private set; }

		public IDataLocation DataLocation { get; private set; }

		public ICompiledType Type { get; private set; }

		public int Size { get; private set; }
	}
}
