/*
 * Writes one Cutting, with its sheets, placed parts and cut lines, to an XML file through LINQ to
 * XML. ExportFormatXml builds the root Cutting element with its parameters and then appends the
 * element built by CuttingSheets. That element nests one entry per sheet, each composed from Sheet
 * (with Material and Cell), CuttingParts and CuttingLines. Parts and lines are held on the whole
 * Cutting and are filtered per sheet by matching sheet id and sheet number. Cell, Part and Block
 * return null when their data is absent, and a null child passed to an XElement constructor is
 * skipped, so those elements are simply omitted.
 */
namespace DataManager
{
    using System;
    using System.Globalization;
    using System.Xml.Linq;

    using DataManager.Entity;

    public class XmlExportDataService
    {
        public XmlExportDataService()
        {
        }

        public void ExportFormatXml(string xmlFilePath, Cutting cutting)
        {
            XDocument document = new XDocument();

            // The date is written with the short date pattern of the ru-RU culture, created with
            // user overrides allowed, so the text does not depend on the machine's current
            // culture.
            XElement cuttingElement = new XElement("Cutting",
                new XAttribute("VariantNumber", cutting.Variant),
                new XAttribute("Date", cutting.CuttingDate.Date.ToString("d", new CultureInfo("ru-RU", true))),
                new XAttribute("Time", cutting.CuttingDate.TimeOfDay.ToString("T", new CultureInfo("ru-RU", true))),
                new XComment("Represents cutting variant"));

            // CuttingOption0, 1 and 2 are written under the names CuttingWidth, CutOffsetLengt and
            // CutOffsetWidth; only CuttingOption3 keeps its own name.
            cuttingElement.Add(new XElement("CuttingParams",
                new XElement("CuttingType", cutting.CuttingType),
                new XElement("CuttingWidth", cutting.CuttingOption0),
                new XElement("CutOffsetLengt", cutting.CuttingOption1),
                new XElement("CutOffsetWidth", cutting.CuttingOption2),
                new XElement("CuttingOption3", cutting.CuttingOption3)));

            document.Add(cuttingElement);
            // Appended after CuttingParams, so CuttingSheets is always the last child of Cutting.
            cuttingElement.Add(this.CuttingSheets(cutting));

            // XDocument.Save creates the file or overwrites an existing one at this path.
            document.Save(xmlFilePath);
        }

        private XElement CuttingSheets(Cutting cutting)
        {
            XElement sheetsElement = new XElement("CuttingSheets");

            // Each sheet of the cutting becomes one CuttingSheet element, in the order the
            // collection yields them.
            foreach (CuttingSheet cuttingSheet in cutting.CuttingCuttingSheet)
            {
                // Lengths are scaled by 0.001 and areas by 1e-06 to match the comment's meters and
                // square meters, so a stored LCut of 12000 is written as 12 and an SCut of 2500000
                // as 2.5.
                sheetsElement.Add(new XElement("CuttingSheet",
                    new XAttribute("ID", cuttingSheet.Id),
                    new XAttribute("SheetNumber", cuttingSheet.Numbr),
                    new XElement("CuttingSheetInfo",
                        new XAttribute("Comment", cuttingSheet.Comment ?? ""),
                        new XComment("Lengths in meters, squares in sq.meters"),
                        new XElement("LengthOfCut", cuttingSheet.LCut * 0.001),
                        new XElement("PerimeterOfParts", cuttingSheet.PPart * 0.001),
                        new XElement("SquareOfCuts", cuttingSheet.SCut * 1e-06),
                        new XElement("SquareOfParts", cuttingSheet.SPart * 1e-06),
                        new XElement("SquareOfResidues", cuttingSheet.SResidue * 1e-06),
                        new XElement("SquareOfWaste", cuttingSheet.SWaste * 1e-06)),
                    this.Sheet(cuttingSheet.Sheet),
                    this.CuttingParts(cuttingSheet),
                    this.CuttingLines(cuttingSheet)));
            }

            return sheetsElement;
        }

