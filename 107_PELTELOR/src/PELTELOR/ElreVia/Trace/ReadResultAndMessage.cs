/*
 * Pairs a ReadResult with the error message text that goes with it.
 */
namespace PELTELOR.ElreVia.Trace
{
    public struct ReadResultAndMessage
    {
        public ReadResultAndMessage(ReadResult result, string errorMessage)
        {
            Result = result;
            ErrorMessage = errorMessage;
        }

        public ReadResult Result;
        public string ErrorMessage;
    }
}
