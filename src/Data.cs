/*
 * Groups integer constants in nested static classes that stand for stored database codes:
 * parameter ids, parameter and report types, material and sheet kinds, contour segment and cutting
 * part kinds, units and label sizes. Param builds each id from a domain base plus an index, so
 * code can compare them with plain integers. ID_INIT_VALUE is the only mutable field; everything
 * else is const.
 */
using System;

namespace DataManager
{
    public class Data
    {
        // initial value to fill ID sequences with
        public static int ID_INIT_VALUE;

        public static class BasePointParamValues
        {
            public const int LEFT_TOP = 1;
            public const int LEFT_BOTTOM = 2;
            public const int RIGHT_TOP = 3;
            public const int RIGHT_BOTTOM = 4;
        }

        public static class BlockArrangeMode
        {
            public const int ALONG_X = 1; // сначала по ширине
            public const int ALONG_Y = 2; // сначала по высоте
            public const int MANUAL  = 3;
        }

        /// <summary>
        /// Each value here times 100 gives the matching domain base in Param, for example
        /// CUTTING_MAP 3 and CUTTING_MAP_DOMAIN 300.
        /// </summary>
        public static class Category
        {
            public const int APP          = 1;
            public const int CUTTING_GEOM = 2;
            public const int CUTTING_MAP  = 3;
            public const int CUTTING_REPORT = 4;
        }

        /// <summary>
        /// Codes in different classes overlap: 2 is ARC here but RESIDUE in CuttingPartType and
        /// SheetType. A bare int therefore means nothing unless the class it came from is known.
        /// </summary>
        public static class ContourSegmentType
        {
            public const int LINE   = 1;
            public const int ARC    = 2;
            public const int CIRCLE = 3;
            public const int SPLINE = 4;  
        }

        public static class CuttingPartType
        {
            public const int PART    = 1;
            public const int RESIDUE = 2;
            public const int WASTE   = 3;   
        }

        public static class IdGenerator
        {
            public const int INIT_VALUE = 1000;
        }
        
        /// <summary>
        /// Codes run from -2 to -12 without gaps, so -1 and every non-negative value match none of
        /// them.
        /// </summary>
        public static class MaterialType
        {
            // negative types are standard!!
            public const int DSTP       = -2;
            public const int DVP        = -3;
            public const int GLASS      = -4;
            public const int MIRROR     = -5;
            public const int TIN        = -6;
            public const int MDF        = -7;
            public const int CARTON     = -8;
            public const int POSTFORM   = -9;
            public const int PLASTIC    = -10;
            public const int PLYWOOD    = -11;
            public const int OTHER      = -12;            
        }

        public static class Param
        {
            // These enums below represent DB values

            // Parameter domain is stored as 100 * 
            // (index of the group of params)
            // Parameter id is domain + index within its group
            // Index of a param within its group must be unique!

            #region param domains

            const int APP_DOMAIN            = 100;
            /// <summary>
            /// The domain constants are private, so outside code sees only the finished ids.
            /// </summary>
            const int CUTTING_MAP_DOMAIN    = 300;
            const int CUTTING_GEOMETRY_DOMAIN  = 200;
            const int CUTTING_REPORT_DOMAIN = 400;

            #endregion

            #region app params

            /// <summary>
            /// For example, APP_DOMAIN 100 + 2 gives 102. Indices here start at 2, so 101 matches
            /// no app parameter.
            /// </summary>
            public const int APP_STR_EXPORT_PATH            = APP_DOMAIN + 2;
            public const int APP_STR_IMPORT_PATH            = APP_DOMAIN + 3;
            public const int APP_STR_REPORT_PATH            = APP_DOMAIN + 4;
            public const int APP_STR_K3_INSTALL_PATH        = APP_DOMAIN + 5;
            public const int APP_BOOL_SHOW_CONTOURS         = APP_DOMAIN + 6;
            public const int APP_BOOL_SHOW_SCALED_SHEETS    = APP_DOMAIN + 7; 

            #endregion

            #region cutting geometry params

            /// <summary>
            /// Geometry ids skip 201 and 203. CG_BOOL_USE_JOINT (210) is listed before
            /// CG_REAL_JOINT_DECORATE (209), which does not affect their values.
            /// </summary>
            public const int CG_REAL_CUT_WIDTH              = CUTTING_GEOMETRY_DOMAIN + 2;
            public const int CG_REAL_OFFSET_LENGTH          = CUTTING_GEOMETRY_DOMAIN + 4;
            public const int CG_REAL_OFFSET_WIDTH           = CUTTING_GEOMETRY_DOMAIN + 5;
            public const int CG_BOOL_USE_RESIDUES           = CUTTING_GEOMETRY_DOMAIN + 6;
            public const int CG_REAL_JOINT_EDGE             = CUTTING_GEOMETRY_DOMAIN + 7;
            public const int CG_REAL_JOINT_CURVELIN         = CUTTING_GEOMETRY_DOMAIN + 8;
            public const int CG_BOOL_USE_JOINT              = CUTTING_GEOMETRY_DOMAIN + 10;
            public const int CG_REAL_JOINT_DECORATE         = CUTTING_GEOMETRY_DOMAIN + 9;
            #endregion

