/*
 * Holds provider names, the NHibernate resource, connection-string templates and file paths used
 * by the data layer. The fields are static but not readonly, so code can replace them at run time.
 */
namespace DataManager
{
    /// <summary>
    /// This class defines some paths that are private to Professional
    /// K3
    /// </summary>
    public class SystemSettings
    {
        public static string MDB_DB_PROVIDER = "Microsoft.Jet.OLEDB.4.0";
        public static string ACCDB_DB_PROVIDER = "Microsoft.Jet.OLEDB.12.0";
        public static string DBF_DBASE_DB_PROVIDER = "Microsoft.Jet.OLEDB.4.0";
        public static string DBF_FXP_DB_PROVIDER = "VFPOLEDB";

        public static string HBM_CONFIG_RESOURCE = "DataManager.Config.hibernate.cfg.xml";
        /// <summary>
        /// {0} is the provider and {1} the file path, filled in by String.Format in DataService.
        /// </summary>
        public static string HBM_MDB_CONN_STRING_TMPL = "Provider={0};Data Source={1}";
        public static string HBM_ACCDB_CONN_STRING_TMPL = "Provider={0};Data Source={1}";
        public static string HBM_DBF_CONN_STRING_TMPL =
            "Provider={0};Data Source={1};Extended Properties=dBase IV";

        public static string TEMPLATE_MDB_DATABASE_PATH = System.AppDomain.CurrentDomain.BaseDirectory + @"Template\dbtemplate.mdb";
        /// <summary>
        /// Pads four numbers to two digits each; for example, 5, 3, 12 and 7 give "v050312_07".
        /// </summary>
        public static string TEMPLATE_DBF_EXPORT_PATH = "v{0:00}{1:00}{2:00}_{3:00}";
        
        public static string UPGRADE_MDB_DATABASE_PATH = System.AppDomain.CurrentDomain.BaseDirectory + @"upgrade.mdb";
        public static string UPGRADE_ACCDB_DATABASE_PATH = System.AppDomain.CurrentDomain.BaseDirectory + @"upgrade.accdb";

        public static string LOG_CONFIG_FILE = "Log.config";
    }
}
