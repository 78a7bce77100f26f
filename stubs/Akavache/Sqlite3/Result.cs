// Stand-in for Akavache.Sqlite3's result type: an operation's outcome, either a success holding its
// value or an error holding what went wrong.
namespace Akavache.Sqlite3
{
    public abstract class Result<TSuccess, TError>
    {
        private Result()
        {
        }

        public sealed class Success : Result<TSuccess, TError>
        {
            public TSuccess Value { get; }

            public Success(TSuccess value)
            {
                Value = value;
            }
        }

        public sealed class Error : Result<TSuccess, TError>
        {
            public TError Value { get; }

            public Error(TError value)
            {
                Value = value;
            }
        }
    }
}
