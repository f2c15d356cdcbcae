// Stand-in for Seldelio.Common.Constants.SoftParameter (the drive maker's library): the constants
// of the soft parameters that the drive customization shares with the drive.
namespace Seldelio.Common.Constants
{
    public static class SoftParameter
    {
        /// <summary>Separates the labels of a soft parameter enumeration ("Off;On").</summary>
        public const char SoftParameterEnumDelimiter = ';';

        /// <summary>The first tag of the soft parameters (the selected application's).</summary>
        public const long SoftParameterStartTag = 2000L;
    }
}
