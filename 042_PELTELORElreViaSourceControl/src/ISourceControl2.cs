/*
 * Extends ISourceControl with Login overloads that take credentials, one of them with its own host
 * and port, plus two settable flags for circumventing checks.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.SourceControl
{
    [ReleasedInterface]
    public interface ISourceControl2 : ISourceControl
    {
        bool Login(string stUserName, string stPassword, bool bRememberMyCredentials);
        bool Login(string stHost, int nPort, string stUserName, string stPassword, bool bRememberMyCredentials);
        bool CircumventNameConflicts { get; set; }
        bool CircumventBindingConsistencyCheck { get; set; }
    }
}
