// Stand-in for the platform (declared from what its callers use).

namespace PELTELOR.ElreVia.Controls.Controls
{
    public class Token
    {
        public static byte TAB { get; set; }

        public static byte WHITESPACE { get; set; }

        public static object INTEGER { get; set; }

        public static object REALNUMBER { get; set; }

        public static object SINGLELINECOMMENT { get; set; }

        public static object IDENT { get; set; }

        public static object OPERATOR { get; set; }

        public static object KEYWORD { get; set; }

        public static object BOOLEAN { get; set; }

        public static object DATE { get; set; }

        public static object DATE_TIME_OF_DAY { get; set; }

        public static object TIME { get; set; }

        public static object TIME_OF_DAY { get; set; }

        public static object DOUBLEBYTESTRING { get; set; }

        public static object SINGLEBYTESTRING { get; set; }

        public static byte END { get; set; }

        public static byte NULL { get; set; }

        public static object BOOL { get; set; }

        public static object DATEANDTIME { get; set; }

        public static object DURATION { get; set; }

        public static object TIMEOFDAY { get; set; }

        public static object WSTRING { get; set; }

        public static object STRING { get; set; }

        public static object INT { get; set; }

        public static object REAL { get; set; }

        public static object COMMENT { get; set; }

        public static object ERROR { get; set; }
        public int Length { get; set; }

        public int Offset { get; set; }

        public byte Id { get; set; }

        public Token Prev { get; set; }

        public Token Next { get; set; }
    }
}
