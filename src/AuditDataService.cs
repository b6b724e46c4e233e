/*
 * Resynchronizes a stored id counter with the largest identifier found in the entity tables.
 * Perform opens a session through DataService and, inside one transaction, reads the
 * _AssignedIdTable row. When that row is not marked as synced, it sets NextId to one more than the
 * overall maximum id, marks the row synced and commits. Failures roll back, NHibernate and OleDb
 * exceptions are wrapped in DbException with a localized message, and the session is closed in the
 * finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NHibernate;
using NHibernate.Criterion;
using DataManager.Entity;
using System.Data.OleDb;

namespace DataManager
{
    public class AuditDataService
    {
        private static AuditDataService _instance = null;
        private static DataService _ds;

        #region initialization

        private AuditDataService() { }

        public static AuditDataService instance()
        {
            if (_instance == null)
            {
                _instance = new AuditDataService();
                _ds = DataService.instance();
            }
            return _instance;
        }

        #endregion

        public bool Perform()
        {
            try
            {
                ISession s = _ds.OpenSession();
                using (ITransaction tx = s.BeginTransaction())
                {
                    try
                    {
                        _AssignedIdTable assignTable = _ds.GetFirst<_AssignedIdTable>();
                        // When the row is already synced, nothing is written and no commit
                        // happens, but Perform still returns true.
                        if (!assignTable.IsSync)
                        {
                            // For example, if the table maxima are 12, 40 and 7, the maximum is 40
                            // and NextId becomes 41.
                            assignTable.NextId = getDatabaseMaxId(s) + 1;
                            assignTable.IsSync = true;
                            _ds.Update(assignTable, s);
                            tx.Commit();
                        }
                    }
                    catch (System.Exception)
                    {
                        // Rolls back before rethrowing, so the outer handler sees the original
                        // exception and no partial update stays.
                        tx.Rollback();
                        throw;
                    }
                }            
            }
            catch (System.Exception ex)
            {
                // Only NHibernate and OleDb exceptions are converted to DbException; any other
                // exception propagates unchanged.
                if ((ex is HibernateException) || (ex is OleDbException))
                    throw new DbException(ex.Source, Utils.GetString("ERROR_DB_AUDIT"), ex.Message, ex.InnerException);
                else
                    throw;
            }
            finally
            {
                _ds.CloseSession(false);
            }
            // Reaching this line means no exception escaped, so a failure is reported by an
            // exception rather than by a false result.
            return true;
        }

        /// <summary>
        /// Only the entity types listed below contribute to the maximum, so a type left out of this
        /// list cannot raise NextId. The HashSet drops equal values, which does not change the
        /// result of Max.
        /// </summary>
        private int getDatabaseMaxId(ISession session)
        {
            // get max id value for all tables and store it in a hashset
            var maxIds = new HashSet<int>();
            maxIds.Add(getMaxId<AppOrder>(session));
            maxIds.Add(getMaxId<Block>(session));
            maxIds.Add(getMaxId<Cell>(session));
            maxIds.Add(getMaxId<Contour>(session));
            maxIds.Add(getMaxId<ContourValue>(session));
            maxIds.Add(getMaxId<Customer>(session));
            maxIds.Add(getMaxId<Cutting>(session));
            maxIds.Add(getMaxId<CuttingPart>(session));
            maxIds.Add(getMaxId<CuttingSheet>(session));
            maxIds.Add(getMaxId<CuttingLine>(session));
            maxIds.Add(getMaxId<CuttingMaterial>(session));
            maxIds.Add(getMaxId<Material>(session));
            maxIds.Add(getMaxId<MaterialType>(session));
            maxIds.Add(getMaxId<Part>(session));
            maxIds.Add(getMaxId<Report>(session));
            maxIds.Add(getMaxId<Sheet>(session));
            // return max value of max ids
            return maxIds.Max();
        }

        /// <summary>
        /// An empty table falls back to Data.ID_INIT_VALUE. A failing query stops the resync, so
        /// the counter is never set below ids that table may hold.
        /// </summary>
        private int getMaxId<T>(ISession session) where T : class
        {
            DetachedCriteria dc = DetachedCriteria.For<T>();
            // Projects the maximum identifier of T's table as a single value instead of loading
            // entities.
            dc.SetProjection(Projections.Max(Projections.Id()));
            // An empty table yields a null maximum.
            return _ds.GetAllWithCriteria<int?>(dc).FirstOrDefault() ?? Data.ID_INIT_VALUE;
        }
    }
}
