// Stand-in for Firebase Authentication (pre-v11 API): FirebaseAuth, FirebaseUser, UserProfile, credentials and AuthError.
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Auth
{
    /// <summary>
    /// This stub lists only some of Firebase's AuthError values.
    /// </summary>
    public enum AuthError
    {
        None = 0,
        Failure,
        InvalidCredential,
        UserDisabled,
        EmailAlreadyInUse,
        InvalidEmail,
        WrongPassword,
        TooManyRequests,
        UserNotFound,
        WeakPassword,
        InvalidRecipientEmail,
        MissingEmail,
        MissingPassword,
        Cancelled
    }

    public sealed class FirebaseAuth
    {
        private static FirebaseAuth defaultInstance;

        static FirebaseAuth()
        {
            Engine.OnReset += () => defaultInstance = null;
        }

        private FirebaseAuth() { }

        public static FirebaseAuth DefaultInstance => defaultInstance ??= new FirebaseAuth();

        public FirebaseUser CurrentUser { get; private set; }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return SignIn(() => AuthStore.Update(data =>
            {
                CheckEmail(email);
                if (string.IsNullOrEmpty(password)) throw AuthStore.Error(AuthError.MissingPassword, "A password must be provided.");
                if (password.Length < 6) throw AuthStore.Error(AuthError.WeakPassword, "The given password is invalid. [ Password should be at least 6 characters ]");
                if (data.ByEmail(email) != null) throw AuthStore.Error(AuthError.EmailAlreadyInUse, "The email address is already in use by another account.");
                var account = new AuthAccount { uid = AuthStore.NewUserId(), email = email, password = password, provider = "password" };
                data.accounts.Add(account);
                return account;
            }));
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            return SignIn(() => AuthStore.Update(data =>
            {
                CheckEmail(email);
                if (string.IsNullOrEmpty(password)) throw AuthStore.Error(AuthError.MissingPassword, "A password must be provided.");
                AuthAccount account = data.ByEmail(email);
                if (account == null) throw AuthStore.Error(AuthError.UserNotFound, "There is no user record corresponding to this identifier. The user may have been deleted.");
                if (account.password != password) throw AuthStore.Error(AuthError.WrongPassword, "The password is invalid or the user does not have a password.");
                return account;
            }));
        }

        public Task<FirebaseUser> SignInWithCredentialAsync(Credential credential)
        {
            return SignIn(() => AuthStore.Update(data =>
            {
                string email = credential?.Provider == GoogleAuthProvider.ProviderId ? Google.GoogleSignIn.EmailOfIdToken(credential.IdToken) : null;
                if (email == null) throw AuthStore.Error(AuthError.InvalidCredential, "The supplied auth credential is malformed or has expired.");
                AuthAccount account = data.ByEmail(email);
                if (account == null)
                {
                    account = new AuthAccount { uid = AuthStore.NewUserId(), email = email, provider = GoogleAuthProvider.ProviderId, displayName = email.Split('@')[0] };
                    data.accounts.Add(account);
                }
                account.emailVerified = true;
                return account;
            }));
        }

        public Task SendPasswordResetEmailAsync(string email)
        {
            try
            {
                AuthStore.Update(data =>
                {
                    CheckEmail(email);
                    if (data.ByEmail(email) == null) throw AuthStore.Error(AuthError.UserNotFound, "There is no user record corresponding to this identifier. The user may have been deleted.");
                    data.passwordResetEmailsSent.Add(email);
                    return true;
                });
                return Task.CompletedTask;
            }
            catch (FirebaseException e)
            {
                return Task.FromException(e);
            }
        }

        public void SignOut()
        {
            CurrentUser = null;
        }

        /// <summary>
        /// In this stub every task is already finished when it is returned, unlike Firebase, whose
        /// tasks complete later; failures come back as faulted tasks carrying a FirebaseException.
        /// </summary>
        private Task<FirebaseUser> SignIn(Func<AuthAccount> find)
        {
            try
            {
                CurrentUser = new FirebaseUser(find());
                return Task.FromResult(CurrentUser);
            }
            catch (FirebaseException e)
            {
                return Task.FromException<FirebaseUser>(e);
            }
        }

        private static void CheckEmail(string email)
        {
            if (string.IsNullOrEmpty(email)) throw AuthStore.Error(AuthError.MissingEmail, "An email address must be provided.");
            if (!Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) throw AuthStore.Error(AuthError.InvalidEmail, "The email address is badly formatted.");
        }
    }

    public sealed class FirebaseUser
    {
        internal FirebaseUser(AuthAccount account)
        {
            Copy(account);
        }

        public string UserId { get; private set; }
        public string Email { get; private set; }
        public string DisplayName { get; private set; }
        public Uri PhotoUrl { get; private set; }
        public bool IsEmailVerified { get; private set; }

        public Task SendEmailVerificationAsync()
        {
            return Change(false, (data, account) =>
            {
                // This stub marks the account verified as soon as the email is sent, unlike
                // Firebase, where it stays unverified until the link is opened; refresh is false,
                // so this user's IsEmailVerified changes only after ReloadAsync.
                account.emailVerified = true;
                data.verificationEmailsSent.Add(account.email);
            });
        }

        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            return Change(true, (data, account) =>
            {
                if (profile.DisplayName != null) account.displayName = profile.DisplayName;
                if (profile.PhotoUrl != null) account.photoUrl = profile.PhotoUrl.ToString();
            });
        }

        public Task ReloadAsync()
        {
            return Change(true, (data, account) => { });
        }

        private Task Change(bool refresh, Action<AuthData, AuthAccount> change)
        {
            try
            {
                AuthStore.Update(data =>
                {
                    AuthAccount account = data.ById(UserId);
                    if (account == null) throw AuthStore.Error(AuthError.UserNotFound, "There is no user record corresponding to this identifier. The user may have been deleted.");
                    change(data, account);
                    if (refresh) Copy(account);
                    return true;
                });
                return Task.CompletedTask;
            }
            catch (FirebaseException e)
            {
                return Task.FromException(e);
            }
        }

        private void Copy(AuthAccount account)
        {
            UserId = account.uid;
            Email = account.email;
            DisplayName = account.displayName ?? "";
            PhotoUrl = account.photoUrl == null ? null : new Uri(account.photoUrl);
            IsEmailVerified = account.emailVerified;
        }
    }

    public sealed class UserProfile
    {
        public string DisplayName { get; set; }
        public Uri PhotoUrl { get; set; }
    }

    public class Credential
    {
        internal Credential(string provider, string idToken)
        {
            Provider = provider;
            IdToken = idToken;
        }

        public string Provider { get; }
        internal string IdToken { get; }
    }

    public static class GoogleAuthProvider
    {
        internal const string ProviderId = "google.com";

        /// <summary>
        /// accessToken is ignored in this stub, unlike Firebase, which puts it into the credential
        /// together with the ID token.
        /// </summary>
        public static Credential GetCredential(string idToken, string accessToken) => new Credential(ProviderId, idToken);
    }
}
