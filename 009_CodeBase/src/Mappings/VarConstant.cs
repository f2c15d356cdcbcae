namespace CodeBase.Mappings
{
    /// <summary>
    /// This enum specify which types of constants will be accepted and whether they will be replaced.
    /// </summary>
    public enum VarConstant
    {
        /// <summary>
        /// Constant is not acceptable.
        /// </summary>
        NoConstant = 1,

        /// <summary>
        /// Constant is acceptable; however, it will not be replaced.
        /// </summary>
        NonReplacedConstant = 2,

        /// <summary>
        /// Constant is acceptable; however, it will be replaced.
        /// </summary>
        ReplacedConstant = 4,

        /// <summary>
        /// Constants are acceptable, regardless of whether they will be replaced.
        /// </summary>
        Constant = NonReplacedConstant + ReplacedConstant
    }
}
