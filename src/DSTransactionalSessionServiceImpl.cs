/*
 * Wraps NHibernate sessions and transactions to save, update, merge, delete, read and
 * count-free-fetch entities, one at a time or as collections. Each self-contained public method
 * pushes a fresh session through OpenSession, does its work in its own transaction, commits or
 * rolls back, maps selected exceptions through handleException, and pops one session in its
 * finally block with CloseSession. The overloads that take an ISession only forward to that
 * session, leaving transactions, flushing and session lifetime to the caller. Read methods pick a
 * private helper by entity type; the helpers eagerly fetch associations, sometimes across several
 * batched futures, so the returned objects are already loaded when their session is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataManager.Entity;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Transform;

namespace DataManager
{
    //! Default generic data service implementation
    /*! This class implements low level database services (get, put, delete,update of an object or a collection of objects) base on NHibernate framework.
        <b>IMPORTANT NOTE</b> : This class must not be directly instantiated. That is why it is declared with <b><i>internal</i></b> access modifier.
    */
    internal class DSTransactionalSessionServiceImpl
    {
        // NHibernate opened session stack
        protected Stack<ISession> _activeSessions;
        // To get NHibernate active session, an instance of ISessionFactory is required
        protected ISessionFactory _sessionFactory;
        /// <summary>
        /// Flag set by the constructor or SetAutoRelease and returned by GetAutoRelease.
        /// </summary>
        protected Boolean _autoReleaseSession;


        public virtual void SetAutoRelease(Boolean autoReleaseSession) { _autoReleaseSession = autoReleaseSession; }
        public virtual Boolean GetAutoRelease() { return (_autoReleaseSession); }


        // Exception handler. Some exceptions thrown from Framework is checked to print a more user-friendly message
        protected virtual void handleException(Exception e, String headerMsg)
        {
            // Checked first so this case gets the missing-value message. Exceptions matching
            // neither branch are not thrown here, so each caller's bare throw that follows
            // rethrows them unchanged with their stack trace.
            if (e is PropertyValueException)
            {
                String msg = String.Format("{0} : {1}", headerMsg, Utils.GetString("ERROR_MISSING_MANDATORY_VALUE"));
                // Wraps the framework exception in DbException, keeping its source, message and
                // inner exception, so the caller's following throw is never reached in this case.
                throw new DbException(e.Source, msg, e.Message, e.InnerException);
            }
            else if (e is HibernateException || e is System.Data.OleDb.OleDbException)
                throw new DbException(e.Source, headerMsg, e.Message, e.InnerException);
        }

        // Opens a new session and pushes it on the session stack.
        protected virtual ISession grabActiveSession()
        {
            // Every call adds one session to the stack, so each OpenSession must be balanced by
            // one CloseSession, which removes the most recent one.
            _activeSessions.Push(_sessionFactory.OpenSession());
            return (_activeSessions.Peek());
        }

        protected virtual void releaseActiveSession(Boolean forceRelease)
        {
            // On an empty stack nothing happens, so extra CloseSession calls are harmless.
            if (_activeSessions.Count > 0)
            {
                // Forced release disposes every stacked session, including any a caller opened
                // with OpenSession and still holds; otherwise only the top session is popped and
                // disposed.
                if (forceRelease)
                    while (_activeSessions.Count > 0)
                        _activeSessions.Pop().Dispose();
                else
                    _activeSessions.Pop().Dispose();
            }
        }

        public DSTransactionalSessionServiceImpl(ISessionFactory sessionFactory, Boolean autoReleaseSession)
        {
            _sessionFactory = sessionFactory;
            // The stack starts empty, so no session exists until the first OpenSession.
            _activeSessions = new Stack<ISession>();
            _autoReleaseSession = autoReleaseSession;
        }

        // Open a new NHibernate session
        public ISession OpenSession()
        {
            try
            {
                // The returned session is also the top of the stack, so a following CloseSession
                // disposes exactly this session if nothing else was pushed in between.
                return grabActiveSession();
            }
            catch (Exception e)
            {
                // Opening failures become DbException only for the types handleException
                // recognises; other failures are rethrown as they are.
                handleException(e, Utils.GetString("ERROR_DB_SESSON_OPEN"));
                throw;
            }
        }

        public void CloseSession(Boolean force = false)
        {
            try
            {
                // Any exception raised while disposing sessions is swallowed here, so the finally
                // blocks that call this method cannot replace the exception already propagating
                // from the work they guard.
                releaseActiveSession(force);
            }
            catch (Exception)
            { }
        }

        // Save or update the given object.

        public void Add(Object o)
        {
            try
            {
                // Session pushed here is popped by the CloseSession in finally, whether the commit
                // succeeds or not.
                ISession s = OpenSession();
                using (ITransaction transaction = s.BeginTransaction())
                {
                    try
                    {
                        // SaveOrUpdate decides between insert and update by the object's
                        // identifier state in NHibernate, so this method serves both new and
                        // existing objects.
                        s.SaveOrUpdate(o);
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // Rolls back before rethrowing so a failed save leaves no partial changes;
                        // the outer catch then maps the exception.
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_ADD"));
                throw;
            }
            finally { CloseSession(); }
        }

        // Save or Update an object using the given session

        public void Add(Object o, ISession session)
        {
            // Runs in whatever transaction the caller has on this session, with no commit,
            // rollback or exception mapping here.
            session.SaveOrUpdate(o);
        }

        public void AddAll<T>(ICollection<T> coll)
        {
            // Adding a collection is the same work as updating it, so errors are reported with the
            // save message from UpdateAll rather than the add message.
            UpdateAll<T>(coll);
        }

        public void AddAll<T>(ICollection<T> coll, ISession session)
        {
            // Forwards to the session-based UpdateAll, which saves each item without a
            // transaction.
            UpdateAll<T>(coll, session);
        }

        //! Update the given object.
        public void Update(Object o)
        {
            try
            {
                // Same sequence as Add; only the error header passed to handleException differs.
                ISession s = OpenSession();

                using (ITransaction transaction = s.BeginTransaction())
                {
                    try
                    {
                        s.SaveOrUpdate(o);
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_UPDATE"));
                throw;
            }
            finally { CloseSession(); }
        }


        /// <summary>
        /// No transaction or exception mapping; the caller owns both.
        /// </summary>
        public void Update(Object o, ISession session)
        {
            session.SaveOrUpdate(o);
        }

        //! Delete the given object.
        public void Delete(Object o)
        {
            try
            {
                ISession s = OpenSession();
                using (ITransaction transaction = s.BeginTransaction())
                {
                    try
                    {
                        // Delete is queued on the session and sent to the database when the commit
                        // flushes it.
                        s.Delete(o);
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_DEL"));
                throw;
            }
            finally { CloseSession(); }
        }

        public void Delete(Object o, ISession session)
        {
            // Caller must commit the transaction on this session for the delete to reach the
            // database.
            session.Delete(o);
        }

        //! Merge the given object.
        public void Merge(Object o)
        {
            try
            {
                ISession s = OpenSession();
                using (ITransaction transaction = s.BeginTransaction())
                {
                    try
                    {
                        // Merge copies the given object's state onto the session's persistent
                        // instance; the instance it returns is not kept, so the caller's object
                        // stays detached after this method.
                        s.Merge(o);
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                // Reuses the update message, so merge failures read like update failures.
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_UPDATE"));
                throw;
            }
            finally { CloseSession(); }
        }

        public void Merge(Object o, ISession session)
        {
            // The merged instance returned by the session is discarded here as well.
            session.Merge(o);
        }

        //! Return the stored object instance according to the provided id.
        public T GetById<T>(int id)
            where T : class
        {
            try
            {
                // Reads need no transaction; the session still goes on the stack and is popped in
                // finally, so the returned object is detached.
                ISession s = OpenSession();

                Type type = typeof(T);
                // Part and Cutting get eager-fetching helpers so their associations are loaded
                // before the session is disposed; every other type uses a plain Get, which returns
                // null when no row has the id.
                if (type.Equals(typeof(Part)))
                {
                    // The helper returns a Part, so the as-cast to T always succeeds on this
                    // branch.
                    return getPartById(id, s) as T;
                }
                if (type.Equals(typeof(Cutting)))
                {
                    return getCuttingById(id, s) as T;
                }
                else
                    return s.Get<T>(id);
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_GET"));
                throw;
            }
            finally { CloseSession(); }
        }

        public T GetFirst<T>()
        {
            try
            {
                // Limiting to one row lets UniqueResult see at most one result even when the table
                // holds many, and an empty table gives no result rather than an error.
                return OpenSession().CreateCriteria(typeof(T))
                                    .SetMaxResults(1)
                                    .UniqueResult<T>();
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_GET"));
                throw;
            }
            finally { CloseSession(); }
        }

        public ICollection<T> GetAllWithCriteria<T>(NHibernate.Criterion.DetachedCriteria dc)
        {
            try
            {
                ISession s = OpenSession();
                Type type = typeof(T);
                // Binds the caller's detached criteria to this method's session; the criteria
                // object itself can be reused by later calls.
                ICriteria crit = dc.GetExecutableCriteria(s);

                // Type dispatch adds eager joins for five entity types; for any other T the
                // criteria run as given, and IList from List already is an ICollection.
                if (type.Equals(typeof(Part)))
                    return getAllParts(crit, s) as ICollection<T>;
                if (type.Equals(typeof(Sheet)))
                    return getAllSheets(crit, s) as ICollection<T>;
                if (type.Equals(typeof(AppOrder)))
                    return getAllOrders(crit, s) as ICollection<T>;
                if (type.Equals(typeof(Material)))
                    return getAllMaterials(crit, s) as ICollection<T>;
                if (type.Equals(typeof(Cutting)))
                    return getAllCuttings(crit, s) as ICollection<T>;
                else
                    return crit.List<T>();
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_GET"));
                throw;
            }
            finally { CloseSession(); }
        }

        public T GetFirstWithCriteria<T>(NHibernate.Criterion.DetachedCriteria dc)
        {
            try
            {
                ISession s = OpenSession();
                // Unlike GetAllWithCriteria, no type dispatch happens here, so associations load
                // only as their mappings dictate.
                return dc.GetExecutableCriteria(s)
                         .SetMaxResults(1)
                         .UniqueResult<T>();
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_GET"));
                throw;
            }
            finally { CloseSession(); }
        }

        //! Update the given list of objects
        public void UpdateAll<T>(ICollection<T> coll)
        {
            try
            {
                ISession s = OpenSession();
                using (ITransaction transaction = s.BeginTransaction())
                {
                    try
                    {
                        // All items share one transaction: if any SaveOrUpdate or the commit
                        // fails, the rollback undoes the whole collection. An empty collection
                        // commits an empty transaction.
                        foreach (T t in coll)
                        {
                            s.SaveOrUpdate(t);
                        }
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_SAVE"));
                throw;
            }
            finally { CloseSession(); }
        }

        /// <summary>
        /// Items are saved in enumeration order on the caller's session, without a transaction or
        /// exception mapping.
        /// </summary>
        public void UpdateAll<T>(ICollection<T> coll, ISession session)
        {
            foreach (T t in coll)
            {
                session.SaveOrUpdate(t);
            }
        }

        //! Merge the given list of objects
        public void MergeAll<T>(ICollection<T> coll)
            where T : class
        {
            try
            {
                ISession s = OpenSession();
                using (ITransaction transaction = s.BeginTransaction())
                {
                    try
                    {
                        foreach (T t in coll)
                        {
                            // Each item's merged instance is discarded; the given objects stay
                            // detached.
                            s.Merge(t);
                        }
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_SAVE"));
                throw;
            }
            finally { CloseSession(); }
        }

        public void MergeAll<T>(ICollection<T> coll, ISession session)
            where T : class
        {
            // Merges on the caller's session; its transaction decides when the changes are stored.
            foreach (T t in coll)
            {
                session.Merge(t);
            }
        }

        //! Delete the given list of objects
        public void DeleteAll<T>(ICollection<T> coll)
        {
            try
            {
                ISession s = OpenSession();
                using (ITransaction transaction = s.BeginTransaction())
                {
                    try
                    {
                        foreach (T t in coll)
                        {
                            // One failing delete rolls back the deletes of every item in the
                            // collection.
                            s.Delete(t);
                        }
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        transaction.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_OBJECT_DEL"));
                throw;
            }
            finally { CloseSession(); }
        }

        public void DeleteAll<T>(ICollection<T> coll, ISession session)
        {
            foreach (T t in coll)
            {
                session.Delete(t);
            }
        }

        //! Generates a new id.
        public int GenerateNewId()
        {
            try
            {
                ISession s = OpenSession();
                // The id is produced by the generator from IdGenerator using this method's
                // session, which is disposed once the id is returned.
                return IdGenerator().NewId(s);
            }
            catch (Exception e)
            {
                handleException(e, Utils.GetString("ERROR_DB_GEN_ID"));
                throw;
            }
            finally { CloseSession(); }
        }

        public IdGenerator IdGenerator()
        {
            // Returns the QuickIdGenerator instance obtained from its instance method, which
            // GenerateNewId uses for each new id.
            return QuickIdGenerator.instance();
        }


        private Part getPartById(int id, ISession session)
        {
            // One query joins the part's order and customer, material and material type, and
            // contours with their values, so every reference the part exposes is loaded before the
            // session closes. Reading Value runs the query immediately.
            return session.Query<Part>()
                          .Where(p => p.Id == id)
                          .Fetch(p => p.AppOrder).ThenFetch(o => o.Customer)
                          .Fetch(p => p.Material).ThenFetch(m => m.MaterialType)
                          .FetchMany(p => p.PartContour).ThenFetchMany(pc => pc.ContourContourValue)
                          .ToFutureValue().Value;
        }

        private Cutting getCuttingById(int id, ISession session)
        {
            // First future loads all parts with their order, material and contour data into the
            // session, so parts reached later through cutting parts are already initialised
            // instead of lazy proxies.
            session.Query<Part>()
                   .Fetch(p => p.AppOrder).ThenFetch(o => o.Customer)
                   .Fetch(p => p.Material).ThenFetch(m => m.MaterialType)
                   .FetchMany(p => p.PartContour).ThenFetchMany(pc => pc.ContourContourValue)
                   .ToFuture();

            // Second future loads this cutting's line and material collections; splitting
            // collections over separate queries keeps each join to two collection paths, so rows
            // multiply less than joining all four at once.
            session.Query<Cutting>()
                   .Where(c => c.Id == id)
                   .FetchMany(c => c.CuttingCuttingLine).ThenFetch(cl => cl.Sheet)
                   .FetchMany(c => c.CuttingCuttingMaterial).ThenFetch(cm => cm.Material)
                   .ToFuture();

            // Reading Value runs all three pending futures in one batch; the session's identity
            // map keeps one Cutting instance for the id, so the collections fetched by the
            // separate queries all end up on the returned object.
            return session.Query<Cutting>()
                                .Where(c => c.Id == id)
                                .FetchMany(c => c.CuttingCuttingPart).ThenFetch(cp => cp.Part)
                                .FetchMany(c => c.CuttingCuttingSheet).ThenFetch(cs => cs.Sheet)
                                .ToFutureValue().Value;
        }


        private ICollection<Part> getAllParts(ISession session)
        {
            // Joins the same associations as getPartById, but for all parts; ToList runs the query
            // at once.
            return session.Query<Part>()
                          .Fetch(p => p.AppOrder).ThenFetch(o => o.Customer)
                          .Fetch(p => p.Material).ThenFetch(m => m.MaterialType)
                          .FetchMany(p => p.PartContour).ThenFetchMany(pc => pc.ContourContourValue)
                          .ToList<Part>(); // without eager fetch it was giving a lazy exception
        }

        private ICollection<Part> getAllParts(ICriteria c, ISession s)
        {
            // Left outer joins keep parts that have no material, order or contours. Joining the
            // contour and value collections repeats each part once per row, so DistinctRootEntity
            // collapses the result to one instance per part.
            return c.CreateAlias("Material", "m", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("Material", FetchMode.Eager)
                    .CreateAlias("AppOrder", "o", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("o.Customer", FetchMode.Eager)
                    .SetFetchMode("PartContour", FetchMode.Eager)
                    .CreateAlias("PartContour", "pc", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("pc.ContourContourValue", FetchMode.Eager)
                    .CreateAlias("pc.ContourContourValue", "pcv", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetResultTransformer(Transformers.DistinctRootEntity)
                    .List<Part>();
        }

        private ICollection<Sheet> getAllSheets(ISession session)
        {
            // Loads every sheet with its sheet type and its material with material type in one
            // query.
            return session.Query<Sheet>()
                          .Fetch(s => s.SheetType)
                          .Fetch(s => s.Material).ThenFetch(m => m.MaterialType)
                          .ToList<Sheet>(); // without eager fetch it was giving a lazy exception
        }

        private ICollection<Sheet> getAllSheets(ICriteria c, ISession s)
        {
            // Left joins keep sheets with no material or sheet type; the distinct transformer
            // removes repeated roots from the joins.
            return c.CreateAlias("Material", "m", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("Material", FetchMode.Eager)
                    .CreateAlias("SheetType", "st", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("SheetType", FetchMode.Eager)
                    .SetResultTransformer(Transformers.DistinctRootEntity)
                    .List<Sheet>();            
        }

        private ICollection<AppOrder> getAllOrders(ISession session)
        {
            // Only the customer reference is eager, so an order's other associations stay as the
            // mapping loads them.
            return session.Query<AppOrder>()
                          .Fetch(o => o.Customer)
                          .ToList<AppOrder>(); // without eager fetch it was giving a lazy exception
        }

        private ICollection<AppOrder> getAllOrders(ICriteria c, ISession s)
        {
            // Orders without a customer are kept by the left outer join.
            return c.CreateAlias("Customer", "c", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("Customer", FetchMode.Eager)
                    .SetResultTransformer(Transformers.DistinctRootEntity)
                    .List<AppOrder>();
        }

        private ICollection<Material> getAllMaterials(ISession session)
        {
            // Loads every material with its material type and unit type.
            return session.Query<Material>()
                          .Fetch(m => m.MaterialType)
                          .Fetch(m => m.UnitType)
                          .ToList<Material>(); // without eager fetch it was giving a lazy exception
        }

        private ICollection<Material> getAllMaterials(ICriteria c, ISession s)
        {
            // Results are sorted ascending by Title after duplicate roots are removed; materials
            // with no type or unit still appear through the left joins.
            return c.CreateAlias("MaterialType", "mt", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("MaterialType", FetchMode.Eager)
                    .CreateAlias("UnitType", "ut", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("UnitType", FetchMode.Eager)
                    .SetResultTransformer(Transformers.DistinctRootEntity)
                    .AddOrder(NHibernate.Criterion.Order.Asc("Title"))
                    .List<Material>();
        }


        private ICollection<Cutting> getAllCuttings(ISession session)
        {
            // Queues a future loading all parts with their associations into the session before
            // the cutting query runs.
            session.Query<Part>()
                   .Fetch(p => p.AppOrder).ThenFetch(o => o.Customer)
                   .Fetch(p => p.Material).ThenFetch(m => m.MaterialType)
                   .FetchMany(p => p.PartContour).ThenFetchMany(pc => pc.ContourContourValue)
                   .ToFuture();

            // One query joins all four cutting collections and the entity each item points to.
            return session.Query<Cutting>()
                                .FetchMany(c => c.CuttingCuttingLine).ThenFetch(cl => cl.Sheet)
                                .FetchMany(c => c.CuttingCuttingMaterial).ThenFetch(cm => cm.Material)
                                .FetchMany(c => c.CuttingCuttingPart).ThenFetch(cp => cp.Part)
                                .FetchMany(c => c.CuttingCuttingSheet).ThenFetch(cs => cs.Sheet)
                                .ToList<Cutting>(); // without eager fetch it was giving a lazy exception
        }

        private ICollection<Cutting> getAllCuttings(ICriteria c, ISession s)
        {
            // Queues a future that eagerly loads every part with material, order and customer, and
            // contours with their values, regardless of the caller's criteria, so parts reached
            // through cutting parts are initialised in the session.
            s.CreateCriteria<Part>()
                .SetFetchMode("Material", FetchMode.Eager)
                .CreateAlias("AppOrder", "o", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .SetFetchMode("o.Customer", FetchMode.Eager)
                .CreateAlias("PartContour", "pc", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .SetFetchMode("PartContour", FetchMode.Eager)
                .CreateAlias("pc.ContourContourValue", "pcv", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .SetFetchMode("pcv.ContourContourValue", FetchMode.Eager)
                .SetResultTransformer(Transformers.DistinctRootEntity)
                .Future<Part>();


            // This future fetches the line and material collections for all cuttings, whatever
            // criteria the caller supplied. The caller's criteria below runs as a future too, so
            // reading it executes this future and the part future before it in one batch.
            s.CreateCriteria<Cutting>()
                .CreateAlias("CuttingCuttingLine", "cl", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .SetFetchMode("CuttingCuttingLine", FetchMode.Eager)
                .CreateAlias("CuttingCuttingMaterial", "cm", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                .SetFetchMode("CuttingCuttingMaterial", FetchMode.Eager)
                .Future<Cutting>();

            // The caller's criteria gain the sheet and part collections and only these cuttings
            // are returned; the collections loaded by the earlier cutting future attach to the
            // same instances through the session's identity map.
            return c.CreateAlias("CuttingCuttingSheet", "cs", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("CuttingCuttingSheet", FetchMode.Eager)
                    .CreateAlias("CuttingCuttingPart", "cp", NHibernate.SqlCommand.JoinType.LeftOuterJoin)
                    .SetFetchMode("CuttingCuttingPart", FetchMode.Eager)
                    .SetResultTransformer(Transformers.DistinctRootEntity)
                    .Future<Cutting>().ToList();
        }
    }
}
