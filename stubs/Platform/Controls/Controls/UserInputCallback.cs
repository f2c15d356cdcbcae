// Stand-in for the platform's syntax editor: a callback asked first with each typed character;
// true consumes the character.
namespace PELTELOR.ElreVia.Controls.Controls
{
    public delegate bool UserInputCallback(char ch);
}
