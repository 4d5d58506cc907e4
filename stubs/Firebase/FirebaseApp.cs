// Stand-in for Firebase (core): the app, its dependency check (always available) and FirebaseException.
using System;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus
    {
        Available,
        UnavailableOther
    }

    public sealed class FirebaseApp
    {
        private static FirebaseApp defaultInstance;

        private FirebaseApp() { }

        public static FirebaseApp DefaultInstance => defaultInstance ??= new FirebaseApp();

        /// <summary>
        /// Always Available here, without the device check or repair Firebase does.
        /// </summary>
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }

    public sealed class FirebaseException : Exception
    {
        public FirebaseException(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }
}
