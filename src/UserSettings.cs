using System;

namespace DataManager
{
    /// <summary>
    /// This class defines some paths that are common
    /// to Professional K3
    /// </summary> 
    public class UserSettings
    {
        /// <summary>
        /// Default main database; DataService.instance() without a path opens this file.
        /// </summary>
        public static string MAIN_MDB_DATABASE_PATH = System.AppDomain.CurrentDomain.BaseDirectory + @"dbRaskroy.mdb";
        public static string MAIN_ACCDB_DATABASE_PATH = System.AppDomain.CurrentDomain.BaseDirectory + @"dbRaskroy.accdb";

        public static string LOG_PATH = "log.txt";
    }
}
