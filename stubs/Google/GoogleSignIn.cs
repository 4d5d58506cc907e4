// Stand-in for the Google Sign-In plugin: signs in the account a host or test names in GoogleSignIn.TestAccountEmail, else is cancelled.
using System;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace Google
{
    public enum GoogleSignInStatusCode
    {
        SuccessCached = -1,
        Success = 0,
        ApiNotConnected,
        Canceled,
        Interrupted,
        InvalidAccount,
        Timeout,
        DeveloperError,
        InternalError,
        NetworkError,
        Error
    }

    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool RequestIdToken;
        public bool RequestEmail;
        public bool UseGameSignIn;
    }

    public class GoogleSignInUser
    {
        public string IdToken { get; internal set; }
        public string Email { get; internal set; }
        public string DisplayName { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class GoogleSignIn
    {
        private const string TokenPrefix = "test-google-id-token.";
        private static GoogleSignIn defaultInstance;

        public static string TestAccountEmail;

        static GoogleSignIn()
        {
            Engine.OnReset += () =>
            {
                TestAccountEmail = null;
                Configuration = null;
                defaultInstance = null;
            };
        }

        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance => defaultInstance ??= new GoogleSignIn();

        public Task<GoogleSignInUser> SignIn() => SignInTestAccount();

        public Task<GoogleSignInUser> SignInSilently() => SignInTestAccount();

        /// <summary>
        /// Does nothing here, because no sign-in state is kept.
        /// </summary>
        public void SignOut() { }

        /// <summary>
        /// Neither SignIn nor SignInSilently shows any interface or reads Configuration, and an
        /// empty TestAccountEmail gives a cancelled task. IdToken is the prefix plus the email in
        /// base64, which EmailOfIdToken reverses, not a token signed by Google.
        /// </summary>
        private static Task<GoogleSignInUser> SignInTestAccount()
        {
            string email = TestAccountEmail;
            if (string.IsNullOrEmpty(email)) return Task.FromCanceled<GoogleSignInUser>(new System.Threading.CancellationToken(true));
            return Task.FromResult(new GoogleSignInUser
            {
                IdToken = TokenPrefix + Convert.ToBase64String(Encoding.UTF8.GetBytes(email)),
                Email = email,
                DisplayName = email.Split('@')[0],
                UserId = ((uint)email.ToLowerInvariant().GetHashCode()).ToString("D12")
            });
        }

        internal static string EmailOfIdToken(string idToken)
        {
            if (idToken == null || !idToken.StartsWith(TokenPrefix)) return null;
            try
            {
                return Encoding.UTF8.GetString(Convert.FromBase64String(idToken.Substring(TokenPrefix.Length)));
            }
            catch (FormatException)
            {
                return null;
            }
        }

        public class SignInException : Exception
        {
            public SignInException(GoogleSignInStatusCode status) : base("Google sign-in failed: " + status)
            {
                Status = status;
            }

            public GoogleSignInStatusCode Status { get; }
        }
    }
}
