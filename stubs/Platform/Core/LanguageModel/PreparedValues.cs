// Stand-in for the platform's prepared values: marker values that stand for an action instead of a
// value when they are prepared for a variable (compared by reference).
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public sealed class PreparedValues
    {
        public static readonly PreparedValues Unforce = new PreparedValues("<Unforce>");

        public static readonly PreparedValues UnforceAndRestore = new PreparedValues("<Unforce and restore>");

        public static readonly PreparedValues Invoke = new PreparedValues("<Invoke>");

        private readonly string _stName;

        private PreparedValues(string stName)
        {
            _stName = stName;
        }

        public override string ToString()
        {
            return _stName;
        }
    }
}
