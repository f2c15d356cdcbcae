// Stand-in for the platform's crash report: a provider of files added to the report.
using System.Collections.Generic;

namespace Crash
{
    public interface ICrashExtraFiles
    {
        IEnumerable<CrashExtraFile> GetExtraFiles();
    }
}
