/*
 * Internal contract for drawing new int ids from an NHibernate session, with Close.
 */
using NHibernate;

namespace DataManager
{
    interface IdGenerator
    {
        int NewId(ISession session);
        void Close();
    }
}
