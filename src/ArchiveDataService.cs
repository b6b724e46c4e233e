/*
 * Builds NHibernate detached criteria that filter entities by their IsArchived flag and passes
 * them to the shared DataService for execution. A lazily created singleton stores the DataService
 * reference on its first instance() call, and every query method goes through setArchivedCriteria,
 * which adds the archive restriction to the criteria it is given. Part and sheet lookups add their
 * association or property restrictions before the archive filter. The two sheet counts project
 * Quantity and add the values up in memory.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using System.Collections;
using DataManager.Entity;

namespace DataManager
{
    public class ArchiveDataService
    {
        private static ArchiveDataService _instance = null;
        /// <summary>
        /// Assigned only inside instance(), together with _instance; because the constructor is
        /// private, any instance method can only run after this is set.
        /// </summary>
        private static DataService _ds;

        /// <summary>
        /// ALL matches no case in setArchivedCriteria, so it leaves the criteria without any
        /// archive restriction.
        /// </summary>
        public enum ArchiveOption
        {
            NON_ARCHIVED,
            ARCHIVED,
            ALL
        };

        #region initialization

        private ArchiveDataService() { }

        /// <summary>
        /// Changes the criteria object in place by adding an IsArchived equality. Because the
        /// object is shared with the caller, passing the same DetachedCriteria in twice adds the
        /// restriction twice.
        /// </summary>
        private void setArchivedCriteria(ref DetachedCriteria dc, ArchiveOption option) {
            switch (option)
            {
                case ArchiveOption.NON_ARCHIVED: 
                    dc.Add(Restrictions.Eq("IsArchived", false));
                    break;
                case ArchiveOption.ARCHIVED: 
                    dc.Add(Restrictions.Eq("IsArchived", true));
                    break;
            }
        }

        /// <summary>
        /// The first call creates the singleton and fetches DataService.instance(); later calls
        /// return that same object.
        /// </summary>
        public static ArchiveDataService instance()
        {
            if (_instance == null)
            {
                _instance = new ArchiveDataService();
                _ds = DataService.instance();
            }
            return _instance;
        }

        #endregion

        #region criteria

        /// <summary>
        /// The caller's DetachedCriteria keeps the added IsArchived = false restriction after this
        /// returns, so reusing it later still filters out archived rows.
        /// </summary>
        public ICollection<T> GetAllNonArchivedWithCriteria<T>(DetachedCriteria dc)
        {
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<T>(dc);
        }

        /// <summary>
        /// Which row counts as first is decided by DataService.GetFirstWithCriteria, applied only
        /// to non-archived rows.
        /// </summary>
        public T GetFirstNonArchivedWithCriteria<T>(DetachedCriteria dc)
        {
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetFirstWithCriteria<T>(dc);
        }

        #endregion
        #region GetAll/ByStatus methods

        public ICollection<T> GetAllArchived<T>()
        {
            DetachedCriteria dc = DetachedCriteria.For<T>();
            setArchivedCriteria(ref dc, ArchiveOption.ARCHIVED);
            return _ds.GetAllWithCriteria<T>(dc);
        }

        public ICollection<T> GetAllNonArchived<T>()
        {
            DetachedCriteria dc = DetachedCriteria.For<T>();
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<T>(dc);
        }

        /// <summary>
        /// Adds no archive restriction, so archived and non-archived rows are both returned.
        /// </summary>
        public ICollection<T> GetAll<T>()
        {
            return _ds.GetAll<T>();
        }

        #endregion

        #region parts

        public ICollection<Part> GetAllPartsByBlock(Block block)
        {
            DetachedCriteria dc = DetachedCriteria.For<Part>();
            // The restrictions are combined with AND, so parts without a block are excluded before
            // the equality test.
            dc.Add(Restrictions.IsNotNull("Block"));
            dc.Add(Restrictions.Eq("Block", block));
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<Part>(dc);
        }

        public ICollection<Part> GetAllPartsByOrder(AppOrder order)
        {
            DetachedCriteria dc = DetachedCriteria.For<Part>();
            dc.Add(Restrictions.IsNotNull("AppOrder"));
            dc.Add(Restrictions.Eq("AppOrder", order));
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<Part>(dc);
        }

        #endregion

        #region sheets

        public int CountAllSheetsByCell(Cell cell)
        {
            DetachedCriteria dc = DetachedCriteria.For<Sheet>();
            dc.Add(Restrictions.Eq("Cell", cell));

            // With this projection each result row is the Quantity value rather than a Sheet,
            // which is why the query below is typed as int.
            dc.SetProjection(Projections.Property("Quantity"));

            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);

            // Sums the quantities of the matching non-archived sheets. For example, quantities 3
            // and 5 give 8, and no matching sheets give 0. Enumerable.Sum over int throws
            // OverflowException if the total exceeds int range.
            return _ds.GetAllWithCriteria<int>(dc).Sum(q => q);
        }

        public ICollection<Sheet> GetAllSheetsByType(int sheetTypeId)
        {
            DetachedCriteria dc = DetachedCriteria.For<Sheet>();
            // Filtering on the SheetType.Id path compares the associated type's identifier, so the
            // caller needs only the id.
            dc.Add(Restrictions.Eq("SheetType.Id", sheetTypeId));
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<Sheet>(dc);
        }

        public ICollection<Sheet> GetAllSheetsByMaterial(Material material)
        {
            DetachedCriteria dc = DetachedCriteria.For<Sheet>();
            dc.Add(Restrictions.Eq("Material", material));
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<Sheet>(dc);
        }

        public ICollection<Sheet> GetAllSheetsByTypeAndMaterial(int sheetTypeId, Material material)
        {
            DetachedCriteria dc = DetachedCriteria.For<Sheet>();
            dc.Add(Restrictions.Eq("SheetType.Id", sheetTypeId));
            dc.Add(Restrictions.Eq("Material", material));
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<Sheet>(dc);
        }

        /// <summary>
        /// Uses the same filters as GetAllSheetsByTypeAndMaterial but returns the summed Quantity
        /// of those sheets instead of the sheets.
        /// </summary>
        public int CountAllSheetsByTypeAndMaterial(int sheetTypeId, Material material)
        {
            DetachedCriteria dc = DetachedCriteria.For<Sheet>();
            dc.Add(Restrictions.Eq("SheetType.Id", sheetTypeId));
            dc.Add(Restrictions.Eq("Material", material));
            dc.SetProjection(Projections.Property("Quantity"));
            setArchivedCriteria(ref dc, ArchiveOption.NON_ARCHIVED);
            return _ds.GetAllWithCriteria<int>(dc).Sum(q => q);
        }

        #endregion
    }
}
