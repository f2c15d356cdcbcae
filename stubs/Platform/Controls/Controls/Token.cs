// Stand-in for the platform (declared from what its callers use): a token of the syntax editor;
// the token kinds that index the syntax styles have distinct ids.

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Token
    {
        public static byte TAB { get; set; }

        public static byte WHITESPACE { get; set; }

        public static byte INTEGER { get; set; } = 1;

        public static byte REALNUMBER { get; set; } = 2;

        public static byte SINGLELINECOMMENT { get; set; } = 3;

        public static byte IDENT { get; set; } = 4;

        public static byte OPERATOR { get; set; } = 5;

        public static byte KEYWORD { get; set; } = 6;

        public static byte BOOLEAN { get; set; } = 7;

        public static byte DATE { get; set; } = 8;

        public static byte DATE_TIME_OF_DAY { get; set; } = 9;

        public static byte TIME { get; set; } = 10;

        public static byte TIME_OF_DAY { get; set; } = 11;

        public static byte DOUBLEBYTESTRING { get; set; } = 12;

        public static byte SINGLEBYTESTRING { get; set; } = 13;

        public static byte END { get; set; }

        public static byte NULL { get; set; }

        public static byte BOOL { get; set; } = 14;

        public static byte DATEANDTIME { get; set; } = 15;

        public static byte DURATION { get; set; } = 16;

        public static byte TIMEOFDAY { get; set; } = 17;

        public static byte WSTRING { get; set; } = 18;

        public static byte STRING { get; set; } = 19;

        public static byte INT { get; set; } = 20;

        public static byte REAL { get; set; } = 21;

        public static byte COMMENT { get; set; } = 22;

        public static byte ERROR { get; set; } = 23;
        public int Length { get; set; }

        public int Offset { get; set; }

        public byte Id { get; set; }

        public Token Prev { get; set; }

        public Token Next { get; set; }
    }
}
