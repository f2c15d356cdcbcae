namespace FlexFieldControlLib
{
    /// <summary>
    /// Two directions; Forward is first and is the default value.
    /// </summary>
    enum Direction {Forward,Reverse}
}
