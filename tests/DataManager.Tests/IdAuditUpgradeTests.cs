/*
 * Tests the shared id counter kept in _AssignedIdTable, the audit that resyncs that counter with
 * stored ids, and the upgrades applied from a separate upgrade database when the main database
 * opens. Each scenario runs in one or more child processes that all use the same database file.
 * This lets one test show what a later process finds after an earlier one ends, with or without
 * Shutdown. Upgrade databases are built in the test process from the template, then named to the
 * child through SystemSettings before DataService.instance() is called.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataManager.Entity;
using NHibernate;
using Xunit;

namespace DataManager.Tests
{
    public class IdAuditUpgradeTests
    {
        private readonly DataService ds = MainDb.Ds;

        /// <summary>
        /// The counter row holds NextId, the next id to hand out, and IsSync, which marks whether
        /// the stored NextId can be trusted.
        /// </summary>
        private static _AssignedIdTable Counter(DataService main)
        {
            return main.GetFirst<_AssignedIdTable>();
        }

        [Fact]
        public void NewIdsNeverRepeatAndContinueAfterShutdownAndInANewProcess()
        {
            string main = Path.Combine(NewProcess.NewFolder(), "main.mdb");
            var first = (int[])NewProcess.Run(() =>
            {
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                DataService ds = DataService.instance();
                // The first id comes from a call outside any session and the second from inside an
                // open session; both take from one sequence.
                var ids = new List<int> { ds.GenerateNewId() };
                ds.OpenSession();
                ids.Add(ds.GenerateNewId());
                // K3ImportDataService continues the same sequence, giving init + 2.
                ids.Add(K3ImportDataService.instance().GenerateNewId());
                ds.CloseSession();
                // While the service is live the stored counter is out of sync (0). After Shutdown
                // it holds NextId init + 3 and is in sync (1). Handing out init + 3 afterwards
                // marks it out of sync again (0).
                _AssignedIdTable handingOut = Counter(ds);
                ds.Shutdown();
                _AssignedIdTable closed = Counter(ds);
                ids.Add(ds.GenerateNewId());
                ids.AddRange(new[] { handingOut.IsSync ? 1 : 0, closed.NextId, closed.IsSync ? 1 : 0, Counter(ds).IsSync ? 1 : 0 });
                // The second Shutdown stores the counter again, so the next process starts at init
                // + 4.
                ds.Shutdown();
                NewProcess.Result(ids.ToArray());
            }, "main", main);

            int init = Data.IdGenerator.INIT_VALUE;
            Assert.Equal(new[] { init, init + 1, init + 2, init + 3, 0, init + 3, 1, 0 }, first);

            var next = (int)NewProcess.Run(() =>
            {
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                NewProcess.Result(DataService.instance().GenerateNewId());
            }, "main", main);
            Assert.Equal(init + 4, next);
        }

        [Fact]
        public void TheAuditResyncsACounterLeftOutOfSyncAndLeavesOneInSync()
        {
            // This process also stores a sheet with id 5000, far beyond the counter, and ends
            // without Shutdown.
            string main = Path.Combine(NewProcess.NewFolder(), "main.mdb");
            // A process that ends without Shutdown, after storing ids the counter does not know.
            NewProcess.Run(() =>
            {
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                DataService ds = DataService.instance();
                ds.Add(new Customer { Id = ds.GenerateNewId() });
                var material = new Material { Id = ds.GenerateNewId() };
                ds.Add(material);
                ds.Add(new Sheet { Id = 5000, Material = material });
            }, "main", main);

            var reopened = (object[])NewProcess.Run(() =>
            {
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                DataService ds = DataService.instance();
                NewProcess.Result(new object[] { ds.IsDatabaseAudited, ds.IsDatabaseAuditError, Counter(ds).NextId, Counter(ds).IsSync });
            }, "main", main);
            // Opening again runs the audit, which resyncs the counter to the highest stored id
            // plus one: 5000 + 1 = 5001.
            Assert.Equal(new object[] { true, false, 5001, true }, reopened);

            var inSync = (object[])NewProcess.Run(() =>
            {
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                DataService ds = DataService.instance();
                // Cell 9000 is stored while the counter is in sync. Perform still returns true but
                // leaves NextId at 5001, so an in-sync counter is not recounted.
                ds.Add(new Cell { Id = 9000 });
                NewProcess.Result(new object[] { AuditDataService.instance().Perform(), Counter(ds).NextId, Counter(ds).IsSync });
            }, "main", main);
            Assert.Equal(new object[] { true, 5001, true }, inSync);

            // A table that cannot be read stops the resync instead of being counted as empty.
            var unreadable = (object[])NewProcess.Run(() =>
            {
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                DataService ds = DataService.instance();
                _AssignedIdTable counter = Counter(ds);
                // Marking the counter out of sync forces the next Perform to recount, and dropping
                // Report makes one table unreadable.
                counter.IsSync = false;
                ds.Update(counter);
                ds.OpenSession().CreateSQLQuery("DROP TABLE Report").ExecuteUpdate();
                ds.CloseSession();
                // Perform throws DbException and the counter stays out of sync, so no partial
                // count is stored.
                NewProcess.Result(new object[] { Record.Exception(() => AuditDataService.instance().Perform()) is DbException, Counter(ds).IsSync });
            }, "main", main);
            Assert.Equal(new object[] { true, false }, unreadable);
        }

        /// <summary>
        /// Builds an upgrade database from the template holding the given upgrade rows and the
        /// descriptions of versions 2 and 3, and returns its path.
        /// </summary>
        private static string UpgradeDatabase(params Upgrades[] upgrades)
        {
            string path = Path.Combine(NewProcess.NewFolder(), "upgrade.mdb");
            DataService uds = DataService.instance(path, false);
            uds.AddAll(upgrades);
            uds.AddAll(new List<Versions>
            {
                new Versions { Id = 2, Description = "Second" },
                new Versions { Id = 3, Description = "Third" }
            });
            return path;
        }

        /// <summary>
        /// Runs in a child process and returns, in order: the upgraded and upgrade-error flags, the
        /// current version's Id, VersionID and Description, which of the two marker tables exist,
        /// and the logged steps in insertion order when UpgradeLog exists.
        /// </summary>
        private static void OpenMainWithUpgrade()
        {
            UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
            SystemSettings.UPGRADE_MDB_DATABASE_PATH = (string)NewProcess.Data("upgrade");
            DataService ds = DataService.instance();
            DbVersion version = Utils.getCurrentVersion(ds);
            var result = new List<object> { ds.IsDatabaseUpgraded, ds.IsDatabaseUpgradeError, version.Id, version.VersionID, version.Description };
            ISession session = ds.OpenSession();
            result.Add(string.Join(",", session.CreateSQLQuery("SELECT name FROM sqlite_master WHERE name IN ('UpgradeLog', 'UpgradeHalf')").List<string>()));
            // result[5] is the comma-joined list of existing marker tables; steps are read only
            // when UpgradeLog alone exists.
            if (result[5].Equals("UpgradeLog"))
            {
                result.Add(string.Join(",", session.CreateSQLQuery("SELECT Step FROM UpgradeLog ORDER BY rowid").List<string>()));
            }
            ds.CloseSession();
            NewProcess.Result(result.ToArray());
        }

        [Fact]
        public void UpgradesNewerThanTheCurrentVersionAreAppliedInOrderOnOpening()
        {
            // Rows run by VersionID, then USort, so 2.1 creates the log table before 2.2 writes to
            // it. The INITIAL_VERSION row is not newer and must not run, or its statement would
            // fail.
            string upgrade = UpgradeDatabase(
                new Upgrades { Id = 1, VersionID = 2, USort = 2, SQLCommands = "INSERT INTO UpgradeLog (Step) VALUES ('2.2')" },
                new Upgrades { Id = 2, VersionID = 2, USort = 1, SQLCommands = "CREATE TABLE UpgradeLog (Step TEXT); INSERT INTO UpgradeLog (Step) VALUES ('2.1')" },
                new Upgrades { Id = 3, VersionID = 3, USort = 1, SQLCommands = "INSERT INTO UpgradeLog (Step) VALUES ('3.1');" },
                new Upgrades { Id = 4, VersionID = Data.Version.INITIAL_VERSION, USort = 1, SQLCommands = "INSERT INTO NoSuchTable VALUES (1)" });
            string main = Path.Combine(NewProcess.NewFolder(), "main.mdb");

            var opened = (object[])NewProcess.Run(OpenMainWithUpgrade, "main", main, "upgrade", upgrade);
            // The database is upgraded without error, and the current version row has Id 2 and
            // VersionID 3.
            Assert.Equal(new object[] { true, false, 2, 3 }, opened.Take(4));
            Assert.Contains("Third", (string)opened[4]);
            Assert.Equal(new object[] { "UpgradeLog", "2.1,2.2,3.1" }, opened.Skip(5));

            // Nothing newer: opening again changes nothing.
            var again = (object[])NewProcess.Run(OpenMainWithUpgrade, "main", main, "upgrade", upgrade);
            // With nothing newer, the flag is false and the version and log are unchanged.
            Assert.Equal(new object[] { false, false, 2, 3, opened[4], "UpgradeLog", "2.1,2.2,3.1" }, again);
        }

        [Fact]
        public void AFailingUpgradeStatementRollsTheWholeBatchBack()
        {
            string upgrade = UpgradeDatabase(
                new Upgrades { Id = 1, VersionID = 2, USort = 1, SQLCommands = "CREATE TABLE UpgradeLog (Step TEXT)" },
                new Upgrades { Id = 2, VersionID = 3, USort = 1, SQLCommands = "CREATE TABLE UpgradeHalf (Step TEXT); INSERT INTO NoSuchTable VALUES (1)" });
            string main = Path.Combine(NewProcess.NewFolder(), "main.mdb");

            var opened = (object[])NewProcess.Run(OpenMainWithUpgrade, "main", main, "upgrade", upgrade);
            // Neither marker table exists, so even version 2's table was rolled back. The version
            // stays initial with the VERSION_NAME description, and the error flag is set.
            Assert.Equal(new object[] { false, true, Data.Version.ID, Data.Version.INITIAL_VERSION, Utils.GetString("VERSION_NAME"), "" }, opened);

            var direct = (string)NewProcess.Run(() =>
            {
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                DataService ds = DataService.instance();
                UpgradeDataService uds = UpgradeDataService.instance((string)NewProcess.Data("upgrade"));
                DbVersion current = Utils.getCurrentVersion(ds);
                try
                {
                    // Applying the same upgrades directly throws DbException with the
                    // ERROR_DB_UPGRADE message, and the stored version is still INITIAL_VERSION
                    // afterwards.
                    uds.ApplyUpgrades(current, uds.GetAllUpgradesFromVersion(current));
                    NewProcess.Result("applied");
                }
                catch (DbException e)
                {
                    NewProcess.Result(e.Message + "|" + Utils.getCurrentVersion(ds).VersionID);
                }
            }, "main", main, "upgrade", upgrade);
            Assert.Equal(Utils.GetString("ERROR_DB_UPGRADE") + "|" + Data.Version.INITIAL_VERSION, direct);
        }
    }
}
