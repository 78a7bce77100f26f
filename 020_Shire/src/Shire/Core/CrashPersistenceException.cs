/*
 * Exception type signalling that crash information could not be persisted.
 */
namespace Shire.Core
{
    public class CrashPersistenceException : System.Exception
    {
        public const string Message = "An unknown problem prevented us from persisting crash information, but a crash did occur.";

        public CrashPersistenceException()
        { }
    }
}
