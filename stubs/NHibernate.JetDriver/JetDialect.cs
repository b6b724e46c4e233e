// Stand-in for the Jet dialect of NHibernate's Jet driver assembly, which is not served here: the
// stand-in JetDriver talks to SQLite, so the dialect is NHibernate's own SQLite dialect.
using System.Data;
using NHibernate.Dialect;

namespace NHibernate.JetDriver
{
    public class JetDialect : SQLiteDialect
    {
        protected override void RegisterColumnTypes()
        {
            base.RegisterColumnTypes();
            // Jet's names for a double and a decimal. Mono.Data.Sqlite reads a column declared REAL
            // as a float, which would cut them to single precision.
            RegisterColumnType(DbType.Double, "DOUBLE");
            RegisterColumnType(DbType.Decimal, "DECIMAL");
        }
    }
}
