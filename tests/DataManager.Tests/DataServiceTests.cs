/*
 * Tests DataService against the shared main database from MainDb.Ds, and against fresh databases
 * made inside child processes started by NewProcess. Child processes get the database path as
 * named data. They set UserSettings before the first DataService.instance() call, so the singleton
 * and its settings start from nothing, and they hand results back through NewProcess.Result. The
 * write tests check each change by reading it back with GetById. The session tests show that
 * writes given a caller's session follow that session's transaction, while writes without one
 * stand alone.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataManager.Entity;
using NHibernate;
using NHibernate.Cfg;
using NHibernate.Criterion;
using NHibernate.Tool.hbm2ddl;
using Xunit;

namespace DataManager.Tests
{
    public class DataServiceTests
    {
        /// <summary>
        /// Every test here uses this one shared service, so each test makes its own records with
        /// ids taken from GenerateNewId and restores any setting it changes.
        /// </summary>
        private readonly DataService ds = MainDb.Ds;

        [Fact]
        public void OpeningTheMainDatabaseCreatesItFromTheTemplateWithItsRecords()
        {
            // The child process returns an object[] whose order matches the expected array below:
            // first whether a service existed before, then the three status flags, two template
            // row counts, the counter's starting value and whether tryInstance now returns the
            // same object.
            var flags = (object[])NewProcess.Run(() =>
            {
                // The path must be set before instance() is first called, because instance() takes
                // no path and reads this setting.
                UserSettings.MAIN_MDB_DATABASE_PATH = (string)NewProcess.Data("main");
                // tryInstance is expected to return null here, so it only looks up an existing
                // service and never opens one.
                DataService before = DataService.tryInstance();
                DataService main = DataService.instance();
                NewProcess.Result(new object[]
                {
                    before == null, main.IsDatabaseCreated, main.IsDatabaseAudited, main.IsDatabaseUpgraded,
                    main.GetAll<MaterialType>().Count, main.GetAll<ConfigParam>().Count,
                    main.GetById<_AssignedIdTable>(1).NextId, ReferenceEquals(DataService.tryInstance(), main)
                });
            }, "main", Path.Combine(NewProcess.NewFolder(), "main.mdb"));

            // A new main database comes out created and audited but not upgraded, with 11 material
            // types and 32 config params copied from the template, and the counter at INIT_VALUE.
            Assert.Equal(new object[] { true, true, true, false, 11, 32, Data.IdGenerator.INIT_VALUE, true }, flags);
        }

        [Fact]
        public void AnotherDatabaseIsCreatedFromTheTemplateAndAnExistingFileIsLeftUntouched()
        {
            string folder = NewProcess.NewFolder();
            string path = Path.Combine(folder, "other.mdb");

            // With a path, instance() makes the file from the template. Unlike the main database,
            // this one is not audited, and asking again for the same path gives back the same
            // object.
            DataService other = DataService.instance(path, false);
            Assert.True(other.IsDatabaseCreated);
            Assert.False(other.IsDatabaseAudited);
            Assert.Same(other, DataService.instance(path, false));
            Assert.Equal(2, other.GetAll<SheetType>().Count);

            // The file's bytes are kept so the check below proves that the two ALREADY_EXISTS
            // calls left the file unwritten.
            byte[] before = File.ReadAllBytes(path);
            Assert.Equal(DataService.DbCreationStatus.ALREADY_EXISTS, DataService.CreateMdbFileFromTemplate(path));
            Assert.Equal(DataService.DbCreationStatus.ALREADY_EXISTS, DataService.CreateMdbFile(path));
            Assert.Equal(before, File.ReadAllBytes(path));

            // ADOX is COM, which Mono does not have.
            Assert.Throws<DbException>(() => DataService.CreateMdbFile(Path.Combine(folder, "new.mdb")));
        }

        [Fact]
        public void TheTemplateHoldsATableForEveryMapping()
        {
            var cfg = new Configuration();
            // The NHibernate settings come from an embedded resource and the mappings from every
            // mapping in the DataService assembly.
            cfg.Configure(typeof(DataService).Assembly, SystemSettings.HBM_CONFIG_RESOURCE);
            cfg.AddAssembly(typeof(DataService).Assembly);
            // Points the connection at the template file, so validation checks the template and
            // not any working database.
            cfg.SetProperty("connection.connection_string", "Data Source=" + SystemSettings.TEMPLATE_MDB_DATABASE_PATH);

            // Validate throws if a mapped table or column is missing from the template, which
            // fails the test.
            new SchemaValidator(cfg).Validate();
        }

        [Fact]
        public void WritesAloneAddUpdateMergeAndDelete()
        {
            // Ids are given by the caller before Add, taken from the same counter as the rest of
            // the data.
            var block = new Block { Id = ds.GenerateNewId(), Title = "added" };
            ds.Add(block);
            Assert.Equal("added", ds.GetById<Block>(block.Id).Title);

            block.Title = "updated";
            ds.Update(block);
            Assert.Equal("updated", ds.GetById<Block>(block.Id).Title);

            // Merge is given a new object that only shares the id, and its values replace the
            // stored row.
            ds.Merge(new Block { Id = block.Id, Title = "merged" });
            Assert.Equal("merged", ds.GetById<Block>(block.Id).Title);

            ds.Delete(block);
            // GetById returns null for an id with no row.
            Assert.Null(ds.GetById<Block>(block.Id));

            var blocks = new List<Block>
            {
                new Block { Id = ds.GenerateNewId(), Title = "one" },
                new Block { Id = ds.GenerateNewId(), Title = "two" }
            };
            ds.AddAll(blocks);
            blocks[0].Title = "one updated";
            // Only the first item changed, but UpdateAll writes the whole list.
            ds.UpdateAll(blocks);
            ds.MergeAll(new List<Block> { new Block { Id = blocks[1].Id, Title = "two merged" } });
            Assert.Equal("one updated", ds.GetById<Block>(blocks[0].Id).Title);
            Assert.Equal("two merged", ds.GetById<Block>(blocks[1].Id).Title);

            ds.DeleteAll(blocks);
            Assert.All(blocks, b => Assert.Null(ds.GetById<Block>(b.Id)));
        }

        [Fact]
        public void WritesInTheCallersSessionCommitOrRollBackTogether()
        {
            var kept = new Block { Id = ds.GenerateNewId(), Title = "kept" };
            var gone = new Block { Id = ds.GenerateNewId(), Title = "gone" };
            ds.AddAll(new List<Block> { kept, gone });

            var added = new Block { Id = ds.GenerateNewId(), Title = "added" };
            var more = new List<Block> { new Block { Id = ds.GenerateNewId(), Title = "more" } };
            // Passing this session to the write methods makes them part of the transaction started
            // on it, instead of each committing alone.
            ISession session = ds.OpenSession();
            using (ITransaction tx = session.BeginTransaction())
            {
                ds.Add(added, session);
                ds.AddAll(more, session);
                kept.Title = "kept updated";
                ds.Update(kept, session);
                ds.Delete(gone, session);
                tx.Commit();
            }
            // The using block disposes only the transaction; the session opened through ds is
            // released with CloseSession.
            ds.CloseSession();

            Assert.Equal("added", ds.GetById<Block>(added.Id).Title);
            Assert.Equal("more", ds.GetById<Block>(more[0].Id).Title);
            Assert.Equal("kept updated", ds.GetById<Block>(kept.Id).Title);
            Assert.Null(ds.GetById<Block>(gone.Id));

            // The second batch covers every write method with a session and is rolled back.
            var rolledBack = new Block { Id = ds.GenerateNewId(), Title = "rolled back" };
            session = ds.OpenSession();
            using (ITransaction tx = session.BeginTransaction())
            {
                ds.Add(rolledBack, session);
                ds.Merge(new Block { Id = kept.Id, Title = "merged" }, session);
                ds.UpdateAll(new List<Block> { added }, session);
                ds.MergeAll(new List<Block> { new Block { Id = added.Id, Title = "merged too" } }, session);
                ds.DeleteAll(more, session);
                // Flush sends the statements to the database before Rollback, so the checks show
                // that even writes already sent are undone.
                session.Flush();
                tx.Rollback();
            }
            ds.CloseSession();

            Assert.Null(ds.GetById<Block>(rolledBack.Id));
            Assert.Equal("kept updated", ds.GetById<Block>(kept.Id).Title);
            Assert.Equal("added", ds.GetById<Block>(added.Id).Title);
            // The DeleteAll of more was rolled back too, so its row is still there.
            Assert.NotNull(ds.GetById<Block>(more[0].Id));
        }

        [Fact]
        public void WithoutAutoReleaseCallsShareOneSessionUntilItIsReleased()
        {
            var block = new Block { Id = ds.GenerateNewId() };
            ds.Add(block);

            // With auto release off, reads share one session, so two GetById calls for one id
            // return the same object. The finally block turns it back on so later tests on the
            // shared ds are not affected.
            ds.SetAutoRelease(false);
            try
            {
                Assert.False(ds.GetAutoRelease());
                Assert.Same(ds.GetById<Block>(block.Id), ds.GetById<Block>(block.Id));
            }
            finally
            {
                ds.SetAutoRelease(true);
            }
            Assert.True(ds.GetAutoRelease());
            // With auto release on, each call gets its own session and so its own object.
            Assert.NotSame(ds.GetById<Block>(block.Id), ds.GetById<Block>(block.Id));
        }

        [Fact]
        public void AFailingWriteComesBackAsDbExceptionAndLeavesTheDataAsItWas()
        {
            Material material = MainDb.NewMaterial("failing write");
            var good = new Sheet { Id = ds.GenerateNewId(), Material = material };
            // Material id -999 has no row, so saving this sheet fails.
            var bad = new Sheet { Id = ds.GenerateNewId(), Material = new Material { Id = -999 } };

            // AddAll fails as a whole: the good sheet, listed first, is not stored either.
            var e = Assert.Throws<DbException>(() => ds.AddAll(new List<Sheet> { good, bad }));
            // The message is the ERROR_DB_OBJECT_SAVE resource string, and Details holds further
            // text about the failure.
            Assert.Equal(Utils.GetString("ERROR_DB_OBJECT_SAVE"), e.Message);
            Assert.False(string.IsNullOrEmpty(e.Details));
            Assert.Null(ds.GetById<Sheet>(good.Id));

            Assert.Throws<DbException>(() => ds.Add(bad));
            // Deleting a unit type that a material still uses fails, and the unit type stays.
            Assert.Throws<DbException>(() => ds.Delete(material.UnitType));
            Assert.NotNull(ds.GetById<UnitType>(material.UnitType.Id));
        }

        [Fact]
        public void ReadsByIdFirstAllCriteriaAndCount()
        {
            Customer customer = MainDb.NewCustomer("reads");
            AppOrder order = MainDb.NewOrder(customer, "R-1");
            Material material = MainDb.NewMaterial("reads material");
            var part = new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Length = 600, Width = 400 };
            var contour = new Contour { Part = part };
            part.AddContour(contour);
            part.AddContour(new Contour { Part = part });
            // The first value keeps the default PointIndex and the second uses 1, so the two
            // points differ.
            contour.AddContourValue(new ContourValue { Contour = contour, X = 1, Y = 2 });
            contour.AddContourValue(new ContourValue { Contour = contour, PointIndex = 1, X = 3, Y = 4 });
            // The contours and their values are given ids only after they were added.
            foreach (Contour c in part.PartContour)
            {
                c.Id = ds.GenerateNewId();
                foreach (ContourValue v in c.ContourContourValue) v.Id = ds.GenerateNewId();
            }
            // Adding the part also stores its contours and their values, as the counts read back
            // below show.
            ds.Add(part);

            // The session is closed: what the part brings must have been fetched with it.
            Part read = ds.GetById<Part>(part.Id);
            Assert.Equal("reads", read.AppOrder.Customer.Title);
            // The material made by NewMaterial is expected to have the type titled with the
            // MAT_TYPE_DSTP resource string.
            Assert.Equal(Utils.GetString("MAT_TYPE_DSTP"), read.Material.MaterialType.Title);
            // The two contours are compared by value count after sorting: one has none and the
            // other has two.
            Assert.Equal(new[] { 0, 2 }, read.PartContour.Select(c => c.ContourContourValue.Count).OrderBy(n => n));

            Assert.NotNull(ds.GetFirst<UnitType>());
            Assert.Equal(11, ds.GetAll<MaterialType>().Count);

            // A second material with the same title makes both the criteria query and
            // CountAllByTitle find 2.
            MainDb.NewMaterial("reads material");
            DetachedCriteria byTitle = DetachedCriteria.For<Material>().Add(Restrictions.Eq("Title", "reads material"));
            Assert.Equal(2, ds.GetAllWithCriteria<Material>(byTitle).Count);
            Assert.Equal("reads material", ds.GetFirstWithCriteria<Material>(byTitle).Title);
            Assert.Equal(2, ds.CountAllByTitle<Material>("reads material"));
            Assert.Equal(0, ds.CountAllByTitle<Material>("no such material"));
        }

        [Fact]
        public void LookupsByMaterialBlockReportAndContour()
        {
            Material material = MainDb.NewMaterial("lookups");
            AppOrder order = MainDb.NewOrder(MainDb.NewCustomer("lookups"), "L-1");
            var blocks = new List<Block> { new Block { Id = ds.GenerateNewId() }, new Block { Id = ds.GenerateNewId() } };
            ds.AddAll(blocks);
            var parts = new List<Part>
            {
                new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Block = blocks[0] },
                new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Block = blocks[0] },
                new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Block = blocks[1] },
                new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material }
            };
            ds.AddAll(parts);
            Sheet sheet = MainDb.NewSheet(material, 2800, 2070, 1);

            // Both blocks holding parts of this material are returned; ids are sorted because the
            // order is not fixed.
            Assert.Equal(blocks.Select(b => b.Id).OrderBy(id => id), ds.GetAllBlocksByMaterial(material).Select(b => b.Id).OrderBy(id => id));
            Assert.Equal(sheet.Id, ds.GetAllSheetsByMaterial(material).Single().Id);
            Assert.Equal(material.Id, ds.GetMaterialByBlock(blocks[0]).Id);
            Assert.Equal(2, ds.CountAllPartsByBlock(blocks[0]));
            Assert.NotNull(ds.GetInitialMaterial());

            // The template holds two reports for the CUTTING entity: the cutting chart and the
            // cutting attachment.
            Assert.Equal(2, ds.CountAllReportsByEntityId(Data.ReportEntity.CUTTING));
            Assert.Equal(new[] { Data.Report.CUTTING_CHART, Data.Report.CUTTING_ATTACHEMENT },
                ds.GetAllReportsByEntityId(Data.ReportEntity.CUTTING).Select(r => r.Id).OrderBy(id => id));

            var contour = new Contour { Id = ds.GenerateNewId(), Part = parts[3] };
            parts[3].AddContour(contour);
            contour.AddContourValue(new ContourValue { Id = ds.GenerateNewId(), Contour = contour, X = 5, Y = 6 });
            // Updating the part stores the contour and value added to it after it was saved.
            ds.Update(parts[3]);
            Part read = ds.GetById<Part>(parts[3].Id);
            // The contour lookups are given the part as read back from the database, not the
            // object built in this test.
            Assert.Equal(1, ds.CountAllContoursByPart(read));
            Contour readContour = ds.GetAllContoursByPart(read).Single();
            Assert.Equal(5, ds.GetAllContourValuesByContour(readContour).Single().X);
        }
    }
}
