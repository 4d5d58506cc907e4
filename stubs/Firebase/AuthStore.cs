// Stand-in for Firebase Authentication: the accounts, kept in firebase-auth.json beside the database file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace Firebase.Auth
{
    internal sealed class AuthAccount
    {
        public string uid;
        public string email;
        public string password;
        public string provider;
        public string displayName;
        public string photoUrl;
        public bool emailVerified;
    }

    internal sealed class AuthData
    {
        public List<AuthAccount> accounts = new List<AuthAccount>();
        public List<string> verificationEmailsSent = new List<string>();
        public List<string> passwordResetEmailsSent = new List<string>();

        public AuthAccount ByEmail(string email) => accounts.FirstOrDefault(a => string.Equals(a.email, email, StringComparison.OrdinalIgnoreCase));
        public AuthAccount ById(string uid) => accounts.FirstOrDefault(a => a.uid == uid);
    }

    internal static class AuthStore
    {
        private static readonly object Gate = new object();

        /// <summary>
        /// Accounts live in a local JSON file that each Update call reads and rewrites whole, even
        /// when change only looks something up; Firebase Authentication keeps them on its servers.
        /// </summary>
        private static string FilePath => Path.Combine(Engine.DataPath, "firebase-auth.json");

        internal static T Update<T>(Func<AuthData, T> change)
        {
            lock (Gate)
            {
                AuthData data = File.Exists(FilePath) ? JsonConvert.DeserializeObject<AuthData>(File.ReadAllText(FilePath)) ?? new AuthData() : new AuthData();
                T result = change(data);
                Directory.CreateDirectory(Engine.DataPath);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(data, Formatting.Indented));
                return result;
            }
        }

        internal static FirebaseException Error(AuthError error, string message) => new FirebaseException((int)error, message);

        internal static string NewUserId()
        {
            const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
            return new string(Enumerable.Range(0, 28).Select(_ => chars[System.Random.Shared.Next(chars.Length)]).ToArray());
        }
    }
}
