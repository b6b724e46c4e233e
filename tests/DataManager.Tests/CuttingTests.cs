/*
 * Tests CuttingDataService and the XML export against the shared main database. NewPlan builds a
 * complete plan, with placed, not-taken, residue and waste pieces and one stock sheet used as two
 * numbered sheets, and stores it through AddCutting. Each test then reads the plan back by id and
 * checks lookups, archiving, updating, deleting or export. Every test makes its own plans with
 * fresh ids, so counts per plan are not disturbed by rows other tests leave behind.
 * AssertUsableAfterTheSessionClosed is called on objects whose session has ended, to show their
 * collections were loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DataManager.Entity;
using Xunit;

namespace DataManager.Tests
{
    public class CuttingTests
    {
        private readonly DataService ds = MainDb.Ds;
        private readonly CuttingDataService cds = CuttingDataService.instance();

        /// <summary>
        /// A stored plan: one material, one stock sheet cut twice (numbers 1 and 2), an order with
        /// three parts of which two are placed, a residue and a waste piece on sheet 1, a cut line
        /// on each sheet number.
        /// </summary>
        private class Plan
        {
            public Material Material;
            public Sheet Sheet;
            public AppOrder Order;
            public Part[] Parts;
            public Cutting Cutting;
            public CuttingMaterial CuttingMaterial;
            public CuttingSheet[] CuttingSheets;
            /// <summary>
            /// Placed1 lies on sheet number 1 and Placed2 on number 2. NotTaken has number 0 and no
            /// Sheet, and Residue and Waste have no Part and lie on sheet 1.
            /// </summary>
            public CuttingPart Placed1, Placed2, NotTaken, Residue, Waste;
            public CuttingLine[] Lines;
        }

        private Plan NewPlan(bool archivedParts = false)
        {
            var p = new Plan();
            p.Material = MainDb.NewMaterial("cutting");
            p.Sheet = MainDb.NewSheet(p.Material, 2800, 2070, 2);
            p.Order = MainDb.NewOrder(MainDb.NewCustomer("cutting"), "C-1");
            p.Parts = Enumerable.Range(1, 3).Select(n => MainDb.NewPart(p.Order, p.Material, n, 600, 400)).ToArray();
            // A fixed date and time, so the export test can compare the Date and Time attributes
            // as text.
            p.Cutting = new Cutting { Id = ds.GenerateNewId(), Variant = 1, CuttingDate = new DateTime(2026, 3, 14, 15, 9, 26), CuttingOption0 = 4.4 };
            p.CuttingMaterial = new CuttingMaterial { Id = ds.GenerateNewId(), Cutting = p.Cutting, Material = p.Material, NumUsedSheets = 2 };
            p.CuttingSheets = new[]
            {
                new CuttingSheet { Id = ds.GenerateNewId(), Cutting = p.Cutting, Sheet = p.Sheet, Numbr = 1, SPart = 0.48 },
                new CuttingSheet { Id = ds.GenerateNewId(), Cutting = p.Cutting, Sheet = p.Sheet, Numbr = 2, SPart = 0.24 }
            };
            p.Placed1 = NewCuttingPart(p, p.Parts[0], 1, Data.CuttingPartType.PART);
            p.Placed2 = NewCuttingPart(p, p.Parts[1], 2, Data.CuttingPartType.PART);
            // NewCuttingPart sets the Sheet, so the not-taken piece has it cleared on the next
            // line. With sheet number 0 and no sheet, GetNotTakenCuttingParts returns it.
            p.NotTaken = NewCuttingPart(p, p.Parts[2], 0, Data.CuttingPartType.PART);
            p.NotTaken.Sheet = null;
            // Residue and waste pieces have no Part, so NewCuttingPart gives them PartNumber 0.
            p.Residue = NewCuttingPart(p, null, 1, Data.CuttingPartType.RESIDUE);
            p.Waste = NewCuttingPart(p, null, 1, Data.CuttingPartType.WASTE);
            // Sheet 1's line ends at XEnd 2800 and sheet 2's at YEnd 2070; the distinct values let
            // the export test tell the two lines apart.
            p.Lines = new[]
            {
                new CuttingLine { Id = ds.GenerateNewId(), Cutting = p.Cutting, Sheet = p.Sheet, SheetNumber = 1, LineNumber = 1, XEnd = 2800 },
                new CuttingLine { Id = ds.GenerateNewId(), Cutting = p.Cutting, Sheet = p.Sheet, SheetNumber = 2, LineNumber = 1, YEnd = 2070 }
            };
            cds.AddCutting(p.Cutting, new[] { p.CuttingMaterial }, p.CuttingSheets,
                new[] { p.Placed1, p.Placed2, p.NotTaken, p.Residue, p.Waste }, p.Lines);
            return p;
        }

        /// <summary>
        /// Every piece has the same 600 by 400 size at position (10, 20); only its part, sheet
        /// number and type differ.
        /// </summary>
        private CuttingPart NewCuttingPart(Plan p, Part part, int sheetNumber, int type)
        {
            return new CuttingPart
            {
                Id = ds.GenerateNewId(), Cutting = p.Cutting, Part = part, Sheet = p.Sheet, SheetNumber = sheetNumber,
                PartType = type, PartNumber = part == null ? 0 : part.Numbr, Length = 600, Width = 400, XPos = 10, YPos = 20
            };
        }

        /// <summary>Reads the plan's collections as a caller does after the session closed.</summary>
        private void AssertUsableAfterTheSessionClosed(Cutting c)
        {
            Assert.Single(cds.GetCuttingMaterials(c));
            Assert.Equal(2, cds.GetCuttingLines(c).Count);
            Assert.Equal(2, cds.GetCuttingSheetsByMaterial(c.CuttingCuttingMaterial.Single()).Count);
            Assert.Single(cds.GetCuttingLinesBySheet(c.CuttingCuttingSheet.First()));
            // Goes from a piece to its Part and into that part's contours, two levels below the
            // plan, with no open session.
            Assert.Empty(c.CuttingCuttingPart.First(cp => cp.Part != null).Part.PartContour);
        }

        private static int[] Ids<T>(IEnumerable<T> items, Func<T, int> id)
        {
            // Sorted so comparisons do not depend on the order in which a service returns rows.
            return items.Select(id).OrderBy(i => i).ToArray();
        }

        [Fact]
        public void APlanIsStoredInOneTransactionAndReadBackUsableAfterTheSessionClosed()
        {
            Plan p = NewPlan();

            // 5 counts every piece: two placed, the not-taken one, the residue and the waste.
            Cutting read = ds.GetById<Cutting>(p.Cutting.Id);
            Assert.Equal(5, read.CuttingCuttingPart.Count);
            Assert.Equal(2, read.CuttingCuttingSheet.Count);
            Assert.Equal(2, read.CuttingCuttingLine.Count);
            Assert.Equal("cutting", read.CuttingCuttingMaterial.Single().Material.Title);
            CuttingPart placed = read.CuttingCuttingPart.Single(cp => cp.Id == p.Placed1.Id);
            Assert.Equal("cutting", placed.Part.AppOrder.Customer.Title);
            Assert.Equal(2800, read.CuttingCuttingSheet.First().Sheet.Length);

            Cutting variant = cds.GetAllCuttingVariants().Single(c => c.Id == p.Cutting.Id);
            Assert.Equal(5, variant.CuttingCuttingPart.Count);
            Assert.Equal("cutting", variant.CuttingCuttingPart.Single(cp => cp.Id == p.Placed1.Id).Part.Material.Title);
            AssertUsableAfterTheSessionClosed(variant);
            // An unarchived plan is among the unfinished variants; after ArchiveCutting, the
            // archiving test finds it among the finished ones.
            Assert.Contains(p.Cutting, cds.GetNotFinishedCuttingVariants());
            Assert.DoesNotContain(p.Cutting, cds.GetFinishedCuttingVariants());

            // No sheet with id -1 exists, so storing this CuttingSheet breaks the foreign key the
            // driver enforces. AddCutting reports this as a DbException with the
            // ERROR_DB_OBJECT_ADD message, and no Cutting row is left behind, so the whole call
            // was undone.
            var failing = new Cutting { Id = ds.GenerateNewId() };
            var missingSheet = new CuttingSheet { Id = ds.GenerateNewId(), Cutting = failing, Sheet = new Sheet { Id = -1 } };
            var e = Assert.Throws<DbException>(() => cds.AddCutting(failing, new CuttingMaterial[0],
                new[] { missingSheet }, new CuttingPart[0], new CuttingLine[0]));
            Assert.Equal(Utils.GetString("ERROR_DB_OBJECT_ADD"), e.Message);
            Assert.Null(ds.GetById<Cutting>(failing.Id));
        }

        [Fact]
        public void APlansPiecesAreReadBySheetTypeAndPlacement()
        {
            Plan p = NewPlan();
            Cutting c = ds.GetById<Cutting>(p.Cutting.Id);
            // Both CuttingSheets point at the same Sheet and differ only in Numbr.
            CuttingSheet sheet1 = c.CuttingCuttingSheet.Single(cs => cs.Numbr == 1);
            CuttingSheet sheet2 = c.CuttingCuttingSheet.Single(cs => cs.Numbr == 2);

            Assert.Single(cds.GetCuttingMaterials(c));
            Assert.Equal(2, cds.GetCuttingSheets(c).Count);
            Assert.Equal(5, cds.GetCuttingParts(c).Count);
            Assert.Equal(2, cds.GetCuttingLines(c).Count);
            Assert.Equal(2, cds.GetCuttingSheetsByMaterial(c.CuttingCuttingMaterial.Single()).Count);

            // Taken means placed parts only; the not-taken, residue and waste pieces are not among
            // them.
            Assert.Equal(Ids(new[] { p.Placed1, p.Placed2 }, cp => cp.Id), Ids(cds.GetTakenCuttingParts(c), cp => cp.Id));
            Assert.Equal(p.NotTaken.Id, cds.GetNotTakenCuttingParts(c).Single().Id);
            Assert.Equal(p.Residue.Id, cds.GetCuttingResidues(c).Single().Id);
            Assert.Equal(p.Waste.Id, cds.GetCuttingWaste(c).Single().Id);
            // Everything but the waste piece, four in all.
            Assert.Equal(Ids(new[] { p.Placed1, p.Placed2, p.NotTaken, p.Residue }, cp => cp.Id), Ids(cds.GetCuttingNotWaste(c), cp => cp.Id));

            // The same stock sheet is cut twice: placement needs both the sheet and its number.
            Assert.Equal(Ids(new[] { p.Placed1, p.Residue, p.Waste }, cp => cp.Id), Ids(cds.GetCuttingPartsBySheet(sheet1), cp => cp.Id));
            Assert.Equal(p.Lines[1].Id, cds.GetCuttingLinesBySheet(sheet2).Single().Id);
            // Only Placed2 lies on sheet number 2.
            Assert.Equal(1, cds.CountCuttingPartsBySheet(sheet2));
            Assert.Equal(1, cds.CountCuttingPartsBySheetAndType(sheet1, Data.CuttingPartType.RESIDUE));
            Assert.Equal(0, cds.CountCuttingPartsBySheetAndType(sheet2, Data.CuttingPartType.WASTE));
        }

        [Fact]
        public void ArchivingUpdatesAddsDropsTheNotTakenPartsAndDeletesTheSupersededPlans()
        {
            Plan p = NewPlan();
            // A second plan, which ArchiveCutting deletes as superseded.
            Plan superseded = NewPlan();
            Cutting c = ds.GetById<Cutting>(p.Cutting.Id);
            // These changes are made on objects read earlier and are saved only by ArchiveCutting.
            c.IsArchived = true;
            foreach (Part part in p.Parts.Take(2))
            {
                part.IsArchived = true;
            }
            p.Sheet.Quantity = 0;
            p.Order.IsArchived = true;
            var residue = new Sheet { Id = ds.GenerateNewId(), Material = p.Material, SheetType = new SheetType { Id = Data.SheetType.RESIDUE } };

            // The arguments in order are the plan, the parts and sheets to update, the new residue
            // sheets to add, the orders to update and the plans to delete.
            cds.ArchiveCutting(c, p.Parts.Take(2).ToList(), new[] { p.Sheet }, new[] { residue }, new[] { p.Order },
                new[] { ds.GetById<Cutting>(superseded.Cutting.Id) });

            Cutting read = ds.GetById<Cutting>(p.Cutting.Id);
            Assert.True(read.IsArchived);
            Assert.DoesNotContain(read.CuttingCuttingPart, cp => cp.Id == p.NotTaken.Id);
            // The 5 pieces less the dropped not-taken one.
            Assert.Equal(4, read.CuttingCuttingPart.Count);
            AssertUsableAfterTheSessionClosed(cds.GetFinishedCuttingVariants().Single(f => f.Id == p.Cutting.Id));
            Assert.True(ds.GetById<Part>(p.Parts[0].Id).IsArchived);
            // The third part, not passed in, keeps its flag.
            Assert.False(ds.GetById<Part>(p.Parts[2].Id).IsArchived);
            Assert.Equal(0, ds.GetById<Sheet>(p.Sheet.Id).Quantity);
            Assert.NotNull(ds.GetById<Sheet>(residue.Id));
            Assert.True(ds.GetById<AppOrder>(p.Order.Id).IsArchived);
            Assert.Null(ds.GetById<Cutting>(superseded.Cutting.Id));
            // The superseded plan's pieces are deleted along with it.
            Assert.Null(ds.GetById<CuttingPart>(superseded.Placed1.Id));
        }

        [Fact]
        public void UpdatingAPlanSavesItAndThePartsItsPiecesPointAt()
        {
            Plan p = NewPlan();
            Cutting c = ds.GetById<Cutting>(p.Cutting.Id);
            c.Variant = 7;
            // The change is made on a Part reached through a piece, and UpdateCutting saves it
            // along with the plan.
            c.CuttingCuttingPart.Single(cp => cp.Id == p.Placed2.Id).Part.Comment = "turned";

            cds.UpdateCutting(c);

            Assert.Equal(7, ds.GetById<Cutting>(p.Cutting.Id).Variant);
            Assert.Equal("turned", ds.GetById<Part>(p.Parts[1].Id).Comment);
        }

        [Fact]
        public void DeletingAPlanDeletesItsArchivedSheetsAndPartsThatNothingElseUses()
        {
            Plan p = NewPlan();
            Plan other = NewPlan();
            // An archived part of p that the other plan also places cannot be deleted.
            CuttingPart shared = other.Placed1;
            // The other plan's first piece now points at p's second part, so that part is still in
            // use after p is gone.
            shared.Part = p.Parts[1];
            ds.Update(shared);
            // All of p's parts and its sheet are archived, the state in which deleting the plan
            // deletes them too.
            foreach (Part part in p.Parts)
            {
                part.IsArchived = true;
            }
            ds.UpdateAll(p.Parts);
            p.Sheet.IsArchived = true;
            ds.Update(p.Sheet);

            cds.DeleteCutting(ds.GetById<Cutting>(p.Cutting.Id));

            Assert.Null(ds.GetById<Cutting>(p.Cutting.Id));
            Assert.Null(ds.GetById<CuttingLine>(p.Lines[0].Id));
            Assert.Null(ds.GetById<Sheet>(p.Sheet.Id));
            Assert.Null(ds.GetById<Part>(p.Parts[0].Id));
            Assert.NotNull(ds.GetById<Part>(p.Parts[1].Id));
            // Parts 0 and 2 are archived and used only by p, so they are deleted; part 1 stays
            // because the other plan places it.
            Assert.Null(ds.GetById<Part>(p.Parts[2].Id));
            Assert.NotNull(ds.GetById<Cutting>(other.Cutting.Id));
        }

        [Fact]
        public void APlanIsExportedToXmlWithItsSheetsPartsAndLines()
        {
            Plan p = NewPlan();
            string path = Path.Combine(NewProcess.NewFolder(), "cutting.xml");

            new XmlExportDataService().ExportFormatXml(path, ds.GetById<Cutting>(p.Cutting.Id));

            XElement cutting = XDocument.Load(path).Root;
            Assert.Equal("1", cutting.Attribute("VariantNumber").Value);
            // Date and time are written as separate attributes, as day.month.year and
            // hours:minutes:seconds.
            Assert.Equal("14.03.2026", cutting.Attribute("Date").Value);
            Assert.Equal("15:09:26", cutting.Attribute("Time").Value);
            // CuttingOption0 is written as CuttingWidth, with a dot as the decimal separator.
            Assert.Equal("4.4", cutting.Element("CuttingParams").Element("CuttingWidth").Value);

            // Sorted by SheetNumber so the test does not depend on the order of sheets in the
            // file.
            XElement[] sheets = cutting.Element("CuttingSheets").Elements("CuttingSheet").OrderBy(s => (int)s.Attribute("SheetNumber")).ToArray();
            Assert.Equal(2, sheets.Length);
            Assert.Equal("cutting", sheets[0].Element("Sheet").Element("Material").Attribute("Title").Value);
            Assert.Equal("2800", sheets[0].Element("Sheet").Element("Length").Value);

            // Sheet 1 holds Placed1, the residue and the waste. The not-taken piece, having no
            // sheet, appears under neither sheet.
            XElement[] parts = sheets[0].Element("CuttingParts").Elements("CuttingPart").ToArray();
            Assert.Equal(Ids(new[] { p.Placed1, p.Residue, p.Waste }, cp => cp.Id), Ids(parts, e => (int)e.Attribute("ID")));
            XElement part = parts.Single(e => (int)e.Attribute("ID") == p.Placed1.Id).Element("Part");
            Assert.Equal(p.Parts[0].Id, (int)part.Attribute("ID"));
            Assert.Equal(p.Order.Id, (int)part.Attribute("OrderID"));
            Assert.Equal("Part", parts.Single(e => (int)e.Attribute("ID") == p.Placed1.Id).Element("PartType").Attribute("PartTypeName").Value);

            Assert.Equal("2800", sheets[0].Element("CuttingLines").Element("Line").Element("XEnd").Value);
            Assert.Single(sheets[1].Element("CuttingParts").Elements("CuttingPart"));
            Assert.Equal("2070", sheets[1].Element("CuttingLines").Element("Line").Element("YEnd").Value);

            // A material without a title is exported with an empty one.
            Cutting untitled = ds.GetById<Cutting>(p.Cutting.Id);
            // The title is cleared only on the object read back, not saved, and the export writes
            // an empty Title attribute for it.
            untitled.CuttingCuttingSheet.First().Sheet.Material.Title = null;
            new XmlExportDataService().ExportFormatXml(path, untitled);
            Assert.Equal("", XDocument.Load(path).Root.Descendants("Material").First().Attribute("Title").Value);
        }
    }
}
