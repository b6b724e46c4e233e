using DataManager.Entity;
using NHibernate;

namespace DataManager
{
    /// <summary>
    /// The one shared id generator. It reads the counter row once, hands out ids from memory and
    /// writes the counter back only on Close. While it holds ids the row is marked out of sync, so
    /// a process that ends without Close leaves the counter for AuditDataService to resync.
    /// </summary>
    internal class QuickIdGenerator : IdGenerator
    {
        private static QuickIdGenerator _instance = null;

        private ISessionFactory _sessionFactory;
        /// <summary>
        /// The next id to hand out; null until the counter row has been read.
        /// </summary>
        private int? _nextId;

        private QuickIdGenerator()
        {
        }

        public static QuickIdGenerator instance()
        {
            if (_instance == null)
            {
                _instance = new QuickIdGenerator();
            }
            return _instance;
        }

        public int NewId(ISession session)
        {
            lock (this)
            {
                if (!_nextId.HasValue)
                {
                    _AssignedIdTable counter = session.CreateCriteria<_AssignedIdTable>()
                                                      .SetMaxResults(1)
                                                      .UniqueResult<_AssignedIdTable>();
                    // The row is marked out of sync in the database only; evicting the loaded
                    // copy keeps this session from handing out its stale IsSync later.
                    session.Evict(counter);
                    session.CreateQuery("UPDATE _AssignedIdTable SET IsSync = :isSync WHERE Id = :id")
                           .SetParameter("isSync", false)
                           .SetParameter("id", counter.Id)
                           .ExecuteUpdate();
                    _nextId = counter.NextId;
                    _sessionFactory = session.SessionFactory;
                }
                return _nextId++.Value;
            }
        }

        public void Close()
        {
            lock (this)
            {
                if (!_nextId.HasValue)
                {
                    return;
                }
                using (ISession session = _sessionFactory.OpenSession())
                using (ITransaction transaction = session.BeginTransaction())
                {
                    session.CreateQuery("UPDATE _AssignedIdTable SET NextId = :nextId, IsSync = :isSync")
                           .SetParameter("nextId", _nextId.Value)
                           .SetParameter("isSync", true)
                           .ExecuteUpdate();
                    transaction.Commit();
                }
                _nextId = null;
            }
        }
    }
}
