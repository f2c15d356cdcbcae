// Stand-in for the platform's password manager: the entries of this session, each password
// encrypted with a key derived from the master password.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.UserManagement
{
    [SystemInterface("PELTELOR.ElreVia.UserManagement.IPasswordManager")]
    public class PasswordManager : IPasswordManager
    {
        readonly SortedDictionary<string, SortedDictionary<string, byte[]>> _entries = new SortedDictionary<string, SortedDictionary<string, byte[]>>(StringComparer.OrdinalIgnoreCase);
        readonly byte[] _salt = new byte[16];
        byte[] _masterHash;

        public PasswordManager()
        {
            Clear();
        }

        public bool CheckMasterPassword(string stMasterPassword)
        {
            if (stMasterPassword == null)
                return false;
            if (_masterHash == null)
                return stMasterPassword.Length == 0;
            return Key(stMasterPassword, "check").SequenceEqual(_masterHash);
        }

        public void ChangeMasterPassword(string stOldMasterPassword, string stNewMasterPassword)
        {
            Check(stOldMasterPassword);
            var plain = _entries.SelectMany(s => s.Value.Select(u => Tuple.Create(s.Key, u.Key, GetPassword(s.Key, u.Key, stOldMasterPassword)))).ToList();
            _masterHash = string.IsNullOrEmpty(stNewMasterPassword) ? null : Key(stNewMasterPassword, "check");
            foreach (var entry in plain)
                _entries[entry.Item1][entry.Item2] = Encrypt(entry.Item3, stNewMasterPassword);
        }

        public IEnumerable<string> GetSubjects()
        {
            return _entries.Keys.ToList();
        }

        public IEnumerable<string> GetUsers(string stSubject)
        {
            SortedDictionary<string, byte[]> users;
            return stSubject != null && _entries.TryGetValue(stSubject, out users) ? users.Keys.ToList() : new List<string>();
        }

        /// <summary>The password, or null when there is none or the master password is wrong.</summary>
        public string GetPassword(string stSubject, string stUserName, string stMasterPassword)
        {
            SortedDictionary<string, byte[]> users;
            byte[] cipher;
            if (!CheckMasterPassword(stMasterPassword) || stSubject == null || stUserName == null || !_entries.TryGetValue(stSubject, out users) || !users.TryGetValue(stUserName, out cipher))
                return null;
            using (Aes aes = CreateAes(stMasterPassword))
            using (ICryptoTransform decryptor = aes.CreateDecryptor())
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
        }

        public void SetPassword(string stSubject, string stUserName, string stPassword, string stMasterPassword)
        {
            Check(stMasterPassword);
            SortedDictionary<string, byte[]> users;
            if (!_entries.TryGetValue(stSubject, out users))
                _entries[stSubject] = users = new SortedDictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            users[stUserName] = Encrypt(stPassword ?? string.Empty, stMasterPassword);
        }

        /// <summary>Forgets all entries and the master password.</summary>
        public void Clear()
        {
            _entries.Clear();
            _masterHash = null;
            using (var rng = RandomNumberGenerator.Create())
                rng.GetBytes(_salt);
        }

        void Check(string stMasterPassword)
        {
            if (!CheckMasterPassword(stMasterPassword))
                throw new UnauthorizedAccessException("The master password is wrong.");
        }

        byte[] Encrypt(string stPassword, string stMasterPassword)
        {
            byte[] plain = Encoding.UTF8.GetBytes(stPassword);
            using (Aes aes = CreateAes(stMasterPassword))
            using (ICryptoTransform encryptor = aes.CreateEncryptor())
                return encryptor.TransformFinalBlock(plain, 0, plain.Length);
        }

        Aes CreateAes(string stMasterPassword)
        {
            Aes aes = Aes.Create();
            aes.Key = Key(stMasterPassword, "key");
            aes.IV = Key(stMasterPassword, "iv").Take(16).ToArray();
            return aes;
        }

        byte[] Key(string stMasterPassword, string stPurpose)
        {
            using (var derive = new Rfc2898DeriveBytes(stPurpose + ":" + stMasterPassword, _salt, 1000))
                return derive.GetBytes(32);
        }
    }
}
