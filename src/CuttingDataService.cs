/*
 * Persists a cutting and its child rows (materials, sheets, parts, lines) through DataService and
 * answers in-memory queries over the cutting's collections. The add, archive and update methods
 * share one pattern: open a session, run their steps in one transaction, roll back and rethrow on
 * failure, wrap NHibernate and OleDb exceptions in DbException with a localized message, and close
 * the session in finally. DeleteCutting uses no explicit transaction; it deletes the cutting
 * first, then makes a best-effort pass over archived sheets and parts. The read methods filter the
 * cutting's CuttingPart collection by part type, sheet assignment, or sheet plus sheet number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NHibernate;
using DataManager.Entity;
using System.Data.OleDb;

namespace DataManager
{
    public class CuttingDataService
    {
        private static CuttingDataService _instance = null;
        /// <summary>
        /// Set only in instance(), alongside _instance, before any instance method can run.
        /// </summary>
        private static DataService _ds;

        #region initialization

        private CuttingDataService() { }

        public static CuttingDataService instance()
        {
            if (_instance == null)
            {
                _instance = new CuttingDataService();
                _ds = DataService.instance();
            }
            return _instance;
        }

        #endregion
        #region add/update/delete methods

        /// <summary>
        /// The cutting is added before its child collections, and nothing is committed until all
        /// five adds succeed; any failure rolls back the whole set.
        /// </summary>
        public void AddCutting(Cutting cutting, ICollection<CuttingMaterial> cmaterials, ICollection<CuttingSheet> csheets, ICollection<CuttingPart> cparts, ICollection<CuttingLine> clines)
        {
            try
            {
                ISession s = _ds.OpenSession();
                using (ITransaction tx = s.BeginTransaction())
                {
                    try
                    {
                        _ds.Add(cutting, s);
                        _ds.AddAll(cmaterials, s);
                        _ds.AddAll(csheets, s);
                        _ds.AddAll(cparts, s);
                        _ds.AddAll(clines, s);
                        tx.Commit();
                    }
                    catch (System.Exception)
                    {
                        tx.Rollback();
                        throw;
                    }
                }
            }
            catch (System.Exception ex)
            {
                if ((ex is HibernateException) || (ex is OleDbException))
                    throw new DbException(ex.Source, Utils.GetString("ERROR_DB_OBJECT_ADD"), ex.Message, ex.InnerException);
                else
                    throw;
            }
            finally
            {
                _ds.CloseSession(false);
            }
        }

        /// <summary>
        /// Updates parts, sheets and orders, adds new sheets, saves the cutting and deletes the
        /// listed cuttings, all in one transaction. Failures are reported with the same
        /// ERROR_DB_OBJECT_ADD message as AddCutting.
        /// </summary>
        public void ArchiveCutting(Cutting cutting, ICollection<Part> parts, ICollection<Sheet> sheets, ICollection<Sheet> sheetsToAdd, ICollection<AppOrder> orders, ICollection<Cutting> cuttingsToDelete)
        {
            try
            {
                ISession s = _ds.OpenSession();
                using (ITransaction tx = s.BeginTransaction())
                {
                    try
                    {
                        _ds.UpdateAll<Part>(parts, s);
                        _ds.UpdateAll<Sheet>(sheets, s);
                        _ds.UpdateAll<AppOrder>(orders, s);
                        _ds.AddAll<Sheet>(sheetsToAdd, s);
                        // Runs before Update, so the cutting is saved with only its taken parts in
                        // its collection. A rollback does not restore the removed entries in the
                        // in-memory object.
                        removeNotTakenCuttingParts(cutting);
                        _ds.Update(cutting, s);
                        _ds.DeleteAll<Cutting>(cuttingsToDelete, s);
                        tx.Commit();
                    }
                    catch (System.Exception)
                    {
                        tx.Rollback();
                        throw;
                    }
                }
            }
            catch (System.Exception ex)
            {
                if ((ex is HibernateException) || (ex is OleDbException))
                    throw new DbException(ex.Source, Utils.GetString("ERROR_DB_OBJECT_ADD"), ex.Message, ex.InnerException);
                else
                    throw;
            }
            finally
            {
                _ds.CloseSession(false);
            }
        }

        public void UpdateCutting(Cutting cutting)
        {
            try
            {
                ISession s = _ds.OpenSession();
                using (ITransaction tx = s.BeginTransaction())
                {
                    try
                    {
                        // Saves the Part of each cutting part, skipping entries without one,
                        // before saving the cutting itself within the same transaction.
                        _ds.UpdateAll(GetCuttingParts(cutting).Where(cp => cp.Part != null).Select(cp => cp.Part).ToList(), s);
                        _ds.Update(cutting, s);
                        tx.Commit();
                    }
                    catch (System.Exception)
                    {
                        tx.Rollback();
                        throw;
                    }                    
                }
            }
            catch (System.Exception ex)
            {
                if ((ex is HibernateException) || (ex is OleDbException))
                    throw new DbException(ex.Source, Utils.GetString("ERROR_DB_OBJECT_UPDATE"), ex.Message, ex.InnerException);
                else
                    throw;
            }
            finally
            {
                _ds.CloseSession(false);
            }
        }

        /// <summary>
        /// Deletes the cutting first, then reads its sheet and part collections from the object
        /// still in memory. Only a failure of the cutting delete reaches the outer handler, which
        /// reports it as ERROR_DELETE_HAS_DEPENDENCY.
        /// </summary>
        public void DeleteCutting(Cutting cutting)
        {
            try
            {
                _ds.Delete(cutting);
                // Only archived sheets are deleted. ToList takes a snapshot before deleting, and a
                // sheet that fails to delete is left in place without affecting the others.
                foreach (Sheet sheet in GetCuttingSheets(cutting).Where(cs => cs.Sheet != null && cs.Sheet.IsArchived).Select(cs => cs.Sheet).ToList())
                    try
                    {
                        _ds.Delete(sheet);
                    }
                    catch (System.Exception)
                    {
                        //do nothing
                    }
                // Distinct prevents deleting the same Part twice when several cutting parts point
                // at it. Only archived parts are deleted, and a failure on one part is ignored
                // like the sheet failures above.
                foreach (Part part in GetCuttingParts(cutting).Where(cp => cp.Part != null && cp.Part.IsArchived).Select(cpp => cpp.Part).Distinct().ToList())
                    try
                    {
                        _ds.Delete(part);
                    }
                    catch (System.Exception)
                    {
                        //do nothing
                    }                
            }
            catch (System.Exception ex)
            {
                if ((ex is HibernateException) || (ex is OleDbException))
                    throw new DbException(ex.Source, Utils.GetString("ERROR_DELETE_HAS_DEPENDENCY"), ex.Message, ex.InnerException);
                else
                    throw;
            }
        }

        #endregion

        #region access methods

        public ICollection<Cutting> GetAllCuttingVariants()
        {
            return ArchiveDataService.instance().GetAll<Cutting>();
        }

        /// <summary>
        /// Finished cuttings are the archived ones, and not-finished cuttings below are the
        /// non-archived ones.
        /// </summary>
        public ICollection<Cutting> GetFinishedCuttingVariants()
        {
            return ArchiveDataService.instance().GetAllArchived<Cutting>();
        }

        public ICollection<Cutting> GetNotFinishedCuttingVariants()
        {
            return ArchiveDataService.instance().GetAllNonArchived<Cutting>();
        }

        public ICollection<CuttingMaterial> GetCuttingMaterials(Cutting cutting)
        {
            return cutting.CuttingCuttingMaterial;
        }

        public ICollection<CuttingSheet> GetCuttingSheets(Cutting cutting)
        {
            return cutting.CuttingCuttingSheet;
        }
        
        public ICollection<CuttingPart> GetCuttingParts(Cutting cutting)
        {
            return cutting.CuttingCuttingPart;
        }

        public ICollection<CuttingLine> GetCuttingLines(Cutting cutting)
        {
            return cutting.CuttingCuttingLine;
        }

        public ICollection<CuttingSheet> GetCuttingSheetsByMaterial(CuttingMaterial cuttingMat)
        {
            // Picks the owning cutting's sheets whose sheet material equals this cutting
            // material's material.
            return cuttingMat.Cutting.CuttingCuttingSheet.Where(cs => cs.Sheet.Material.Equals(cuttingMat.Material)).ToList();
        }

        public ICollection<CuttingPart> GetTakenCuttingParts(Cutting cutting)
        {
            // A part counts as taken when it is of type PART and has a sheet assigned;
            // GetNotTakenCuttingParts below selects the same type with no sheet.
            return cutting.CuttingCuttingPart.Where(cp => cp.PartType == Data.CuttingPartType.PART && cp.Sheet != null).ToList();
        }

        public ICollection<CuttingPart> GetNotTakenCuttingParts(Cutting cutting)
        {
            return cutting.CuttingCuttingPart.Where(cp => cp.PartType == Data.CuttingPartType.PART && cp.Sheet == null).ToList();
        }

        public ICollection<CuttingPart> GetCuttingResidues(Cutting cutting)
        {
            return cutting.CuttingCuttingPart.Where(cp => cp.PartType == Data.CuttingPartType.RESIDUE).ToList();
        }

        public ICollection<CuttingPart> GetCuttingWaste(Cutting cutting)
        {
            return cutting.CuttingCuttingPart.Where(cp => cp.PartType == Data.CuttingPartType.WASTE).ToList();
        }

        public ICollection<CuttingPart> GetCuttingNotWaste(Cutting cutting)
        {
            // Returns everything except WASTE, so both parts and residues are included.
            return cutting.CuttingCuttingPart.Where(cp => cp.PartType != Data.CuttingPartType.WASTE).ToList();
        }

        public ICollection<CuttingPart> GetCuttingPartsBySheet(CuttingSheet cuttingSheet)
        {
            return cuttingSheet.Cutting.CuttingCuttingPart.Where(cp => isPartOnSheet(cp, cuttingSheet)).ToList();
        }

        public ICollection<CuttingLine> GetCuttingLinesBySheet(CuttingSheet cuttingSheet)
        {
            return cuttingSheet.Cutting.CuttingCuttingLine.Where(cl => isLineOnSheet(cl, cuttingSheet)).ToList();
        }

        public int CountCuttingPartsBySheet(CuttingSheet cuttingSheet)
        {
            return cuttingSheet.Cutting.CuttingCuttingPart.Count(cp => isPartOnSheet(cp, cuttingSheet));
        }

        public int CountCuttingPartsBySheetAndType(CuttingSheet cuttingSheet, int cpType)
        {
            // Combines sheet matching with a part type filter; cpType is compared against the
            // Data.CuttingPartType values.
            return cuttingSheet.Cutting.CuttingCuttingPart.Count(cp => isPartOnSheet(cp, cuttingSheet) && cp.PartType == cpType);
        }

        private bool isPartOnSheet(CuttingPart cp, CuttingSheet cs)
        {
            // A part matches only when both the sheet and the sheet number agree. For example, a
            // part on sheet S with SheetNumber 2 is not counted for the CuttingSheet of S with
            // Numbr 1. Parts with no sheet never match.
            return cp.Sheet != null && cp.Sheet.Equals(cs.Sheet) && cp.SheetNumber == cs.Numbr;
        }

        private bool isLineOnSheet(CuttingLine cl, CuttingSheet cs)
        {
            return cl.Sheet != null && cl.Sheet.Equals(cs.Sheet) && cl.SheetNumber == cs.Numbr;
        }

        private void removeNotTakenCuttingParts(Cutting cutting)
        {
            // Computes the not-taken list first, then removes those entries from the cutting's own
            // collection.
            cutting.CuttingCuttingPart.RemoveAll(GetNotTakenCuttingParts(cutting));
        }
        #endregion
    }
}
