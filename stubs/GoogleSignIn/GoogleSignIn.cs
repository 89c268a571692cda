// Stand-in for the Google Sign-In Unity plugin (namespace Google, not available here): only the members this project
// calls. No sign-in service is reached. The Google account this device holds is the setting PROGRAM_GOOGLE_ACCOUNT
// ("Name <email>"): the interactive sign-in's account chooser picks it; without one it ends as the user cancelling.
using System;
using System.Threading.Tasks;

namespace Google
{
    public enum GoogleSignInStatusCode { Success, SignInRequired, Canceled }

    public class GoogleSignInConfiguration
    {
        public string WebClientId;
        public bool UseGameSignIn;
        public bool RequestEmail;
        public bool RequestIdToken;
    }

    public class GoogleSignInUser
    {
        public string DisplayName { get; internal set; }
        public string Email { get; internal set; }
        public Uri ImageUrl { get; internal set; }
        public string UserId { get; internal set; }
    }

    public class GoogleSignIn
    {
        public class SignInException : Exception
        {
            public SignInException(GoogleSignInStatusCode status) : base("Sign-in failed: " + status) { Status = status; }
            public GoogleSignInStatusCode Status { get; }
        }

        // The answer of a sign-in (the user, or none), read through FutureAPIImpl as the plugin's futures are.
        class Answer : FutureAPIImpl<GoogleSignInUser>
        {
            public Answer(GoogleSignInStatusCode status, GoogleSignInUser user = null) { Status = status; Result = user; }
            public bool Pending => false;
            public GoogleSignInStatusCode Status { get; }
            public GoogleSignInUser Result { get; }
        }

        // The device's account, "Name <email>" (or a bare email), or null.
        static GoogleSignInUser DeviceAccount()
        {
            string account = Environment.GetEnvironmentVariable("PROGRAM_GOOGLE_ACCOUNT")?.Trim();
            if (string.IsNullOrEmpty(account)) return null;
            int open = account.LastIndexOf('<');
            if (open < 0) return new GoogleSignInUser { Email = account };
            return new GoogleSignInUser { DisplayName = account.Substring(0, open).Trim(), Email = account.Substring(open + 1).TrimEnd('>').Trim() };
        }

        static GoogleSignIn _instance;
        public static GoogleSignInConfiguration Configuration { get; set; }
        public static GoogleSignIn DefaultInstance => _instance ??= new GoogleSignIn();

        // The interactive sign-in: the chooser picks the device's account; with none it ends as cancelled by the user.
        public Task<GoogleSignInUser> SignIn() => DeviceAccount() is GoogleSignInUser user
            ? Complete(new Answer(GoogleSignInStatusCode.Success, user)) : Complete(new Answer(GoogleSignInStatusCode.Canceled));

        // No account has signed in before, so a silent sign-in asks for an interactive one.
        public Task<GoogleSignInUser> SignInSilently() => Complete(new Answer(GoogleSignInStatusCode.SignInRequired));

        public void SignOut() { }
        public void Disconnect() { }

        static Task<GoogleSignInUser> Complete(FutureAPIImpl<GoogleSignInUser> answer)
        {
            var tcs = new TaskCompletionSource<GoogleSignInUser>();
            if (answer.Status == GoogleSignInStatusCode.Success) tcs.SetResult(answer.Result);
            else if (answer.Status == GoogleSignInStatusCode.Canceled) tcs.SetCanceled();
            else tcs.SetException(new SignInException(answer.Status));
            return tcs.Task;
        }
    }
}
