/*
 * Checks against the shared main database that ArchiveDataService separates rows by their
 * IsArchived flag. It also checks that parts are filtered by block and order, and sheets by cell,
 * type and material with their quantities summed. Each test makes its own material, order, block
 * and cell with fresh ids, so exact-equality asserts see only that test's rows. GetAll and the
 * type queries span the whole database, so those are checked with Contains.
 */
using System.Collections.Generic;
using System.Linq;
using DataManager.Entity;
using NHibernate.Criterion;
using Xunit;

namespace DataManager.Tests
{
    public class ArchiveDataServiceTests
    {
        private readonly DataService ds = MainDb.Ds;
        private readonly ArchiveDataService ads = ArchiveDataService.instance();

        [Fact]
        public void PartsAreFoundByArchiveStatusBlockAndOrder()
        {
            Material material = MainDb.NewMaterial("archive parts");
            AppOrder order = MainDb.NewOrder(MainDb.NewCustomer("archive parts"), "A-1");
            var block = new Block { Id = ds.GenerateNewId() };
            ds.Add(block);
            var current = new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Block = block };
            var archived = new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Block = block, IsArchived = true };
            ds.AddAll(new List<Part> { current, archived });

            Assert.Contains(archived, ads.GetAllArchived<Part>());
            Assert.DoesNotContain(current, ads.GetAllArchived<Part>());
            Assert.Contains(current, ads.GetAllNonArchived<Part>());
            Assert.DoesNotContain(archived, ads.GetAllNonArchived<Part>());
            Assert.Contains(archived, ads.GetAll<Part>());
            Assert.Contains(current, ads.GetAll<Part>());

            // The archived part shares the block and the order, yet only the current part comes
            // back: these lookups skip archived rows.
            Assert.Equal(new[] { current }, ads.GetAllPartsByBlock(block));
            Assert.Equal(new[] { current }, ads.GetAllPartsByOrder(order));

            DetachedCriteria byOrder = DetachedCriteria.For<Part>().Add(Restrictions.Eq("AppOrder", order));
            Assert.Equal(new[] { current }, ads.GetAllNonArchivedWithCriteria<Part>(byOrder));
            byOrder = DetachedCriteria.For<Part>().Add(Restrictions.Eq("AppOrder", order));
            Assert.Equal(current, ads.GetFirstNonArchivedWithCriteria<Part>(byOrder));
        }

        [Fact]
        public void SheetsAreFoundByTypeAndMaterialAndTheirQuantitiesSummed()
        {
            Material material = MainDb.NewMaterial("archive sheets");
            var cell = new Cell { Id = ds.GenerateNewId() };
            ds.Add(cell);
            var residueType = new SheetType { Id = Data.SheetType.RESIDUE };
            var sheets = new List<Sheet>
            {
                new Sheet { Id = ds.GenerateNewId(), Material = material, Cell = cell, Quantity = 3 },
                new Sheet { Id = ds.GenerateNewId(), Material = material, Cell = cell, Quantity = 5, SheetType = residueType },
                new Sheet { Id = ds.GenerateNewId(), Material = material, Cell = cell, Quantity = 7, IsArchived = true }
            };
            ds.AddAll(sheets);

            // 8 is the sum of quantities 3 and 5. The archived sheet's 7 is left out, so
            // quantities are summed rather than rows counted.
            Assert.Equal(8, ads.CountAllSheetsByCell(cell));
            Assert.Equal(8, cell.NumResidues);
            Assert.Equal(new[] { sheets[0], sheets[1] }, ads.GetAllSheetsByMaterial(material).OrderBy(s => s.Id));
            Assert.Equal(new[] { sheets[1] }, ads.GetAllSheetsByTypeAndMaterial(Data.SheetType.RESIDUE, material));
            // The sheet stored without a SheetType is the one counted as SHEET, giving 3; the
            // residue's 5 and the archived 7 are not counted.
            Assert.Equal(3, ads.CountAllSheetsByTypeAndMaterial(Data.SheetType.SHEET, material));
            Assert.Contains(sheets[1], ads.GetAllSheetsByType(Data.SheetType.RESIDUE));
            Assert.DoesNotContain(sheets[0], ads.GetAllSheetsByType(Data.SheetType.RESIDUE));
            // A cell with no sheets, here an id never stored, gives 0 rather than null or an
            // exception.
            Assert.Equal(0, ads.CountAllSheetsByCell(new Cell { Id = -1 }));
        }
    }
}
