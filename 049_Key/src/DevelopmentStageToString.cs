/*
 * Turns a stage, given as an enum or a raw number, into the label printed after a version number;
 * the enum overload just casts and forwards.
 */
namespace Key
{
    public static class DevelopmentStageToString
    {
        #region Public Methods
        public static string ToString(DevelopmentStage stage)
        {
            return ToString((int)stage);
        }

        /// <summary>
        /// A public release yields an empty string and any number outside 0 to 3 yields null;
        /// ToLongVersionString treats both as meaning no label.
        /// </summary>
        public static string ToString(int stage)
        {
            switch (stage)
            {
                case DevelopmentStageConst.Alpha:
                    return "Alpha";
                case DevelopmentStageConst.Beta:
                    return "beta";
                case DevelopmentStageConst.ReleaseCandidate:
                    return "RC";
                case DevelopmentStageConst.PublicRelease:
                    return string.Empty;
                default:
                    return null;
            }
        }
        #endregion Public Methods
    }
}
