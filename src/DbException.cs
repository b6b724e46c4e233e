using System;

namespace DataManager
{
    /// <summary>
    /// A database error as the services report it: a message for the user, the source of the
    /// underlying error and that error's own message as details. It is not a HibernateException,
    /// so callers that wrap only HibernateException pass it on as it is.
    /// </summary>
    public class DbException : Exception
    {
        public DbException(string source, string message, string details, Exception inner)
            : base(message, inner)
        {
            Source = source;
            Details = details;
        }

        public string Details { get; private set; }
    }
}
