// Stand-in for the Jet dialect of NHibernate's Jet driver assembly, which is not served here: the
// stand-in JetDriver talks to SQLite, so the dialect is NHibernate's own SQLite dialect.
using NHibernate.Dialect;

namespace NHibernate.JetDriver
{
    public class JetDialect : SQLiteDialect
    {
    }
}
