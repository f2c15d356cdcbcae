// Stand-in for the platform (declared from what its callers use): what a transaction of the project
// structure is, when it is known.
namespace PELTELOR.ElreVia.Core
{
    public sealed class TransactionContext
    {
        public static readonly TransactionContext Load = new TransactionContext("Load");
        public static readonly TransactionContext Copy = new TransactionContext("Copy");

        readonly string _stName;

        TransactionContext(string stName)
        {
            _stName = stName;
        }

        public override string ToString()
        {
            return _stName;
        }
    }
}
