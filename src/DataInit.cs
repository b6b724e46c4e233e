/*
 * Builds every row a freshly created database starts with and writes them in a single transaction.
 * It also hands the audit and the upgrade step to their own services. PopulateDb collects the rows
 * into one list in the order they are built: unit, material and sheet types, setting categories
 * and value types, the settings that point at those two, report entities and reports, the version
 * row and the id counter row. Categories and value types sit in dictionaries so that each setting
 * refers to the very instance that is stored. UpgradeDb reads the main database's version and
 * applies newer upgrades from a separate upgrade database when that file exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataManager.Entity;
using NHibernate;

namespace DataManager
{
    /// <summary>
    /// Template records of a new database, and the audit and the upgrade that run when the main
    /// database opens.
    /// </summary>
    public static class DataInit
    {
        /// <summary>
        /// The template rows a new Material or Sheet starts with; creating them touches no
        /// database.
        /// </summary>
        public static readonly UnitType DEFAULT_UNIT_TYPE =
            new UnitType { Id = Data.UnitType.SQUARE_METERS, Title = Utils.GetString("UNIT_SQUARE_METER") };
        /// <summary>
        /// Like DEFAULT_UNIT_TYPE, these carry the id and title of a row PopulateDb writes, but
        /// they are separate instances from the ones it stores.
        /// </summary>
        public static readonly MaterialType DEFAULT_MATERIAL_TYPE =
            new MaterialType { Id = Data.MaterialType.DSTP, Title = Utils.GetString("MAT_TYPE_DSTP") };
        public static readonly SheetType DEFAULT_SHEET_TYPE =
            new SheetType { Id = Data.SheetType.SHEET, Title = Utils.GetString("SHEET_TYPE_SHEET") };

        /// <summary>
        /// Writes the template records into a database just created from the template, in one
        /// transaction.
        /// </summary>
        public static void PopulateDb(DataService ds)
        {
            // One list of plain objects, since rows of many entity types go to the database in a
            // single AddAll call.
            var records = new List<object>
            {
                new UnitType { Id = Data.UnitType.LINEAR_METERS, Title = Utils.GetString("UNIT_LINEAR_METER") },
                new UnitType { Id = Data.UnitType.SQUARE_METERS, Title = Utils.GetString("UNIT_SQUARE_METER") },

                new MaterialType { Id = Data.MaterialType.DSTP, Title = Utils.GetString("MAT_TYPE_DSTP") },
                new MaterialType { Id = Data.MaterialType.DVP, Title = Utils.GetString("MAT_TYPE_DVP") },
                new MaterialType { Id = Data.MaterialType.GLASS, Title = Utils.GetString("MAT_TYPE_GLASS") },
                new MaterialType { Id = Data.MaterialType.MIRROR, Title = Utils.GetString("MAT_TYPE_MIRROR") },
                new MaterialType { Id = Data.MaterialType.TIN, Title = Utils.GetString("MAT_TYPE_TIN") },
                new MaterialType { Id = Data.MaterialType.MDF, Title = Utils.GetString("MAT_TYPE_MDF") },
                new MaterialType { Id = Data.MaterialType.CARTON, Title = Utils.GetString("MAT_TYPE_CARTON") },
                new MaterialType { Id = Data.MaterialType.POSTFORM, Title = Utils.GetString("MAT_TYPE_POSTFORM") },
                new MaterialType { Id = Data.MaterialType.PLASTIC, Title = Utils.GetString("MAT_TYPE_PLASTIC") },
                new MaterialType { Id = Data.MaterialType.PLYWOOD, Title = Utils.GetString("MAT_TYPE_PLYWOOD") },
                new MaterialType { Id = Data.MaterialType.OTHER, Title = Utils.GetString("MAT_TYPE_OTHER") },

                new SheetType { Id = Data.SheetType.SHEET, Title = Utils.GetString("SHEET_TYPE_SHEET") },
                new SheetType { Id = Data.SheetType.RESIDUE, Title = Utils.GetString("SHEET_TYPE_RESIDUE") }
            };

            // Keyed by category id so the settings below can look up the very instance that is
            // stored, instead of making a second object with the same id.
            var categories = new Dictionary<int, ConfigCategory>
            {
                { Data.Category.APP, new ConfigCategory { Id = Data.Category.APP, Title = Utils.GetString("SETTING_CAT_GENERAL") } },
                { Data.Category.CUTTING_GEOM, new ConfigCategory { Id = Data.Category.CUTTING_GEOM, Title = Utils.GetString("SETTING_CAT_CUTTING_GEOM") } },
                { Data.Category.CUTTING_MAP, new ConfigCategory { Id = Data.Category.CUTTING_MAP, Title = Utils.GetString("SETTING_CAT_CUTTING_MAP") } },
                { Data.Category.CUTTING_REPORT, new ConfigCategory { Id = Data.Category.CUTTING_REPORT, Title = Utils.GetString("SETTING_CAT_REPORT") } }
            };
            // The categories enter the list ahead of the settings that refer to them.
            records.AddRange(categories.Values);

            // Keyed by the ParamType value that the third item of each setting tuple names.
            var valueTypes = new Dictionary<int, ConfigParamValueType>
            {
                { Data.ParamType.BOOL, new ConfigParamValueType { Id = Data.ParamType.BOOL, Title = Utils.GetString("SETTING_PARAM_BOOL") } },
                { Data.ParamType.LONG, new ConfigParamValueType { Id = Data.ParamType.LONG, Title = Utils.GetString("SETTING_PARAM_LONG") } },
                { Data.ParamType.STRING, new ConfigParamValueType { Id = Data.ParamType.STRING, Title = Utils.GetString("SETTING_PARAM_STRING") } },
                { Data.ParamType.REAL, new ConfigParamValueType { Id = Data.ParamType.REAL, Title = Utils.GetString("SETTING_PARAM_REAL") } },
                { Data.ParamType.FILEPATH, new ConfigParamValueType { Id = Data.ParamType.FILEPATH, Title = Utils.GetString("SETTING_PARAM_PATH") } },
                { Data.ParamType.BASE_POINT_LIST, new ConfigParamValueType { Id = Data.ParamType.BASE_POINT_LIST, Title = Utils.GetString("SETTING_PARAM_BASE_POINT_LIST") } },
                { Data.ParamType.FONT, new ConfigParamValueType { Id = Data.ParamType.FONT, Title = Utils.GetString("SETTING_PARAM_FONT") } },
                { Data.ParamType.SIZE_OF_LABELS, new ConfigParamValueType { Id = Data.ParamType.SIZE_OF_LABELS, Title = Utils.GetString("SETTING_PARAM_SIZE_OF_LABELS") } }
            };
            records.AddRange(valueTypes.Values);

            // Each setting: its id, the resource key of its title and the kind of value its name
            // gives. The category is the id's domain, the hundreds of the id.
            var configParams = new[]
            {
                Tuple.Create(Data.Param.APP_STR_EXPORT_PATH, "SETTING_EXPORT_PATH", Data.ParamType.STRING),
                Tuple.Create(Data.Param.APP_STR_IMPORT_PATH, "SETTING_IMPORT_PATH", Data.ParamType.STRING),
                Tuple.Create(Data.Param.APP_STR_REPORT_PATH, "SETTING_REPORT_PATH", Data.ParamType.STRING),
                Tuple.Create(Data.Param.APP_STR_K3_INSTALL_PATH, "SETTING_K3_INSTALL_PATH", Data.ParamType.STRING),
                Tuple.Create(Data.Param.APP_BOOL_SHOW_CONTOURS, "SETTING_SHOW_CONTOURS", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.APP_BOOL_SHOW_SCALED_SHEETS, "SETTING_SHOW_SCALED_SHEETS", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CG_REAL_CUT_WIDTH, "SETTING_CUT_WIDTH", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CG_REAL_OFFSET_LENGTH, "SETTING_OFFSET_LENGTH", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CG_REAL_OFFSET_WIDTH, "SETTING_OFFSET_WIDTH", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CG_BOOL_USE_RESIDUES, "SETTING_USE_RESIDUES", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CG_REAL_JOINT_EDGE, "SETTING_JOINT_EDGE", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CG_REAL_JOINT_CURVELIN, "SETTING_JOINT_CURVELIN", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CG_BOOL_USE_JOINT, "SETTING_USE_JOINT", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CG_REAL_JOINT_DECORATE, "SETTING_JOINT_DECORATE", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CM_REAL_OFFSET_SHEET, "SETTING_OFFSET_SHEET", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CM_REAL_OFFSET_EDGE, "SETTING_OFFSET_EDGE", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CM_REAL_MIN_PANEL_SQUARE, "SETTING_MIN_PANEL_SQUARE", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CM_REAL_MIN_PANEL_SIZE, "SETTING_MIN_PANEL_SIDE", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CM_REAL_MIN_PROFILE_SQUARE, "SETTING_MIN_PROFILE_SQUARE", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CM_REAL_MIN_PROFILE_SIZE, "SETTING_MIN_PROFILE_SIDE", Data.ParamType.REAL),
                Tuple.Create(Data.Param.CM_BOOL_USE_MIN_PANEL_SQUARE, "SETTING_USE_MIN_PANEL_SQUARE", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_BOOL_USE_MIN_PANEL_SIZE, "SETTING_USE_MIN_PANEL_SIZE", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_BOOL_USE_MIN_PROFILE_SQUARE, "SETTING_USE_MIN_PROFILE_SQUARE", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_BOOL_USE_MIN_PROFILE_SIZE, "SETTING_USE_MIN_PROFILE_SIZE", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_LONG_SNAP_AREA_SIZE, "SETTING_SNAP_AREA_SIZE", Data.ParamType.LONG),
                Tuple.Create(Data.Param.CM_LONG_BASE_POINT, "SETTING_BASE_POINT", Data.ParamType.LONG),
                Tuple.Create(Data.Param.CM_BOOL_HATCH_RESIDUES, "SETTING_HATCH_RESIDUES", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_BOOL_HATCH_DETAILS, "SETTING_HATCH_DETAILS", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_BOOL_MARK_CONTOURS, "SETTING_MARK_CONTOURS", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_BOOL_MARK_CUTS_SEQUENCE, "SETTING_MARK_CUTS_SEQUENCE", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_BOOL_MARK_BANDS, "SETTING_MARK_BANDS", Data.ParamType.BOOL),
                Tuple.Create(Data.Param.CM_SIZE_OF_LABELS, "SETTING_SIZE_OF_LABEL", Data.ParamType.SIZE_OF_LABELS)
            };
            // AddRange enumerates the Select at once, so a bad setting throws KeyNotFoundException
            // here, before any session opens: either its id's hundreds are not a category key or
            // its type is not a value-type key. Integer division gives the category, so an id of
            // 305 would map to category 3.
            records.AddRange(configParams.Select(p => new ConfigParam
            {
                Id = p.Item1,
                Title = Utils.GetString(p.Item2),
                ConfigCategory = categories[p.Item1 / 100],
                ConfigValueType = valueTypes[p.Item3]
            }));

            // Reports refer to their entity by the int EntityID rather than by an object. The
            // counter row starts in sync, with NextId at Data.IdGenerator.INIT_VALUE.
            // QuickIdGenerator reads the first row of this table on its first NewId, marks it out
            // of sync and writes NextId back on Close.
            records.AddRange(new object[]
            {
                new ReportEntity { Id = Data.ReportEntity.STATISTICS, Title = Utils.GetString("REPORT_ENT_STATISTICS") },
                new ReportEntity { Id = Data.ReportEntity.PART, Title = Utils.GetString("REPORT_ENT_PART") },
                new ReportEntity { Id = Data.ReportEntity.SHEET, Title = Utils.GetString("REPORT_ENT_SHEET") },
                new ReportEntity { Id = Data.ReportEntity.MATERIAL, Title = Utils.GetString("REPORT_ENT_MATERIAL") },
                new ReportEntity { Id = Data.ReportEntity.CELL, Title = Utils.GetString("REPORT_ENT_CELL") },
                new ReportEntity { Id = Data.ReportEntity.CUTTING, Title = Utils.GetString("REPORT_ENT_CUTTING") },
                new ReportEntity { Id = Data.ReportEntity.CUSTOMER, Title = Utils.GetString("REPORT_ENT_CUSTOMER") },
                new ReportEntity { Id = Data.ReportEntity.ORDER, Title = Utils.GetString("REPORT_ENT_ORDER") },

                new Report { Id = Data.Report.CUTTING_CHART, Title = Utils.GetString("CUTTING_CHART_REPORT"), EntityID = Data.ReportEntity.CUTTING },
                new Report { Id = Data.Report.CUTTING_ATTACHEMENT, Title = Utils.GetString("CUTTING_ATTACHEMENT_REPORT"), EntityID = Data.ReportEntity.CUTTING },
                new Report { Id = Data.Report.SHEET_TABLE, Title = Utils.GetString("SHEET_TABLE_REPORT"), EntityID = Data.ReportEntity.SHEET },
                new Report { Id = Data.Report.PART_TABLE, Title = Utils.GetString("PART_TABLE_REPORT"), EntityID = Data.ReportEntity.PART },
                new Report { Id = Data.Report.CELL_TABLE, Title = Utils.GetString("CELL_TABLE_REPORT"), EntityID = Data.ReportEntity.CELL },

                new DbVersion { Id = Data.Version.ID, VersionID = Data.Version.INITIAL_VERSION, Description = Utils.GetString("VERSION_NAME") },
                new _AssignedIdTable { Id = 1, NextId = Data.IdGenerator.INIT_VALUE, IsSync = true }
            });

            try
            {
                // Opened inside the try, so the finally block closes the session even when
                // opening, adding or committing fails.
                ISession session = ds.OpenSession();
                using (ITransaction tx = session.BeginTransaction())
                {
                    try
                    {
                        // The overload taking the session writes through it, so every row belongs
                        // to the transaction begun above.
                        ds.AddAll(records, session);
                        // Committed only after every row was added, so a new database gets all of
                        // its template rows or none.
                        tx.Commit();
                    }
                    catch (Exception)
                    {
                        // On any failure the transaction is rolled back and the same exception is
                        // rethrown with its stack unchanged.
                        tx.Rollback();
                        throw;
                    }
                }
            }
            finally
            {
                // The session is closed through DataService, which opened it, rather than disposed
                // here.
                ds.CloseSession();
            }
        }

        /// <summary>
        /// Runs the audit and returns whatever Perform reports; nothing else is done here.
        /// </summary>
        public static bool AuditDb()
        {
            return AuditDataService.instance().Perform();
        }

        /// <summary>
        /// Applies the upgrades of the upgrade database that are newer than the current version;
        /// false when there is no upgrade database or nothing newer in it.
        /// </summary>
        public static bool UpgradeDb(DataService ds)
        {
            // Checked first: without the upgrade database file the main database is not read at
            // all and the result is false.
            if (!File.Exists(SystemSettings.UPGRADE_MDB_DATABASE_PATH))
            {
                return false;
            }
            // The main database's version row is the point from which newer upgrades are chosen.
            DbVersion currentVersion = Utils.getCurrentVersion(ds);
            UpgradeDataService uds = UpgradeDataService.instance(SystemSettings.UPGRADE_MDB_DATABASE_PATH);
            ICollection<Upgrades> upgrades = uds.GetAllUpgradesFromVersion(currentVersion);
            // An empty collection means the database is already current. True is returned only
            // once ApplyUpgrades has been called, and errors from reading or applying are not
            // caught here.
            if (upgrades.Count == 0)
            {
                return false;
            }
            uds.ApplyUpgrades(currentVersion, upgrades);
            return true;
        }
    }
}
