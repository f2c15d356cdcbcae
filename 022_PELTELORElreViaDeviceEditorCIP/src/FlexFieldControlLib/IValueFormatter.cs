/*
 * Describes what a field formatter supplies: length and pattern limits, character size for a font,
 * key filtering, and conversion between text and integer values.
 */
using System.Drawing;
using System.Windows.Forms;

namespace FlexFieldControlLib
{
    interface IValueFormatter
    {
        int        MaxFieldLength { get; }
        string     RegExString    { get; }

        Size   GetCharacterSize ( Graphics g, Font font, CharacterCasing casing );
        bool   IsValidKey       ( KeyEventArgs e );
        int    MaxValue         ( int fieldLength );
        int    Value            ( string text );
        string ValueText        ( int value, CharacterCasing casing );
    }
}
