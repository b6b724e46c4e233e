/*
 * Writes a small design database once per test run, points the K3 import service at it, imports
 * its panels as Parts into the main database, and checks what the import stores: copied rows,
 * contour points and joint values. The static Design fills the design file. Each test's
 * constructor points k3 at that file and writes three joint values into the main database's
 * config, and Import passes a fresh Part through k3.AddPart and reads it back. The order with Id
 * ORDER is created on first use and shared by every test. Panel coordinates in the expectations
 * are traced by hand from the design coordinates.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataManager.Entity;
using Xunit;

namespace DataManager.Tests
{
    /// <summary>
    /// Imports from a design database that the tests write themselves: a file made from the
    /// template and filled with T* rows through the library. Panel coordinates of a contour are
    /// its design coordinates moved by the panel's cut offsets (CutB, CutD), then turned by Dir,
    /// then shifted by -MinPlane (TPanelsEx only).
    /// </summary>
    public class K3ImportTests
    {
        /// <summary>
        /// Used both as the design's TOrderInfo Id and as the main-database AppOrder Id, so
        /// imported rows are found by OrderID == ORDER.
        /// </summary>
        private const int ORDER = 77;
        /// <summary>
        /// Written into the config by the constructor; the values are distinct so each expected
        /// Joints array shows which setting filled each side, with 0 for none.
        /// </summary>
        private const double EDGE = 3, CURVED = 2, DECORATE = 1;

        /// <summary>
        /// Static, so the design file is written once and every test instance reads the same file.
        /// </summary>
        private static readonly Design design = new Design();

        /// <summary>
        /// Both services are singletons, so rows left by one test remain for the next.
        /// </summary>
        private readonly DataService ds = MainDb.Ds;
        private readonly K3ImportDataService k3 = K3ImportDataService.instance();

        private class Design
        {
            public readonly string File = System.IO.Path.Combine(NewProcess.NewFolder(), "k3.mdb");
            public readonly DataService Db;
            /// <summary>
            /// Queued here and written in one AddAll at the end of the constructor.
            /// </summary>
            private readonly List<object> rows = new List<object>();
            /// <summary>
            /// Counts up with each Param call, so ParamIDs follow the call order, which Segment
            /// relies on for its name and value pairs.
            /// </summary>
            private int paramId = 1;

            public Design()
            {
                Db = DataService.instance(File, false);
                rows.Add(new TOrderInfo { Id = ORDER, OrderName = "kitchen", Customer = "Smith" });
                // Unit 1 is the top parent of every elem below; DeletingAPart expects it to
                // survive a delete.
                rows.Add(new TElems { UnitPos = 1, TopParentPos = 1 });
                rows.Add(new TWorks { WorkPos = 1, Name = "drilling" });
                rows.Add(new TNNomenclature { Id = 300, Name = "oak" });
                rows.Add(new TNNomenclature { Id = 301, Name = "oak band" });
                // Isotropy is IValue 0 for material 300 and 1 for 301; TheDesignDatabaseIsRead
                // expects 300 anisotropic, 301 isotropic, and 302, which has no value, isotropic.
                rows.Add(new TNProperties { Id = 900, Ident = "Isotropy" });
                rows.Add(PropertyValue(300, 900, 0));
                rows.Add(PropertyValue(301, 900, 1));
                // Major 1 and minor 4 under TVers/TPanels, so GetObjectVersionFromK3<TPanels> is
                // expected to equal EncodeK3ObjectVersion(1, 4).
                Param(null, "TVers", 0, 0, 0, "TPanels Major", 1);
                Param(null, "TVers", 0, 0, 0, "TPanels Minor", 4);
                // The only TWorks param, with no UnitPos; SharedData expects exactly this one
                // copied under the order.
                Param(null, "TWorks", 1, 0, 0, "Speed", 12);

                // A: Dir 0, cut offsets 5 and 3. Top straight and banded, left and bottom straight,
                // the right one with no side number; a decorate on map 2; a slot path holding a
                // circle and an arc; a path that is neither a slot nor a result.
                Panel(10, 5, 3, 0);
                PlanePath(10, 1, 0, true, true);
                // Moved by the cut offsets (5, 3): (5, 3) to (605, 3) becomes (0, 0) to (600, 0),
                // the first two values of Points(part, 0).
                Line(10, 1, 1, 1, 5, 3, 605, 3, 21);
                Line(10, 1, 2, 3, 605, 3, 605, 403);
                Line(10, 1, 3, 5, 605, 403, 5, 403);
                Line(10, 1, 4, 0, 5, 403, 5, 3);
                // Not a plane path and not a result, but it shares CutPos 50 with the TSlots and
                // TCuts rows; the test expects it imported as the second contour.
                PlanePath(10, 2, 50, false, false);
                rows.Add(new TSlots { Id = Key(10, 1), PanelPos = 10, SlotPos = 1, CutPos = 50 });
                // Centre (105, 53) less the offsets (5, 3) gives (100, 50), with radius 10 kept,
                // as in the first expected value of contour 1.
                Segment(10, 2, 1, Data.ContourSegmentType.CIRCLE, "XC", 105, "YC", 53, "R", 10);
                // Ends (205, 53) and (225, 53) become (200, 50) and (220, 50); the midpoint (215,
                // 63) becomes (210, 60), stored as XM and YM.
                Segment(10, 2, 2, Data.ContourSegmentType.ARC, "X1", 205, "Y1", 53, "X2", 225, "Y2", 53, "XM", 215, "YM", 63);
                PlanePath(10, 3, 0, true, false);
                // A plane path that is not a result; the test expects it not imported, leaving two
                // contours.
                Line(10, 3, 1, 0, 0, 0, 1, 1);
                rows.Add(new TDecorates { Id = Key(10, 1), UnitPos = 10, DecoratePos = 1, Map = 2, Order = 1 });
                rows.Add(new TButts { Id = Key(10, 1), UnitPos = 10, ButtPos = 1, Length = 600 });
                rows.Add(new TCuts { Id = Key(10, 50), UnitPos = 10, CutPos = 50, Depth = 8 });
                // Band elem under panel 10 with material 301; side 1 of path 1 refers to it
                // through BandUnitPos 21.
                Elem(21, 10, 301);
                rows.Add(new TBands { UnitPos = 21, Length = 600 });
                Param(21, "TBands", 0, 0, 0, "Thickness", 2);
                // PriceID 0; among units 1, 10, 21 and 22 the test expects only 22 to be missing
                // after import.
                Elem(22, 10, 0);
                // Params under TPanels, TSlots and TOther; the test expects the first two copied
                // and TOther not.
                Param(10, "TPanels", 0, 0, 0, "Grain", 1);
                Param(10, "TSlots", 1, 0, 0, "Depth", 8);
                Param(10, "TOther", 0, 0, 0, "Other", 1);

                // B: turned by 30 degrees.
                Panel(30, 0, 0, 30);
                PlanePath(30, 1, 0, true, true);
                // Turned by 30 degrees, (100, 0) becomes (100·cos 30°, 100·sin 30°) = (86.60254,
                // 50) after rounding to five places.
                Line(30, 1, 1, 1, 0, 0, 100, 0);

                // C: TPanelsEx, cut offsets 2 and 1, MinPlane 10 and 20: design = panel + (12, 21).
                // Top straight; left slanted; bottom straight; right in two pieces, one banded; a
                // decorate on all maps.
                rows.Add(new TPanelsEx { UnitPos = 40, CutB = 2, CutD = 1, Dir = 0, MinPlaneX = 10, MinPlaneY = 20 });
                rows.Add(new TElems { UnitPos = 40, ParentPos = 1, TopParentPos = 1, PriceID = 300 });
                PlanePath(40, 1, 0, true, true);
                // (12, 21) less the cut offsets (2, 1) is (10, 20), less MinPlane (10, 20) is (0,
                // 0), the expected first point.
                Line(40, 1, 1, 1, 12, 21, 512, 21);
                // The end (492, 321) is the fourth contour value; (492 - 2 - 10, 321 - 1 - 20) =
                // (480, 300), as the test expects.
                Line(40, 1, 2, 3, 512, 21, 492, 321);
                Line(40, 1, 3, 5, 512, 321, 12, 321);
                // Two pieces share side number 7; only this one carries the band 41.
                Line(40, 1, 4, 7, 12, 321, 12, 171, 41);
                Line(40, 1, 5, 7, 12, 171, 12, 21);
                // Map -1; the test expects DECORATE on two sides of this panel.
                rows.Add(new TDecorates { Id = Key(40, 1), UnitPos = 40, DecoratePos = 1, Map = -1 });
                Elem(41, 40, 301);
                rows.Add(new TBands { UnitPos = 41 });

                // D: turned by 90 degrees, CutD 400: design (x, y) is panel (400 - y, x). Side numbers
                // move by two; the design's side 1 is the panel's left, banded.
                Panel(50, 0, 400, 90);
                PlanePath(50, 1, 0, true, true);
                Line(50, 1, 1, 1, 0, 0, 200, 0, 51);
                Line(50, 1, 2, 3, 200, 0, 200, 400);
                Line(50, 1, 3, 5, 200, 400, 0, 400);
                Line(50, 1, 4, 7, 0, 400, 0, 0);
                Elem(51, 50, 301);
                rows.Add(new TBands { UnitPos = 51 });

                // E: 300 x 200, no offsets. Top and left stop short of their corner, which is an arc
                // centred on (280, 20); bottom full; right stops short of a corner arc centred
                // elsewhere, (-20, 15). F: the same panel drawn at (30, 40), cut offsets 30 and 40.
                RoundedPanel(60, 0, 0);
                RoundedPanel(70, 30, 40);

                // One write for every queued row, in the order they were added.
                Db.AddAll(rows);
            }

            /// <summary>
            /// Draws a 300 x 200 contour at (x, y) on a panel whose TPanels row still says 600 x
            /// 400. The first arc's midpoint is 20 units from (x + 280, y + 20) at 45 degrees. The
            /// second arc's three points are each 25 units from (x - 20, y + 15): for example, from
            /// (x, y + 30) that distance is sqrt(400 + 225) = 25.
            /// </summary>
            private void RoundedPanel(int unitPos, double x, double y)
            {
                Panel(unitPos, x, y, 0);
                PlanePath(unitPos, 1, 0, true, true);
                Line(unitPos, 1, 1, 1, x, y, x + 280, y);
                // The arc's side number goes in as an IDLine param of the ARC segment itself,
                // since Line adds side numbers only to LINE segments.
                Segment(unitPos, 1, 2, Data.ContourSegmentType.ARC, "X1", x + 280, "Y1", y, "X2", x + 300, "Y2", y + 20,
                    "XM", x + 280 + 20 * Math.Sqrt(0.5), "YM", y + 20 - 20 * Math.Sqrt(0.5), "IDLine", 2);
                Line(unitPos, 1, 3, 3, x + 300, y + 20, x + 300, y + 200);
                Line(unitPos, 1, 4, 5, x + 300, y + 200, x, y + 200);
                Line(unitPos, 1, 5, 7, x, y + 200, x, y + 30);
                Segment(unitPos, 1, 6, Data.ContourSegmentType.ARC, "X1", x, "Y1", y + 30, "X2", x, "Y2", y,
                    "XM", x + 5, "YM", y + 15, "IDLine", 6);
            }

            /// <summary>
            /// Composite key used by most design rows: panel or unit first, then the row's own
            /// position.
            /// </summary>
            private static PairIdComponent Key(int key1, int key2)
            {
                return new PairIdComponent { Key1 = key1, Key2 = key2 };
            }

            private static TNPropertyValues PropertyValue(int entity, int property, int value)
            {
                return new TNPropertyValues { Id = Key(entity, property), EntityID = entity, PropertyID = property, IValue = value };
            }

            /// <summary>
            /// Writes to the design file at once, unlike the private helpers, which queue rows for
            /// AddAll.
            /// </summary>
            public TNPropertyValues AddPropertyValue(int entity, int property, int value)
            {
                TNPropertyValues row = PropertyValue(entity, property, value);
                Db.Add(row);
                return row;
            }

            private void Panel(int unitPos, double cutB, double cutD, double dir)
            {
                // Every panel's TPanels row is 600 x 400; the size a test passes to Import goes
                // only on the Part.
                rows.Add(new TPanels { UnitPos = unitPos, CutB = cutB, CutD = cutD, Dir = dir, Length = 600, Width = 400 });
                // Parent and top parent 1, material 300.
                rows.Add(new TElems { UnitPos = unitPos, ParentPos = 1, TopParentPos = 1, PriceID = 300 });
            }

            private void Elem(int unitPos, int parent, int priceId)
            {
                rows.Add(new TElems { UnitPos = unitPos, ParentPos = parent, TopParentPos = 1, PriceID = priceId });
            }

            private void PlanePath(int panel, int pathId, int cutPos, bool planePath, bool result)
            {
                rows.Add(new TPaths { Id = Key(panel, pathId), PanelPos = panel, PathID = pathId, CutPos = cutPos, IsPlanePath = planePath, IsResult = result });
            }

            /// <summary>
            /// A null unitPos is for rows held by no unit, such as TVers and TWorks. Hold1 to Hold3
            /// carry path, segment type and segment number when called from Segment.
            /// </summary>
            private void Param(int? unitPos, string holdTable, int hold1, int hold2, int hold3, string name, double value)
            {
                rows.Add(new TParams
                {
                    ParamID = paramId++, UnitPos = unitPos, HoldTable = holdTable, Hold1 = hold1, Hold2 = hold2, Hold3 = hold3,
                    ParamName = name, NumValue = value
                });
            }

            /// <summary>
            /// One segment of a path: name and value pairs, in that order of ParamID.
            /// </summary>
            private void Segment(int panel, int path, int segment, int type, params object[] nameValues)
            {
                // Reads pairs, so an odd-length array ends with nameValues[i + 1] out of range and
                // throws.
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    Param(panel, "TPaths", path, type, segment, (string)nameValues[i], Convert.ToDouble(nameValues[i + 1]));
                }
            }

            /// <summary>
            /// A straight segment; side 0 gives it no side number, band its band's UnitPos.
            /// </summary>
            private void Line(int panel, int path, int segment, int side, double x1, double y1, double x2, double y2, int band = 0)
            {
                // Example: Line(10, 1, 1, 1, 5, 3, 605, 3, 21) writes X1, Y1, X2, Y2, then IDLine
                // 1 and BandUnitPos 21, six params under the same segment.
                Segment(panel, path, segment, Data.ContourSegmentType.LINE, "X1", x1, "Y1", y1, "X2", x2, "Y2", y2);
                if (side != 0)
                {
                    Segment(panel, path, segment, Data.ContourSegmentType.LINE, "IDLine", side);
                }
                if (band != 0)
                {
                    Segment(panel, path, segment, Data.ContourSegmentType.LINE, "BandUnitPos", band);
                }
            }
        }

        /// <summary>
        /// xUnit builds a new instance for each test, so every test re-points k3 at the design
        /// file; WithoutAnIsotropyProperty switches it to another file.
        /// </summary>
        public K3ImportTests()
        {
            k3.SetK3Path(design.File);
            foreach (var setting in new[] { Tuple.Create(Data.Param.CG_REAL_JOINT_EDGE, EDGE),
                Tuple.Create(Data.Param.CG_REAL_JOINT_CURVELIN, CURVED), Tuple.Create(Data.Param.CG_REAL_JOINT_DECORATE, DECORATE) })
            {
                // Expects the three ConfigParam rows to exist in the main database; a null here
                // ends in a NullReferenceException.
                ConfigParam param = ds.GetById<ConfigParam>(setting.Item1);
                param.RealValue = setting.Item2;
                ds.Update(param);
            }
        }

        private static AppOrder Order()
        {
            // Created on the first call and reused after that, so all imports share one order.
            return MainDb.Ds.GetById<AppOrder>(ORDER) ?? NewOrder();
        }

        private static AppOrder NewOrder()
        {
            // The customer title set here is what ImportingAPanel reads back through
            // part.AppOrder.
            var order = new AppOrder { Id = ORDER, OrderNumber = "K3-77", Customer = new Customer { Id = MainDb.Ds.GenerateNewId(), Title = "Smith" } };
            MainDb.Ds.Add(order.Customer);
            MainDb.Ds.Add(order);
            return order;
        }

        private Part NewPart(int panel, double length, double width)
        {
            // A new Material each call; it is saved only if the code that receives the Part saves
            // it.
            return new Part { Id = ds.GenerateNewId(), AppOrder = Order(), Material = new Material { Id = ds.GenerateNewId(), Title = "oak" }, Numbr = panel, Length = length, Width = width };
        }

        private Part Import(int panel, double length, double width, byte minor = 3)
        {
            Part part = NewPart(panel, length, width);
            // No old part to replace, true to bring the panel's design rows along, and the design
            // version (1, minor).
            k3.AddPart(part, null, true, Utils.EncodeK3ObjectVersion(1, minor));
            // Read back from the database so assertions see what was stored, not the object passed
            // in.
            return ds.GetById<Part>(part.Id);
        }

        private static double[] Joints(Part part)
        {
            // Left, right, top, bottom: every expected Joints array follows this order.
            return new[] { part.JointLeft, part.JointRight, part.JointTop, part.JointBottom };
        }

        /// <summary>
        /// Each value of a contour as X, Y, then XM or Radius, then YM.
        /// </summary>
        private static double[][] Points(Part part, int contour)
        {
            // Contours are taken in Id order and values in PointIndex order; missing numbers
            // become 0, and Radius fills the third place when XM is null. Rounding to six places
            // lets exact expected numbers match computed ones.
            return part.PartContour.OrderBy(c => c.Id).ElementAt(contour).ContourContourValue.OrderBy(v => v.PointIndex)
                       .Select(v => new[] { v.X ?? 0, v.Y ?? 0, v.XM ?? v.Radius ?? 0, v.YM ?? 0 }.Select(d => Math.Round(d, 6)).ToArray()).ToArray();
        }

        private ICollection<T> Rows<T>(Func<T, bool> where)
        {
            // Loads all rows of the type and filters in memory.
            return ds.GetAll<T>().Where(where).ToList();
        }

        private void AssertEqualInANewSession<T>(Func<T, bool> where)
        {
            // Passes only if at least one row matches and a second read gives a collection equal
            // to the first under the rows' Equals.
            ICollection<T> first = Rows(where);
            Assert.NotEmpty(first);
            Assert.Equal(first, Rows(where));
        }

        [Fact]
        public void TheDesignDatabaseIsRead()
        {
            // Six panel rows, including the TPanelsEx panel 40.
            Assert.Equal(new[] { 10, 30, 40, 50, 60, 70 }, k3.GetAllFromK3<TPanels>().Select(p => p.UnitPos).OrderBy(u => u));
            Assert.Equal("kitchen", k3.GetFirstFromK3<TOrderInfo>().OrderName);
            Assert.Equal(5, k3.GetByIdFromK3<TPanels>(10).CutB);
            Assert.Equal(10, k3.GetByIdFromK3<TPanelsEx>(40).MinPlaneX);

            Assert.False(k3.GetIsIsotropicMaterialFromK3(300));
            Assert.True(k3.GetIsIsotropicMaterialFromK3(301));
            // No property value exists for 302.
            Assert.True(k3.GetIsIsotropicMaterialFromK3(302));

            Assert.Equal(Utils.EncodeK3ObjectVersion(1, 4), k3.GetObjectVersionFromK3<TPanels>());
            // No TVers param is held under TElems.
            Assert.Equal(0, k3.GetObjectVersionFromK3<TElems>());
        }

        [Fact]
        public void WithoutAnIsotropyPropertyEveryMaterialIsIsotropic()
        {
            string path = Path.Combine(NewProcess.NewFolder(), "k3.mdb");
            // A property value with no Isotropy row in TNProperties, in a design file of its own.
            DataService.instance(path, false).Add(new TNPropertyValues { Id = new PairIdComponent { Key1 = 300, Key2 = 900 }, IValue = 0 });
            k3.SetK3Path(path);

            Assert.True(k3.GetIsIsotropicMaterialFromK3(300));
        }

        [Fact]
        public void SharedDataCopiesTheWorkParamsUnderTheOrder()
        {
            // A new order, not ORDER; Single also checks that no other param was copied under it.
            AppOrder order = MainDb.NewOrder(MainDb.NewCustomer("shared"), "S-1");

            k3.AddSharedData(order);

            ITParams shared = Rows<ITParams>(p => p.OrderID == order.Id).Single();
            Assert.Equal("Speed", shared.ParamName);
            Assert.Equal(12, shared.NumValue);
        }

        [Fact]
        public void ImportingAPanelStoresThePartItsRowsContoursAndJoints()
        {
            Part part = Import(10, 600, 400);

            Assert.Equal("oak", part.Material.Title);
            Assert.Equal("Smith", part.AppOrder.Customer.Title);
            // Top EDGE from banded side 1, right CURVED, left and bottom 0.
            Assert.Equal(new[] { 0, CURVED, EDGE, 0 }, Joints(part));

            Assert.Equal("kitchen", ds.GetById<ITOrderInfo>(ORDER).OrderName);
            // Panel rows are keyed by (UnitPos, OrderID).
            Assert.Equal(5, Rows<ITPanels>(p => p.Id.Equals(new PairIdComponent { Key1 = 10, Key2 = ORDER })).Single().CutB);
            Assert.Equal(new[] { 1, 2 }, Rows<ITPaths>(p => p.OrderID == ORDER && p.PanelPos == 10).Select(p => p.PathID).OrderBy(i => i));
            // Unit 22 is expected to be left out.
            Assert.Equal(new[] { 1, 10, 21 }, Rows<ITElems>(e => e.OrderID == ORDER && new[] { 1, 10, 21, 22 }.Contains(e.UnitPos)).Select(e => e.UnitPos).OrderBy(i => i));
            Assert.Equal(2, Rows<ITDecorates>(d => d.OrderID == ORDER && d.UnitPos == 10).Single().Map);
            Assert.Single(Rows<ITBands>(b => b.OrderID == ORDER && b.UnitPos == 21));
            Assert.Equal(new[] { 300, 301 }, Rows<ITNNomenclature>(n => n.Id >= 300 && n.Id <= 301).Select(n => n.Id).OrderBy(i => i));
            Assert.Equal(2, Rows<ITNPropertyValues>(v => v.PropertyID == 900).Count);
            Assert.Equal("Isotropy", ds.GetById<ITNProperties>(900).Ident);
            Assert.Equal("drilling", Rows<ITWorks>(w => w.OrderID == ORDER && w.WorkPos == 1).Single().Name);
            Assert.Single(Rows<ITSlots>(s => s.OrderID == ORDER && s.PanelPos == 10));
            Assert.Single(Rows<ITButts>(b => b.OrderID == ORDER && b.UnitPos == 10));
            Assert.Equal(8, Rows<ITCuts>(c => c.OrderID == ORDER && c.UnitPos == 10).Single().Depth);
            ICollection<ITParams> parameters = Rows<ITParams>(p => p.OrderID == ORDER && (p.UnitPos == 10 || p.UnitPos == 21));
            // Params of unit 10 and band 21 only, so TOther's absence is checked and the unit-less
            // TWorks and TVers params are outside the filter.
            Assert.Equal(new[] { "TBands", "TPanels", "TPaths", "TSlots" }, parameters.Select(p => p.HoldTable).Distinct().OrderBy(h => h));
            // Path 1: four lines of four points, three side numbers, one band; path 2: a circle's
            // three and an arc's six. Path 3 is not imported.
            Assert.Equal(29, parameters.Count(p => p.HoldTable == "TPaths"));
            // Read again in a new session, the rows are equal to those read before.
            AssertEqualInANewSession<ITOrderInfo>(o => o.OrderID == ORDER);
            AssertEqualInANewSession<ITPanels>(p => p.OrderID == ORDER);
            AssertEqualInANewSession<ITPaths>(p => p.OrderID == ORDER);
            AssertEqualInANewSession<ITElems>(e => e.OrderID == ORDER);
            AssertEqualInANewSession<ITParams>(p => p.OrderID == ORDER);
            AssertEqualInANewSession<ITNNomenclature>(n => n.Id >= 300 && n.Id <= 301);
            AssertEqualInANewSession<ITNPropertyValues>(v => v.PropertyID == 900);
            // Rows not given their key yet can be kept in a set.
            Assert.Equal(6, new HashSet<object> { new TPaths(), new ITPaths(), new ITParams(), new ITElems(), new ITNPropertyValues(), new TNPropertyValues() }.Count);

            // Path 1 and path 2; path 3 is left out.
            Assert.Equal(2, part.PartContour.Count);
            Assert.Equal(new[]
            {
                new double[] { 0, 0, 0, 0 }, new double[] { 600, 0, 0, 0 }, new double[] { 600, 0, 0, 0 }, new double[] { 600, 400, 0, 0 },
                new double[] { 600, 400, 0, 0 }, new double[] { 0, 400, 0, 0 }, new double[] { 0, 400, 0, 0 }, new double[] { 0, 0, 0, 0 }
            }, Points(part, 0));
            // The circle's centre and radius, then the arc's ends and midpoint.
            Assert.Equal(new[]
            {
                new double[] { 100, 50, 10, 0 }, new double[] { 200, 50, 0, 0 }, new double[] { 220, 50, 0, 0 }, new double[] { 0, 0, 210, 60 }
            }, Points(part, 1));
        }

        [Fact]
        public void TurnedAndTPanelsExPanelsMoveTheirContoursIntoPanelCoordinates()
        {
            // Panel B's design size is 600 x 400, but the Part is given 300 x 200.
            Part turned = Import(30, 300, 200);
            Assert.Equal(new[] { CURVED, CURVED, CURVED, CURVED }, Joints(turned));
            Assert.Equal(new[] { new double[] { 0, 0, 0, 0 }, new[] { 86.60254, 50, 0, 0 } },
                Points(turned, 0).Select(p => p.Select(d => Math.Round(d, 5)).ToArray()));

            // Imported with minor version 4, where the other imports use 3.
            Part ex = Import(40, 500, 300, 4);
            Assert.Equal(new[] { CURVED, EDGE, DECORATE, DECORATE }, Joints(ex));
            Assert.Equal(new double[] { 0, 0, 0, 0 }, Points(ex, 0)[0]);
            Assert.Equal(new double[] { 480, 300, 0, 0 }, Points(ex, 0)[3]);
            // MinPlaneX is copied to the stored panel row as well as applied to the contour.
            Assert.Equal(10, Rows<ITPanels>(p => p.UnitPos == 40 && p.OrderID == ORDER).Single().MinPlaneX);
        }

        [Fact]
        public void JointsFollowTheSidesOfATurnedPanelAndItsRoundedCorners()
        {
            // Design side 1 is banded and turns to the panel's left.
            Assert.Equal(new[] { EDGE, 0, 0, 0 }, Joints(Import(50, 400, 200)));
            Assert.Equal(new[] { CURVED, 0, CURVED, 0 }, Joints(Import(60, 300, 200)));
        }

        [Fact]
        public void ARoundedCornerIsRecognisedWhereverThePanelWasDrawn()
        {
            Assert.Equal(new[] { CURVED, 0, CURVED, 0 }, Joints(Import(70, 300, 200)));
        }

        [Fact]
        public void AddPartReplacesTheOldPartAndWithoutPanelInfoSavesOnlyThePart()
        {
            Part old = Import(30, 300, 200);
            Part replacement = NewPart(30, 300, 200);

            // The old part is passed as the one to replace, with panel info and version (1, 3).
            k3.AddPart(replacement, old, true, Utils.EncodeK3ObjectVersion(1, 3));

            // The old part and its only contour are gone, and the replacement has its own single
            // contour.
            Assert.Null(ds.GetById<Part>(old.Id));
            Assert.Null(ds.GetById<Contour>(old.PartContour.Single().Id));
            Assert.Single(ds.GetById<Part>(replacement.Id).PartContour);

            Part alone = NewPart(99, 10, 10);
            // No panel info and version 0, so only the Part is expected in the database and no
            // ITPanels row for unit 99.
            k3.AddPart(alone, null, false, 0);
            Assert.Equal(99, ds.GetById<Part>(alone.Id).Numbr);
            Assert.Empty(Rows<ITPanels>(p => p.UnitPos == 99));
        }

        [Fact]
        public void DeletingAPartRemovesItsContoursAndPanelRows()
        {
            // Shared data first, so the Speed param exists under ORDER and the test can check that
            // it survives the delete.
            k3.AddSharedData(Order());
            Part part = Import(40, 500, 300, 4);
            Contour contour = part.PartContour.Single();

            k3.DeletePart(part);

            Assert.Null(ds.GetById<Part>(part.Id));
            Assert.Null(ds.GetById<Contour>(contour.Id));
            Assert.Null(ds.GetById<ContourValue>(contour.ContourContourValue.First().Id));
            Assert.Empty(Rows<ITPanels>(p => p.OrderID == ORDER && p.UnitPos == 40));
            // Panel 40's elems and params, including those of its band 41, are gone; unit 1 and
            // the order-wide param remain.
            Assert.Empty(Rows<ITElems>(e => e.OrderID == ORDER && (e.UnitPos == 40 || e.UnitPos == 41)));
            Assert.Empty(Rows<ITParams>(p => p.OrderID == ORDER && (p.UnitPos == 40 || p.UnitPos == 41)));
            Assert.NotEmpty(Rows<ITElems>(e => e.OrderID == ORDER && e.UnitPos == 1));
            Assert.NotEmpty(Rows<ITParams>(p => p.OrderID == ORDER && p.ParamName == "Speed"));
        }

        [Fact]
        public void SavingModifiedPartsSavesPartsAndBlocksAndDropsPanelInfoAllOrNothing()
        {
            Part imported = Import(50, 400, 200);
            // The material of this part is added before the save; the failing part's material,
            // made on 426, is not.
            Part modified = NewPart(77, 100, 50);
            ds.Add(modified.Material);
            modified.Comment = "modified";
            var block = new Block { Id = ds.GenerateNewId(), Title = "block" };
            modified.Block = block;

            var failing = NewPart(78, 100, 50);
            // After the failure, the block is missing and the imported part keeps its contour and
            // panel rows, so nothing of the call was kept.
            var e = Assert.Throws<DbException>(() => ds.SaveModifiedParts(new[] { modified, failing }, new[] { block }, new[] { imported }));
            Assert.Equal(Utils.GetString("ERROR_DB_OBJECT_SAVE"), e.Message);
            Assert.Null(ds.GetById<Block>(block.Id));
            Assert.Single(ds.GetById<Part>(imported.Id).PartContour);
            Assert.Single(Rows<ITPanels>(p => p.OrderID == ORDER && p.UnitPos == 50));

            // The same call without the failing part saves the part and block, and drops the
            // imported part's contour and panel rows.
            ds.SaveModifiedParts(new[] { modified }, new[] { block }, new[] { imported });

            Assert.Equal("modified", ds.GetById<Part>(modified.Id).Comment);
            Assert.Equal("block", ds.GetById<Block>(block.Id).Title);
            Assert.Empty(ds.GetById<Part>(imported.Id).PartContour);
            Assert.Empty(Rows<ITPanels>(p => p.OrderID == ORDER && p.UnitPos == 50));
        }

        [Fact]
        public void LookupsFindCustomersAndOnlyNonArchivedOrdersAndParts()
        {
            Customer customer = MainDb.NewCustomer("lookup customer");
            AppOrder order = MainDb.NewOrder(customer, "LK-1");
            AppOrder archivedOrder = MainDb.NewOrder(customer, "LK-2");
            // Archived order and archived part, which the lookups below are expected to skip.
            archivedOrder.IsArchived = true;
            ds.Update(archivedOrder);
            Material material = MainDb.NewMaterial("lookup");
            Part part = MainDb.NewPart(order, material, 5, 100, 50);
            Part archived = MainDb.NewPart(order, material, 6, 100, 50);
            archived.IsArchived = true;
            ds.Update(archived);

            Assert.Equal(customer.Id, k3.GetCustomerByTitle("lookup customer").Id);
            Assert.Null(k3.GetCustomerByTitle("nobody"));
            Assert.Equal("LK-1", k3.GetOrderById(order.Id).OrderNumber);
            Assert.Null(k3.GetOrderById(archivedOrder.Id));
            Assert.Equal(part.Id, k3.GetPartByNumbrAndOrder(5, order).Id);
            Assert.Null(k3.GetPartByNumbrAndOrder(6, order));
            Assert.Equal(new[] { part }, k3.GetAllPartsByOrder(order));
            // Each new id is expected to be larger than the one before.
            Assert.True(k3.GenerateNewId() < k3.GenerateNewId());
        }
    }
}
