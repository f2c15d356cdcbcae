// Stand-in for the platform's password manager interface (declared from what 111 calls).
using System.Collections.Generic;

namespace PELTELOR.ElreVia.UserManagement
{
    /// <summary>
    /// Keeps user names and passwords per subject (a device, a server), readable only with the
    /// master password. An empty master password means none is set up yet.
    /// </summary>
    public interface IPasswordManager
    {
        bool CheckMasterPassword(string stMasterPassword);

        void ChangeMasterPassword(string stOldMasterPassword, string stNewMasterPassword);

        IEnumerable<string> GetSubjects();

        IEnumerable<string> GetUsers(string stSubject);

        string GetPassword(string stSubject, string stUserName, string stMasterPassword);

        void SetPassword(string stSubject, string stUserName, string stPassword, string stMasterPassword);

        void Clear();
    }
}