            #region map params

            /// <summary>
            /// Map ids run densely from 301 to 312; a new map parameter needs an index not already
            /// taken.
            /// </summary>
            public const int CM_REAL_OFFSET_SHEET            = CUTTING_MAP_DOMAIN + 1;
            public const int CM_REAL_OFFSET_EDGE             = CUTTING_MAP_DOMAIN + 2;
            public const int CM_REAL_MIN_PANEL_SQUARE        = CUTTING_MAP_DOMAIN + 3;
            public const int CM_REAL_MIN_PANEL_SIZE          = CUTTING_MAP_DOMAIN + 4;
            public const int CM_REAL_MIN_PROFILE_SQUARE      = CUTTING_MAP_DOMAIN + 5;
            public const int CM_REAL_MIN_PROFILE_SIZE        = CUTTING_MAP_DOMAIN + 6;
            public const int CM_BOOL_USE_MIN_PANEL_SQUARE    = CUTTING_MAP_DOMAIN + 7;
            public const int CM_BOOL_USE_MIN_PANEL_SIZE      = CUTTING_MAP_DOMAIN + 8;
            public const int CM_BOOL_USE_MIN_PROFILE_SQUARE  = CUTTING_MAP_DOMAIN + 9;
            public const int CM_BOOL_USE_MIN_PROFILE_SIZE    = CUTTING_MAP_DOMAIN + 10;
            public const int CM_LONG_SNAP_AREA_SIZE          = CUTTING_MAP_DOMAIN + 11;
            public const int CM_LONG_BASE_POINT              = CUTTING_MAP_DOMAIN + 12;

            #endregion

            #region report params

            /// <summary>
            /// Despite the CM_ prefix, these ids sit in the report domain: 400 + 1 gives 401, and
            /// CM_SIZE_OF_LABELS gives 418, well past the others.
            /// </summary>
            public const int CM_BOOL_HATCH_RESIDUES         = CUTTING_REPORT_DOMAIN + 1;
            public const int CM_BOOL_HATCH_DETAILS          = CUTTING_REPORT_DOMAIN + 2;
            public const int CM_BOOL_MARK_CONTOURS          = CUTTING_REPORT_DOMAIN + 3;
            public const int CM_BOOL_MARK_CUTS_SEQUENCE     = CUTTING_REPORT_DOMAIN + 4;
            public const int CM_BOOL_MARK_BANDS             = CUTTING_REPORT_DOMAIN + 5;
            public const int CM_SIZE_OF_LABELS              = CUTTING_REPORT_DOMAIN + 18; 

            #endregion
        }

        public static class ParamType
        {
            // These enums represent DB values
            public const int BOOL            = 1;
            public const int LONG            = 2;
            public const int STRING          = 3;
            public const int REAL            = 4;
            public const int FILEPATH        = 5;
            public const int BASE_POINT_LIST = 6;
            public const int FONT            = 7;
            public const int SIZE_OF_LABELS  = 8;
        }

        /// <summary>
        /// Report kinds run from 1 to 5. ReportEntity below has its own numbering, so CUTTING_CHART
        /// and ReportEntity.PART are both 1.
        /// </summary>
        public static class Report
        {
            // These enums represent DB values
            public const int CUTTING_CHART      = 1;
            public const int CUTTING_ATTACHEMENT = 2;
            public const int SHEET_TABLE = 3;
            public const int PART_TABLE = 4;
            public const int CELL_TABLE = 5;
        }

        public static class ReportEntity
        {
            // These enums represent DB values
            // Should possibly be the same values as in DB!
            public const int STATISTICS = 100;
            /// <summary>
            /// STATISTICS above uses 100, apart from the 1 to 7 run, so it cannot equal any of
            /// these codes.
            /// </summary>
            public const int PART = 1;
            public const int SHEET = 2;
            public const int MATERIAL = 3;
            public const int CELL = 4;
            public const int CUTTING = 5;

            //Расширение ПолныйК3
            public const int CUSTOMER = 6;
            public const int ORDER = 7;
        }

        public static class SheetType
        {
            public const int SHEET   = 1;
            public const int RESIDUE = 2;
        }

        public static class SizeOfLabelsParamValues
        {
            // ids are stored in DB
            public const int A4_ASIS     = 1;
            public const int A4_96X56    = 2;
            public const int A4_105X57   = 3;
            public const int BAND_98X56  = 4;
        }

        public static class UnitType
        {
            // enum mapping DB values
            public const int LINEAR_METERS = 1;
            public const int SQUARE_METERS = 2;
        }

        public static class Version
        {        
            public const int ID = 1;
            public const int INITIAL_VERSION = 1;
        }
    }
}
