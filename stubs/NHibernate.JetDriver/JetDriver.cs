// Stand-in for NHibernate's Jet driver assembly (NHibernate.JetDriver), which is not served here.
// The Jet/Access engine cannot run on this platform either, so this driver talks to SQLite through
// Mono.Data.Sqlite (in Mono's GAC): every .mdb path the code names is then an SQLite file, and the
// code's connection string "Provider=...;Data Source=<path>" opens it as it is.
using System.Data;
using System.Data.Common;
using NHibernate.Driver;

namespace NHibernate.JetDriver
{
    /// <summary>
    /// Driver over Mono.Data.Sqlite: named parameters with '@', one open reader at a time.
    /// </summary>
    public class JetDriver : ReflectionBasedDriver
    {
        public JetDriver()
            : base("Mono.Data.Sqlite",
                   "Mono.Data.Sqlite, Version=4.0.0.0, Culture=neutral, PublicKeyToken=0738eb9f132ed756",
                   "Mono.Data.Sqlite.SqliteConnection",
                   "Mono.Data.Sqlite.SqliteCommand")
        {
        }

        public override DbConnection CreateConnection()
        {
            DbConnection connection = base.CreateConnection();
            // Mono.Data.Sqlite refuses any command on a connection object while its first Open
            // is still running; one Open and Close of an in-memory database first lets the
            // foreign-key command below run while the real file opens.
            connection.ConnectionString = "Data Source=:memory:";
            connection.Open();
            connection.Close();
            connection.StateChange += OnStateChange;
            return connection;
        }

        /// <summary>
        /// Jet keeps the relationships between tables; SQLite checks foreign keys only when a
        /// connection asks for it, so each connection asks as it opens.
        /// </summary>
        private static void OnStateChange(object sender, StateChangeEventArgs e)
        {
            if (e.OriginalState != ConnectionState.Open && e.CurrentState == ConnectionState.Open)
            {
                using (DbCommand command = ((DbConnection)sender).CreateCommand())
                {
                    command.CommandText = "PRAGMA foreign_keys = ON";
                    command.ExecuteNonQuery();
                }
            }
        }

        public override bool UseNamedPrefixInSql
        {
            get { return true; }
        }

        public override bool UseNamedPrefixInParameter
        {
            get { return true; }
        }

        public override string NamedPrefix
        {
            get { return "@"; }
        }

        public override bool SupportsMultipleOpenReaders
        {
            get { return false; }
        }
    }
}
