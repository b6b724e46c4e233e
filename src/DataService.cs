/*
 * Opens and caches one NHibernate-backed service per Jet (.mdb) database path. On first use it
 * creates the file from a template, fills it with initial data when new, and audits and upgrades
 * it when it is the main database. Most data methods forward to _impl, a session-service object
 * built around the session factory; callers either let it manage sessions or pass an ISession
 * explicitly. A few query helpers build DetachedCriteria for counts and lookups, and
 * SaveModifiedParts writes parts, blocks and removals in one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataManager.Entity;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Criterion;

namespace DataManager
{
    /// <summary>
    /// Service for working with database objects;
    /// there is a separate instance for each database path
    /// </summary>
    public class DataService
    {
        /// <summary>
        /// CREATED_NEW means the call wrote a new file; ALREADY_EXISTS means a file was already at
        /// the path and was left untouched.
        /// </summary>
        public enum DbCreationStatus
        {
            CREATED_NEW,
            ALREADY_EXISTS
        }
        /// <summary>
        /// Dictionary containing database locating paths as key
        /// and DataService instances as values
        /// </summary>
        private static Dictionary<String, DataService> _dsMap = new Dictionary<String, DataService>();
        /// <summary>
        /// Set once in the constructor and used by the session, id and CRUD methods below.
        /// </summary>
        private DSTransactionalSessionServiceImpl _impl;

        /// <summary>
        /// Returns the main database's service, creating the file and the service if they do not
        /// exist yet.
        /// </summary>
        public static DataService instance()
        {
            return instance(UserSettings.MAIN_MDB_DATABASE_PATH, true);
        }

        /// <summary>
        /// Uses the same path but returns null, without creating anything, when no service for the
        /// main path is cached yet, even if the file exists on disk.
        /// </summary>
        public static DataService tryInstance()
        {
            return instance(UserSettings.MAIN_MDB_DATABASE_PATH, true, true);
        }

        /// <summary>
        /// The cache key is the path string exactly as given, so two different spellings of the
        /// same file get two separate services.
        /// </summary>
        public static DataService instance(String dbPath, bool mainDb, bool doNotCreate = false)
        {
            try
            {
                DataService ds = null;

                // use main db by default!
                String path = dbPath ?? UserSettings.MAIN_MDB_DATABASE_PATH;
                _dsMap.TryGetValue(path, out ds);
                // On a cache miss the order matters. The file must exist before the session
                // factory connects to it. The service also goes into _dsMap before PopulateDb,
                // AuditDb and UpgradeDb run, so any instance call for this path made during those
                // steps gets this object instead of building a second one.
                if (ds == null)
                {
                    if (doNotCreate)
                    {
                        return null;
                    }

                    // if file created new, populate DB with template records
                    bool popDbRequired = CreateMdbFileFromTemplate(path) == DbCreationStatus.CREATED_NEW;

                    ds = new DataService(path, mainDb);
                    _dsMap.Add(path, ds);

                    // populate DB
                    if (popDbRequired)
                    {
                        DataInit.PopulateDb(ds);
                    }

                    // True only when this call copied the template; a file that already existed
                    // leaves it false.
                    ds.IsDatabaseCreated = popDbRequired;

                    // Upgrade & audit main database only
                    if (path == UserSettings.MAIN_MDB_DATABASE_PATH)
                    {
                        // Audit runs before upgrade, and neither failure escapes. An exception
                        // only sets the result flag to false and the matching error flag to true,
                        // so callers must read the four flags to learn what happened.
                        try
                        {
                            ds.IsDatabaseAudited = DataInit.AuditDb();
                        }
                        catch (Exception)
                        {
                            ds.IsDatabaseAudited = false;
                            ds.IsDatabaseAuditError = true;
                        }
                        try
                        {
                            ds.IsDatabaseUpgraded = DataInit.UpgradeDb(ds);
                        }
                        catch (Exception)
                        {
                            ds.IsDatabaseUpgraded = false;
                            ds.IsDatabaseUpgradeError = true;                            
                        }
                    }
                }

                return ds;
            }
            catch (NHibernate.HibernateException nhe)
            {
                // Only the source, message and inner exception are carried into DbException; the
                // caught exception object itself is not attached.
                throw new DbException(nhe.Source, nhe.Message, null, nhe.InnerException);
            }
			catch (System.Data.OleDb.OleDbException ode)
			{
				throw new DbException(ode.Source, ode.Message, null, ode.InnerException);
			}
        }

        /// <summary>
        /// Builds an empty database through the ADOX catalog COM class instead of copying the
        /// template, using the same connection-string template as the services. Any failure is
        /// wrapped in DbException with no inner exception.
        /// </summary>
        public static DbCreationStatus CreateMdbFile(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                return DbCreationStatus.ALREADY_EXISTS;
            }

            try
            {
                // Looks up the COM type by class id and creates it late-bound, then casts it to
                // the ADOX interop type.
                Type catType = Type.GetTypeFromCLSID(
                            new Guid("00000602-0000-0010-8000-00AA006D2EA4"));
                ADOX.Catalog cat = (ADOX.Catalog)Activator.CreateInstance(catType);

                String connString = String.Format(
                    SystemSettings.HBM_MDB_CONN_STRING_TMPL,
                    SystemSettings.MDB_DB_PROVIDER, filePath);
                object connection = cat.Create(connString);
                // Releasing the catalog and the connection it opened closes the new file.
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(connection);
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(cat);
            }
            catch (Exception e)
            {
                throw new DbException(e.Source, e.Message, null, null);
            }
            return DbCreationStatus.CREATED_NEW;
        }

        /// <summary>
        /// Copies the template file to filePath. An existing file is never overwritten, since the
        /// existence check returns first. A missing template or an unwritable target surfaces as
        /// DbException.
        /// </summary>
        public static DbCreationStatus CreateMdbFileFromTemplate(string filePath)
        {
            if (System.IO.File.Exists(filePath))
            {
                return DbCreationStatus.ALREADY_EXISTS;
            }

            // Copy template database to the database path
            try
            {
                System.IO.File.Copy(SystemSettings.TEMPLATE_MDB_DATABASE_PATH, filePath);
            }
            catch (Exception e)
            {
                throw new DbException(e.Source, e.Message, null, e.InnerException);
            }
            return DbCreationStatus.CREATED_NEW;
        }

        /// <summary>
        /// Reads NHibernate settings from the embedded resource named in SystemSettings and adds
        /// this assembly's mappings. It then overwrites the connection string so the service always
        /// uses connDbPath. For example, D:\a.mdb gives "Provider=Microsoft.Jet.OLEDB.4.0;Data
        /// Source=D:\a.mdb".
        /// </summary>
        protected DataService(string connDbPath, bool mainDb)
        {
            Configuration cfg = new Configuration();
            cfg.Configure(typeof(DataService).Assembly, SystemSettings.HBM_CONFIG_RESOURCE);
            cfg.AddAssembly(typeof(DataService).Assembly);
            // force passed connection path
            String conn = String.Format(SystemSettings.HBM_MDB_CONN_STRING_TMPL,
                SystemSettings.MDB_DB_PROVIDER, connDbPath);
            cfg.SetProperty("connection.connection_string", conn);

            bool autoRelease = true;
            // Sessions start in auto-release mode; SetAutoRelease can change that later.
            _impl = new DSTransactionalNestedSessionServiceImpl(cfg.BuildSessionFactory(), autoRelease);
        }

        /// <summary>
        /// Was the database created newly?
        /// </summary>
        public bool IsDatabaseCreated { private set; get; }

        /// <summary>
        /// Was the database upgraded?
        /// </summary>
        public bool IsDatabaseUpgraded { private set; get; }

        /// <summary>
        /// Set only when UpgradeDb threw, in which case IsDatabaseUpgraded is false.
        /// </summary>
        public bool IsDatabaseUpgradeError { private set; get; }

        /// <summary>
        /// Was the database audited?
        /// </summary>
        public bool IsDatabaseAudited { private set; get; }

        /// <summary>
        /// Set only when AuditDb threw, in which case IsDatabaseAudited is false.
        /// </summary>
        public bool IsDatabaseAuditError { private set; get; }

        public int GenerateNewId()
        {
            return _impl.GenerateNewId();
        }

        public ISession OpenSession()
        {
            return _impl.OpenSession();
        }

        /// <summary>
        /// Shutdown calls this with force true; SaveModifiedParts uses the default false.
        /// </summary>
        public void CloseSession(bool force = false)
        {
            _impl.CloseSession(force);
        }

        /// <summary>
        /// Closes the session with force and then closes the id generator. The instance stays in
        /// _dsMap, so instance calls for this path keep returning it after shutdown.
        /// </summary>
        public void Shutdown()
        {
            if (_impl != null)
            {
                _impl.CloseSession(true);
                _impl.IdGenerator().Close();
            }
        }

        /// <summary>
        /// Forwards only when the value actually changes, so calls with the current setting do
        /// nothing.
        /// </summary>
        public void SetAutoRelease(bool autoReleaseSession)
        {
            if (autoReleaseSession != _impl.GetAutoRelease())
            {
                _impl.SetAutoRelease(autoReleaseSession);
            }
        }

        public bool GetAutoRelease()
        {
            return _impl.GetAutoRelease();
        }

        public void Add(Object o)
        {
            _impl.Add(o);
        }

        public void Update(Object o)
        {
            _impl.Update(o);
        }

        /// <summary>
        /// Overloads that take an ISession work inside the caller's session. This is how
        /// SaveModifiedParts keeps several writes in one transaction.
        /// </summary>
        public void Add(Object o, ISession session)
        {
            _impl.Add(o, session);
        }

        public void Update(Object o, ISession session)
        {
            _impl.Update(o, session);
        }

        public void Delete(Object o)
        {
            _impl.Delete(o);
        }

        public void Delete(Object o, ISession session)
        {
            _impl.Delete(o, session);
        }

        public void Merge(Object o)
        {
            _impl.Merge(o);
        }

        public void Merge(Object o, ISession session)
        {
            _impl.Merge(o, session);
        }

        public T GetById<T>(int id) where T : class
        {
            return _impl.GetById<T>(id);
        }

        public T GetFirst<T>()
        {
            return _impl.GetFirst<T>();
        }

        /// <summary>
        /// Counts rows of T whose Title equals title by projecting a count of ids. The single
        /// result row is read with FirstOrDefault, which gives 0 if nothing came back.
        /// </summary>
        public int CountAllByTitle<T>(String title)
        {
            DetachedCriteria dc = DetachedCriteria.For<T>();
            dc.SetProjection(Projections.Count(Projections.Id()));
            dc.Add(Restrictions.Eq("Title", title));
            return _impl.GetAllWithCriteria<int>(dc).FirstOrDefault();
        }

        /// <summary>
        /// A criteria with no restrictions returns every row of T.
        /// </summary>
        public ICollection<T> GetAll<T>()
        {
            var dc = DetachedCriteria.For<T>();
            return _impl.GetAllWithCriteria<T>(dc);
        }

        public ICollection<T> GetAllWithCriteria<T>(DetachedCriteria dc)
        {
            return _impl.GetAllWithCriteria<T>(dc);
        }

        public T GetFirstWithCriteria<T>(DetachedCriteria dc)
        {
            return _impl.GetFirstWithCriteria<T>(dc);
        }

        public void UpdateAll<T>(ICollection<T> coll)
        {
            _impl.UpdateAll<T>(coll);
        }

        public void UpdateAll<T>(ICollection<T> coll, ISession session)
        {
            _impl.UpdateAll<T>(coll, session);
        }

        public void MergeAll<T>(ICollection<T> coll) where T : class
        {
            _impl.MergeAll<T>(coll);
        }

        public void MergeAll<T>(ICollection<T> coll, ISession session) where T : class
        {
            _impl.MergeAll<T>(coll, session);
        }

        public void DeleteAll<T>(ICollection<T> coll)
        {
            _impl.DeleteAll<T>(coll);
        }

        public void DeleteAll<T>(ICollection<T> coll, ISession session)
        {
            _impl.DeleteAll<T>(coll, session);
        }

        public void AddAll<T>(ICollection<T> coll)
        {
            _impl.AddAll<T>(coll);
        }

        public void AddAll<T>(ICollection<T> coll, ISession session)
        {
            _impl.AddAll<T>(coll, session);
        }

        /// <summary>
        /// Queries Part, not Block. It takes each part of the material that has a block, projects
        /// its Block and drops duplicates, so a block with ten such parts appears once.
        /// </summary>
        public ICollection<Block> GetAllBlocksByMaterial(Material mat)
        {
            DetachedCriteria dc = DetachedCriteria.For<Part>();
            dc.SetProjection(Projections.Distinct(
                Projections.Property("Block")));
            dc.Add(Restrictions.IsNotNull("Block"));
            dc.Add(Restrictions.Eq("Material", mat));
            return _impl.GetAllWithCriteria<Block>(dc);
        }

        public ICollection<Sheet> GetAllSheetsByMaterial(Material mat)
        {
            DetachedCriteria dc = DetachedCriteria.For<Sheet>();
            dc.Add(Restrictions.Eq("Material", mat));
            return _impl.GetAllWithCriteria<Sheet>(dc);
        }

        /// <summary>
        /// Reverse lookup through Part: finds the distinct materials of the block's parts and
        /// returns the first. If the parts use several materials, only one is reported.
        /// </summary>
        public Material GetMaterialByBlock(Block block)
        {
            DetachedCriteria dc = DetachedCriteria.For<Part>();
            dc.Add(Restrictions.IsNotNull("Block"));
            dc.Add(Restrictions.Eq("Block", block));
            dc.SetProjection(Projections.Distinct(
                Projections.Property("Material")));
            return _impl.GetFirstWithCriteria<Material>(dc);
        }

        /// <summary>
        /// Uses the same count pattern as CountAllByTitle, filtered on Block.
        /// </summary>
        public int CountAllPartsByBlock(Block block)
        {
            DetachedCriteria dc = DetachedCriteria.For<Part>();
            dc.SetProjection(Projections.Count(Projections.Id()));
            dc.Add(Restrictions.Eq("Block", block));
            return _impl.GetAllWithCriteria<int>(dc).FirstOrDefault();
        }

        /// <summary>
        /// Whatever row GetFirst yields for Material serves as the initial material.
        /// </summary>
        public Material GetInitialMaterial()
        {
            return _impl.GetFirst<Material>();
        }

        public int CountAllReportsByEntityId(int entityId)
        {
            DetachedCriteria dc = DetachedCriteria.For<Report>();
            dc.SetProjection(Projections.Count(Projections.Id()));
            dc.Add(Restrictions.Eq("EntityID", entityId));
            return _impl.GetAllWithCriteria<int>(dc).FirstOrDefault();
        }

        public ICollection<Report> GetAllReportsByEntityId(int entityId)
        {
            DetachedCriteria dc = DetachedCriteria.For<Report>();
            dc.Add(Restrictions.Eq("EntityID", entityId));
            return _impl.GetAllWithCriteria<Report>(dc);
        }

        /// <summary>
        /// Contours are read from the part's own collection, with no criteria query, unlike the
        /// counts above.
        /// </summary>
        public int CountAllContoursByPart(Part p)
        {
            return p.PartContour.Count;
        }

        public ICollection<Contour> GetAllContoursByPart(Part p)
        {
            return p.PartContour;
        }

        public ICollection<ContourValue> GetAllContourValuesByContour(Contour c)
        {
            return c.ContourContourValue;
        }

        /// <summary>
        /// Writes everything in one session and one transaction in a fixed order: parts, then
        /// blocks, then removal of panel info and contours through K3ImportDataService in the same
        /// session. Any failure rolls back the whole batch.
        /// </summary>
        public void SaveModifiedParts(
                ICollection<Part> parts,
                ICollection<Block> blocks,
                ICollection<Part> partsToRemoveAdditionalInfo)
        {
            try
            {
                // The session is opened inside the outer try, so the finally below closes it even
                // if starting the transaction fails.
                var session = OpenSession();
                using (var trans = session.BeginTransaction())
                {
                    try
                    {
                        // All manual subparts and modified parts/subparts are saved here
                        UpdateAll(parts, session);

                        // Все блоки и подблоки
                        // должны быть целостными!
                        UpdateAll(blocks, session);

                        // Options are removed here
                        K3ImportDataService.instance().DeletePanelInfoAndContours(partsToRemoveAdditionalInfo, session);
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
                // Database-layer errors become DbException, with a localized message and the
                // driver text as detail; other exceptions are rethrown unchanged.
                if (e is NHibernate.HibernateException ||
                    e is System.Data.OleDb.OleDbException)
                {
                    throw new DbException(e.Source,
                        Utils.GetString("ERROR_DB_OBJECT_SAVE"),
                        e.Message, e.InnerException);
                }
                else
                {
                    throw;
                }
            }
            finally
            {
                CloseSession();
            }
        }
    }
}
