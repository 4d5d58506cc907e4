// Working replacement for Firebase Realtime Database: FirebaseDatabase, DatabaseReference and DataSnapshot over a local JSON file.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Firebase.Database
{
    public sealed class FirebaseDatabase
    {
        private static FirebaseDatabase defaultInstance;

        private FirebaseDatabase() { }

        public static FirebaseDatabase DefaultInstance => defaultInstance ??= new FirebaseDatabase();
        public DatabaseReference RootReference => new DatabaseReference(new string[0]);
        public DatabaseReference GetReference(string path) => new DatabaseReference(DatabaseStore.Split(path));
    }

    public sealed class DatabaseReference
    {
        private readonly string[] path;

        internal DatabaseReference(string[] path)
        {
            this.path = path;
        }

        public string Key => path.Length == 0 ? null : path[^1];

        public DatabaseReference Child(string pathString) => new DatabaseReference(path.Concat(DatabaseStore.Split(pathString)).ToArray());

        public Task<DataSnapshot> GetValueAsync()
        {
            return Run(() => new DataSnapshot(Key, DatabaseStore.Read(path)));
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            return Run(() => DatabaseStore.Write(path, jsonValue == null ? null : DatabaseStore.Parse(jsonValue)));
        }

        public Task SetValueAsync(object value)
        {
            return Run(() => DatabaseStore.Write(path, value == null ? null : JToken.FromObject(value)));
        }

        public Task RemoveValueAsync()
        {
            return Run(() => DatabaseStore.Write(path, null));
        }

        /// <summary>
        /// Runs the work at once on the caller's thread and returns an already finished task, with
        /// any failure turned into a DatabaseException that carries only the message; the real SDK
        /// finishes its tasks later, from the network.
        /// </summary>
        private static Task Run(Action action)
        {
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception e)
            {
                return Task.FromException(new DatabaseException(e.Message));
            }
        }

        private static Task<T> Run<T>(Func<T> action)
        {
            try
            {
                return Task.FromResult(action());
            }
            catch (Exception e)
            {
                return Task.FromException<T>(new DatabaseException(e.Message));
            }
        }
    }

    public sealed class DatabaseException : Exception
    {
        public DatabaseException(string message) : base(message) { }
    }

    public sealed class DataSnapshot
    {
        private readonly JToken token;

        internal DataSnapshot(string key, JToken token)
        {
            Key = key;
            this.token = token;
        }

        public string Key { get; }
        public bool Exists => token != null;
        public object Value => DatabaseStore.ToValue(token);
        public long ChildrenCount => (token as JObject)?.Count ?? 0;

        public IEnumerable<DataSnapshot> Children
        {
            get
            {
                if (!(token is JObject obj)) return Enumerable.Empty<DataSnapshot>();
                return DatabaseStore.OrderedKeys(obj).Select(k => new DataSnapshot(k, obj[k])).ToList();
            }
        }

        public DataSnapshot Child(string path)
        {
            string[] parts = DatabaseStore.Split(path);
            return new DataSnapshot(parts.Length == 0 ? Key : parts[^1], DatabaseStore.Walk(token, parts));
        }

        public bool HasChild(string path) => DatabaseStore.Walk(token, DatabaseStore.Split(path)) != null;

        public string GetRawJsonValue() => token == null ? null : DatabaseStore.Denormalize(token).ToString(Formatting.None);
    }
}
