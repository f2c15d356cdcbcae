// Stand-in for the platform (declared from what its callers use): how a RISC back end touches a
// bit. Read (Get) reads it; Write sets or resets it after a value; Set (SetIfTrue) sets and Reset
// (ResetIfTrue, ConditionalSet) resets it when a value is true. The back ends name these in
// several spellings; those are one value.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public enum Access
    {
        None,
        Read,
        Write,
        Set,
        Reset,
        Get = Read,
        SetIfTrue = Set,
        ResetIfTrue = Reset,
        ConditionalSet = Reset
    }
}
