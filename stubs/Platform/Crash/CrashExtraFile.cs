// Stand-in for the platform's crash report: a file added to the report, by its name in the
// report and the path it is read from.
namespace Crash
{
    public class CrashExtraFile
    {
        public CrashExtraFile(string name, string path)
        {
            Name = name;
            Path = path;
        }

        public string Name { get; }

        public string Path { get; }
    }
}
