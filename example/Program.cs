// The library used end to end: a customer's order of two parts cut from one stock sheet, stored as
// a cutting plan, read back and exported to XML.
using System;
using System.IO;
using System.Linq;
using DataManager;
using DataManager.Entity;

namespace Example
{
    class Program
    {
        /// <summary>
        /// Makes one pass through the library: it opens or creates the main database, stores an
        /// order and a cutting plan, reads the plan back and exports it.
        /// </summary>
        static void Main()
        {
            // The main database beside the program, created from the template on the first run.
            DataService ds = DataService.instance();
            // Prints Created when this run made the database and Opened when it already existed.
            Console.WriteLine("{0} {1}", ds.IsDatabaseCreated ? "Created" : "Opened", UserSettings.MAIN_MDB_DATABASE_PATH);

            // Every entity gets its id from GenerateNewId before it is added.
            var customer = new Customer { Id = ds.GenerateNewId(), Title = "Smith" };
            var order = new AppOrder { Id = ds.GenerateNewId(), Customer = customer, OrderNumber = "A-17" };
            var material = new Material { Id = ds.GenerateNewId(), Title = "Oak 16 mm", Thickness = 16 };
            var sheet = new Sheet { Id = ds.GenerateNewId(), Material = material, Length = 2800, Width = 2070 };
            var parts = new[]
            {
                new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Numbr = 1, Length = 600, Width = 400 },
                new Part { Id = ds.GenerateNewId(), AppOrder = order, Material = material, Numbr = 2, Length = 400, Width = 300 }
            };
            // Each row is added after the rows it refers to (customer before order, material
            // before sheet and parts), so every reference exists when the row is stored.
            ds.Add(customer);
            ds.Add(order);
            ds.Add(material);
            ds.Add(sheet);
            ds.AddAll(parts);

            // The plan: both parts side by side on sheet 1, one cut between them.
            var cutting = new Cutting { Id = ds.GenerateNewId(), Variant = 1, CuttingDate = DateTime.Now, CuttingOption0 = 4.4 };
            var cuttingMaterial = new CuttingMaterial { Id = ds.GenerateNewId(), Cutting = cutting, Material = material, NumUsedSheets = 1 };
            var cuttingSheet = new CuttingSheet { Id = ds.GenerateNewId(), Cutting = cutting, Sheet = sheet, Numbr = 1, SPart = 0.36 };
            // XPos is 0 for the first part and 604.4 for the second: the first part's length 600
            // plus the 4.4 in CuttingOption0, which the export writes as the cutting width.
            var cuttingParts = parts.Select((p, i) => new CuttingPart
            {
                Id = ds.GenerateNewId(), Cutting = cutting, Part = p, Sheet = sheet, SheetNumber = 1,
                PartType = Data.CuttingPartType.PART, PartNumber = p.Numbr, Length = p.Length, Width = p.Width, XPos = i * 604.4
            }).ToList();
            // The cut runs down the middle of that 4.4 gap, at 600 + 2.2 = 602.2, across the
            // sheet's full 2070 width.
            var line = new CuttingLine { Id = ds.GenerateNewId(), Cutting = cutting, Sheet = sheet, SheetNumber = 1, LineNumber = 1, XBegin = 602.2, XEnd = 602.2, YEnd = 2070 };
            CuttingDataService.instance().AddCutting(cutting, new[] { cuttingMaterial }, new[] { cuttingSheet }, cuttingParts, new[] { line });

            Cutting stored = ds.GetById<Cutting>(cutting.Id);
            Console.WriteLine("Cutting {0}, variant {1}: {2} parts on {3} sheet, {4} cut", stored.Id, stored.Variant,
                stored.CuttingCuttingPart.Count, stored.CuttingCuttingSheet.Count, stored.CuttingCuttingLine.Count);
            // Sorted by PartNumber so the output does not depend on the collection's own order.
            foreach (CuttingPart cp in stored.CuttingCuttingPart.OrderBy(cp => cp.PartNumber))
            {
                Console.WriteLine("  part {0} of order {1} ({2}): {3} x {4} at ({5}, {6})", cp.Part.Numbr, cp.Part.AppOrder.OrderNumber,
                    cp.Part.AppOrder.Customer.Title, cp.Length, cp.Width, cp.XPos, cp.YPos);
            }

            // The file sits next to the program and is named after the plan's id.
            string xml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "cutting-" + stored.Id + ".xml");
            new XmlExportDataService().ExportFormatXml(xml, stored);
            Console.WriteLine("Exported to {0}", xml);

            ds.Shutdown();
        }
    }
}