        private XElement Sheet(Sheet sheet)
        {
            // A missing CreateDate is replaced by DateTime.Now, read separately for the date and
            // the time attributes. SheetType and Material are dereferenced without checks, so the
            // sheet must have both.
            return new XElement("Sheet",
                new XAttribute("Title", sheet.Title ?? ""),
                new XAttribute("Comment", sheet.Comment ?? ""),
                new XAttribute("CreateDate", sheet.CreateDate.GetValueOrDefault(DateTime.Now).Date.ToString("d", new CultureInfo("ru-RU", true))),
                new XAttribute("CreateTime", sheet.CreateDate.GetValueOrDefault(DateTime.Now).TimeOfDay.ToString("T", new CultureInfo("ru-RU", true))),
                new XAttribute("IsArchived", sheet.IsArchived),
                new XAttribute("SheetType", sheet.SheetType.Id),
                new XAttribute("SheetTypeName", sheet.SheetType.Title ?? ""),
                new XComment("Length and width are in milimeters"),
                new XElement("Length", sheet.Length),
                new XElement("Width", sheet.Width),
                new XElement("Quantity", sheet.Quantity),
                this.Material(sheet.Material),
                this.Cell(sheet.Cell));
        }

        private XElement CuttingParts(CuttingSheet cutting_sheet)
        {
            XElement partsElement = new XElement("CuttingParts");

            // Scans every part of the owning Cutting, not only this sheet's, and keeps those whose
            // sheet id and sheet number both match. For two entries of the same Sheet numbered 1
            // and 2, a part with SheetNumber 2 is written only under the second. Parts with no
            // Sheet are skipped.
            foreach (CuttingPart cuttingPart in cutting_sheet.Cutting.CuttingCuttingPart)
            {
                if (cuttingPart.Sheet != null && cuttingPart.Sheet.Id == cutting_sheet.Sheet.Id && cuttingPart.SheetNumber == cutting_sheet.Numbr)
                {
                    // The explanatory comment is added before each CuttingPart, so it repeats once
                    // per part.
                    partsElement.Add(
                        new XComment("Cutting Part is a part put on Cutting Sheet. Simple part from an order is below"),
                        new XElement("CuttingPart",
                            new XAttribute("ID", cuttingPart.Id),
                            new XAttribute("PartNumber", cuttingPart.PartNumber),
                            new XAttribute("Comment", cuttingPart.Comment ?? ""),
                            new XElement("PartType",
                                new XAttribute("PartTypeName", cuttingPart.PartType == Data.CuttingPartType.PART ? "Part" : "Residue"),
                                new XElement("PartTypeID", cuttingPart.PartType)),
                            new XElement("IsModified", cuttingPart.IsModified),
                            new XElement("IsRotated90", cuttingPart.IsRotated90),
                            new XComment("Length and width are in millimeters"),
                            new XElement("Length", cuttingPart.Length),
                            new XElement("Width", cuttingPart.Width),
                            new XComment("Positions are in millimeters"),
                            new XElement("XPos", cuttingPart.XPos),
                            new XElement("YPos", cuttingPart.YPos),
                            this.Part(cuttingPart.Part)));
                }
            }

            return partsElement;
        }

        /// <summary>
        /// UnitType and MaterialType are read without null checks, so every exported material needs
        /// both; Articul is written under the name Article.
        /// </summary>
        private XElement Material(Material material)
        {
            return new XElement("Material",
                new XAttribute("Title", material.Title ?? ""),
                new XElement("ID", material.Id),
                new XElement("Thickness", material.Thickness),
                new XElement("Texture", material.Texture),
                new XElement("Isotropic", material.Isotropic),
                new XElement("Article", material.Articul),
                new XElement("UnitType",
                    new XAttribute("UnitTypeName", material.UnitType.Title ?? ""),
                    new XElement("UnitTypeID", material.UnitType.Id)),
                new XElement("MaterialType",
                    new XAttribute("MaterialTypeName", material.MaterialType.Title ?? ""),
                    new XElement("MaterialTypeID", material.MaterialType.Id)));
        }

