/*
 * Describes one object's binding through six read-only values, and its Equals overload compares
 * them against the same six values passed one by one.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    [ReleasedInterface]
    public interface ISourceControlBinding
    {
        string Host { get; }
        int Port { get; }
        string Location { get; }
        string RelativePath { get; }
        string ObjectType { get; }
        bool TemporarilyUnbound { get; }
        bool Equals(string stHost, int nPort, string stLocation, string stRelativePath, string stObjectType, bool bTemporarilyUnbound);
    }
}
