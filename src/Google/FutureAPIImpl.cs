/*
 * Internal read-only contract for an operation's pending flag, status code and T result.
 */
namespace Google
{
    internal interface FutureAPIImpl<T>
    {
        bool Pending { get; }

        GoogleSignInStatusCode Status { get; }

        T Result { get; }
    }
}