        private XElement Cell(Cell cell)
        {
            if (cell == null)
            {
                return null;
            }

            // The Title attribute is listed after child nodes, but LINQ to XML still places it on
            // the Cell element itself.
            return new XElement("Cell",
                new XComment("Info about cell of sheet"),
                new XElement("ID", cell.Id),
                new XAttribute("Title", cell.Title ?? ""),
                new XElement("IsModified", cell.IsModified),
                new XElement("Length", cell.Length),
                new XElement("Width", cell.Width),
                new XElement("NumberOfResidues", cell.NumResidues));
        }

        /// <summary>
        /// Always returns an empty Contour element; the part's data is not read.
        /// </summary>
        private XElement Contour(Part part)
        {
            return new XElement("Contour");
        }

        private XElement Block(Part part)
        {
            if (part.Block == null)
            {
                return null;
            }

            // Emitted only when the part has a Block; a missing BlockIsRotated90 is written as
            // false.
            return new XElement("Block",
                new XComment("Is is a part block data"),
                new XElement("BlockX", part.BlockX),
                new XElement("BlockY", part.BlockY),
                new XElement("BlockBlockArrangeMode", part.BlockArrangeMode),
                new XElement("BlockIsRotated90", part.BlockIsRotated90.GetValueOrDefault()));
        }

        private XElement Part(Part part)
        {
            // A CuttingPart with no Part gets no Part child.
            if (part == null)
            {
                return null;
            }

            // A missing NumbrInOrder is written as 0; Block may be omitted, while Contour is
            // always present.
            return new XElement("Part",
                new XComment("It is a simple part from an order"),
                new XAttribute("ID", part.Id),
                new XComment("Number is also known as UnitPos"),
                new XAttribute("Number", part.Numbr),
                new XAttribute("NumberInOrder", part.NumbrInOrder.GetValueOrDefault()),
                new XAttribute("Comment", part.Comment ?? ""),
                new XAttribute("OrderID", part.OrderId),
                new XAttribute("Title", part.Title ?? ""),
                new XComment("Length and width are in millimeters"),
                new XElement("Length", part.Length),
                new XElement("Width", part.Width),
                new XElement("Quantity", part.Quantity),
                new XElement("Joints",
                    new XElement("JointLeft", part.JointLeft),
                    new XElement("JointRight", part.JointRight),
                    new XElement("JointTop", part.JointTop),
                    new XElement("JointBottom", part.JointBottom)),
                new XElement("IsArchived", part.IsArchived),
                new XComment("IsIsotropic means part could be rotated"),
                new XElement("IsIsotropic", part.IsIsotropic),
                new XComment("MakeIsotropic means part could be rotated in spite of material is not isotropic"),
                new XElement("MakeIsotropic", part.MakeIsotropic),
                this.Block(part),
                this.Contour(part));
        }

        private XElement CuttingLines(CuttingSheet cutting_sheet)
        {
            XElement linesElement = new XElement("CuttingLines");

            // Same per-sheet filter as CuttingParts, but Sheet is read without a null check, so
            // every cut line of the cutting must reference a sheet.
            foreach (CuttingLine cuttingLine in cutting_sheet.Cutting.CuttingCuttingLine)
            {
                if (cuttingLine.Sheet.Id == cutting_sheet.Sheet.Id && cuttingLine.SheetNumber == cutting_sheet.Numbr)
                {
                    linesElement.Add(new XElement("Line",
                        new XAttribute("LineNumber", cuttingLine.LineNumber),
                        new XAttribute("SheetNumber", cuttingLine.SheetNumber),
                        new XComment("Coordinates in millimeters"),
                        new XElement("XBegin", cuttingLine.XBegin),
                        new XElement("YBegin", cuttingLine.YBegin),
                        new XElement("XEnd", cuttingLine.XEnd),
                        new XElement("YEnd", cuttingLine.YEnd)));
                }
            }

            return linesElement;
        }
    }
}
