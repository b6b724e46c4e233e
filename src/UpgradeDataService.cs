/*
 * Applies schema upgrades stored in a separate upgrade database to the main database. A single
 * shared instance holds two services: _uds reads Upgrades and Versions rows from the upgrade
 * database, and _ds runs the SQL and records the new version in the main one. Callers first fetch
 * the upgrades newer than the current version, then pass them to ApplyUpgrades, which runs
 * everything in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataManager.Entity;
using NHibernate.Criterion;

namespace DataManager
{
    public class UpgradeDataService
    {
        private static String SQL_DELIM = ";";
        private static UpgradeDataService _instance = null;
        private static DataService _uds = null;
        private static DataService _ds = null;

        private UpgradeDataService()
        {
        }

        /// <summary>
        /// Only the first call builds the services; dbPath on later calls is ignored. Opening the
        /// upgrade path through DataService creates the file from the template if none exists
        /// there.
        /// </summary>
        public static UpgradeDataService instance(String dbPath)
        {
            if (_instance == null)
            {
                _instance = new UpgradeDataService();
                _uds = DataService.instance(dbPath, false);
                _ds = DataService.instance();
            }

            return _instance;
        }

        public ICollection<Upgrades> GetAllUpgradesFromVersion(DbVersion currentVersion)
        {
            DetachedCriteria dc = DetachedCriteria.For<Upgrades>();
            // Returns strictly newer versions only: a current version of 5 yields rows for 6, 7
            // and so on, ordered by version and then by USort within a version.
            dc.Add(Restrictions.Gt("VersionID", currentVersion.VersionID));
            dc.AddOrder(Order.Asc("VersionID"));
            dc.AddOrder(Order.Asc("USort"));
            return _uds.GetAllWithCriteria<Upgrades>(dc);
        }

        /// <summary>
        /// Применить обновления базы данных
        /// </summary>
        public void ApplyUpgrades(DbVersion currentVersion, ICollection<Upgrades> upgrades)
        {
            try
            {
                var session = _ds.OpenSession();
                using (var trans = session.BeginTransaction())
                {
                    try
                    {
                        // Начиная с текущей версии БД, применяем все доступные обновления,
                        // затем сохраняем состояние версии
                        foreach (Upgrades u in upgrades)
                        {
                            // Each upgrade's text holds several statements separated by ";". Empty
                            // pieces are dropped, and the rest are trimmed and executed one by one
                            // in the same transaction.
                            var sqlCommands = u.SQLCommands.Split(
                                new String[] { SQL_DELIM },
                                StringSplitOptions.RemoveEmptyEntries);
                            foreach (String scRaw in sqlCommands)
                            {
                                String sc = scRaw.Trim();
                                session.CreateSQLQuery(sc).ExecuteUpdate();
                            }
                        }
                        // On an empty list, Last throws. That rolls back the transaction and
                        // propagates unchanged, since it is not a database exception.
                        Upgrades lastUpgrade = upgrades.Last();
                        if (lastUpgrade != null)
                        {
                            // The caller's DbVersion object is changed in place and added as a new
                            // record with the next Id. A later getCurrentVersion, which takes the
                            // highest Id, then sees the new version.
                            currentVersion.Id++;
                            currentVersion.VersionID = lastUpgrade.VersionID;
                            currentVersion.Description = String.Format(Utils.GetString("DB_UPGRADE_DESCR"),
                                getUpgradeDescriptionByUpgradeVersion(lastUpgrade.VersionID),
                                DateTime.Now);
                            _ds.Add(currentVersion, session);                     
                        }
                        trans.Commit();
                    }
                    catch (Exception)
                    {
                        trans.Rollback();
                        throw;
                    }
                }
            }
            catch (Exception e)
            {
                if (e is NHibernate.HibernateException ||
                    e is System.Data.OleDb.OleDbException)
                {
                    throw new DbException(e.Source, 
                        Utils.GetString("ERROR_DB_UPGRADE"),
                        e.Message, e.InnerException); 
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                _ds.CloseSession();
            }
        }

        /// <summary>
        /// Any failure, including a missing Versions row, yields an empty description instead of
        /// stopping the upgrade.
        /// </summary>
        private String getUpgradeDescriptionByUpgradeVersion(int id)
        {
            try
            {
                Versions v = _uds.GetById<Versions>(id);
                return v.Description;
            }
            catch (Exception)
            {
            }
            return String.Empty;
        }
    }
}
