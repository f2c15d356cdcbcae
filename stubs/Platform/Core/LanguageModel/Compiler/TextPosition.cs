// Stand-in for the platform's compiler: the position of a breakpoint in the text of a POU, as the
// source position of its statement gives it (a text has no graphical place).
namespace PELTELOR.ElreVia.Core.LanguageModel.Compiler
{
    public class TextPosition : IPosition
    {
        readonly ISourcePosition _position;

        public TextPosition(ISourcePosition position)
        {
            _position = position;
        }

        public long PositionCombination
        {
            get { return _position.PositionCombination; }
        }

        public int Length
        {
            get { return _position.Length; }
        }

        public short PositionOffset
        {
            get { return _position.PositionOffset; }
        }

        public long Position
        {
            get { return _position.Position; }
        }

        public int Height
        {
            get { return 0; }
        }

        public int Width
        {
            get { return 0; }
        }

        public int Y
        {
            get { return 0; }
        }

        public int X
        {
            get { return 0; }
        }
    }
}
