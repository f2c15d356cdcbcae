/*
 * Plain holder for a diagnosis message and help text, with a flag and fields for extended text.
 */
namespace PELTELOR.ElreVia.ProfinetIO.OnlineServices
{
    class DiagMessage
    {
        internal string message;
        internal string help;
        internal bool hasExtDiag;
        internal string extMessage;
        internal string extHelp;
    }
       
}
