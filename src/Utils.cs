/*
 * Small shared helpers for localized string lookup, tolerance-based double comparison, WPF matrix
 * edits, packing a two-byte object version, and reading the newest database version row.
 */
using System;
using System.Data.OleDb;
using System.Resources;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using DataManager.Entity;
using NHibernate;
using NHibernate.Criterion;
using System.Linq;

namespace DataManager
{
    public class Utils
    {
        private static ResourceManager _rm = new ResourceManager(
            "DataManager.Properties.Resources", Assembly.GetExecutingAssembly());

        public const double GLOBAL_TOL = 1e-8;

        public static string GetString(string name)
        {
            // ResourceManager returns null for a name with no resource entry.
            return _rm.GetString(name);
        }

        public static int SafeGetHashCode(object o)
        {
            return o == null ? 0 : o.GetHashCode();
        }

        public static void ApplyRotation(double angleInDegrees, ref System.Windows.Media.Matrix m)
        {
            m.RotateAt(angleInDegrees, 0, 0);
        }

        /// <summary>
        /// Overwrites the 2x2 part of the matrix, dropping any earlier rotation or scale, so (x, y)
        /// maps to (y, x). The offset terms are kept.
        /// </summary>
        public static void ApplyFlip(ref System.Windows.Media.Matrix m)
        {
            m.M11 = 0; 
            m.M12 = 1; 
            m.M21 = 1; 
            m.M22 = 0;
        }

        public static void ApplyTranslation(double x, double y, ref System.Windows.Media.Matrix m)
        {
            m.Translate(x, y);
        }

        /// <summary>
        /// Decodes a version of an object as stored in NdxObj.Version as major and minor version
        /// values in byte variables.  
        /// </summary>
        /// <param name="ver">Version from NdxObj.Version</param>
        /// <param name="majorVer">Variable to store a major version of the given object</param>
        /// <param name="minorVer">Variable to store a minor version of the given object</param>        
        public static void DecodeK3ObjectVersion(ushort ver, ref byte majorVer, ref byte minorVer)
        {
            // The high byte is major and the low byte minor: 515 (0x0203) gives major 2, minor 3.
            majorVer = System.Convert.ToByte(ver / 256);
            minorVer = System.Convert.ToByte(ver & 0x00ff);
        }

        public static ushort EncodeK3ObjectVersion(byte majorVer, byte minorVer)
        {
            // BitConverter reads the bytes in machine order. On a little-endian machine, {3, 2}
            // gives 2 * 256 + 3 = 515, the inverse of the decoding above.
            return BitConverter.ToUInt16(new byte[] { minorVer, majorVer }, 0);
        }

        /// <summary>
        /// Returns 0 when the values differ by at most tol. With tol 1e-8, 1.0 and 1.000000005
        /// compare equal, while 1.0 against 1.00000002 gives -1.
        /// </summary>
        public static int CompareDoubles(double x, double y, double tol)
        {
            double diff = x - y;
            if (diff > tol)
            {
                return 1;
            }
            else if(diff < -tol)
            {
                return -1;
            }
            return 0;
        }

        public static bool IsEqual(double d1, double d2, double tol = GLOBAL_TOL)
        {
            return CompareDoubles(d1, d2, tol) == 0;
        }

        public static bool IsEqual(Point p1, Point p2, double tol = GLOBAL_TOL)
        {
            return IsEqual(p1.X, p2.X, tol) && IsEqual(p1.Y, p2.Y, tol);
        }

        /// <summary>
        /// True only when d1 is below d2 by more than tol.
        /// </summary>
        public static bool IsLess(double d1, double d2, double tol = GLOBAL_TOL)
        {
            return CompareDoubles(d1, d2, tol) < 0;
        }

        /// <summary>
        /// Skips a second rollback of a transaction that was already rolled back.
        /// </summary>
        public static void RollbackTransaction(ITransaction trans)
        {
            if (!trans.WasRolledBack)
            {
                trans.Rollback();
            }
        }

        /// <summary>
        /// Returns current database schema version
        /// </summary>
        public static DbVersion getCurrentVersion(DataService ds)
        {
            try
            {
                // The latest version is the row with the highest Id; any error or an empty table
                // gives null.
                DetachedCriteria dc = DetachedCriteria.For<DbVersion>();
                dc.AddOrder(Order.Desc(Projections.Id()));
                dc.SetMaxResults(1);

                var dbVer = ds.GetAllWithCriteria<DbVersion>(dc);
                return dbVer.FirstOrDefault();
            }
            catch (Exception)
            {
                // do nothing
            }
            return null;
        }
    }
}
