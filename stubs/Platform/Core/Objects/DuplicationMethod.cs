// Stand-in for the platform (declared from what its callers use).
namespace PELTELOR.ElreVia.Core.Objects
{
    public class DuplicationMethod
    {
        public static object ResolvesReferences { get; set; }

        public static object New { get; set; }

        public static object Shallow { get; set; }

        public static object Deep { get; set; }
        public static object Default { get; set; }

        public static object Copy { get; set; }

        public static object ByCopy { get; set; }

        public static object Duplicate { get; set; }

        public static object ObjectCreation { get; set; }

        public static object Member { get; set; }

        public static object Reference { get; set; }

        public static object ByDeepCopy { get; set; }

        public static object Clone { get; set; }

        public static object DoNotDuplicate { get; set; }

        public static object LinkReference { get; set; }

        public static object CloneMe { get; set; }

        public static object CopyObject { get; set; }

        public static object DeepCopy { get; set; }

        public static object CopyValue { get; set; }

        public static object None { get; set; }

        public static object CLONE { get; set; }

        public static object SHARE { get; set; }

        public static object Value { get; set; }

        public static object Undefined { get; set; }

        public static object Share { get; set; }

        public static object ClassDefault { get; set; }

        public static object ValueOnly { get; set; }

        public static object Never { get; set; }

        public static object Link { get; set; }

        public static object Simple { get; set; }

        public static object Complete { get; set; }

        public static object DuplicateAll { get; set; }

        public static object Standard { get; set; }

        public static object Content { get; set; }

        public static object ShallowObject { get; set; }

        public static object ByValue { get; set; }

        public static object Ignore { get; set; }

        public static object UniqueGuid { get; set; }

        public static object CallDuplicate { get; set; }

        public static object Skip { get; set; }

        public static object ByReference { get; set; }

        public static object MemberClone { get; set; }

        public static object ShallowCopy { get; set; }

        public static object Object { get; set; }

        public static object UseDuplicate { get; set; }

        public static object ForeignReference { get; set; }

        public static object IDuplicatable { get; set; }

        public static object ProjectUnique { get; set; }

        public static object Shared { get; set; }

        public static object SharedProperty { get; set; }

        public static object CloneProperty { get; set; }

        public static object Automatic { get; set; }

        public static object Normal { get; set; }
    }
}
