/*
 * Turns a cutting sheet's part, residue, waste and cut areas into display strings. Each string
 * shows the area with two decimals and its share of the whole sheet area as a rounded percentage.
 */
using DataManager.Entity;

namespace DataManager
{
    // static class providing extension method to convert data from one type to another
    // used in a binding framework
    static class ConversionExtensions
    {
        public static string FormatSPartInfo(this CuttingSheet cs)
        {
            // Width times length is scaled by 1e-6. For example, a 2800 by 2070 sheet gives 5.796,
            // so an SPart of 2.898 prints as "2.90 (50%)".
            double sheetS = cs.Sheet.Width * cs.Sheet.Length * 1e-6;
            return string.Format(
                "{0:0.00} ({1:#0}%)",
                cs.SPart, (100.0 * cs.SPart / sheetS));
        }

        public static string FormatSResidueInfo(this CuttingSheet cs)
        {
            double sheetS = cs.Sheet.Width * cs.Sheet.Length * 1e-6;
            return string.Format(
                "{0:0.00} ({1:#0}%)",
                cs.SResidue, (100.0 * cs.SResidue / sheetS));
        }

        public static string FormatSWasteInfo(this CuttingSheet cs)
        {
            double sheetS = cs.Sheet.Width * cs.Sheet.Length * 1e-6;
            return string.Format(
                "{0:0.00} ({1:#0}%)",
                cs.SWaste, (100.0 * cs.SWaste / sheetS));
        }

        public static string FormatSCutInfo(this CuttingSheet cs)
        {
            double sheetS = cs.Sheet.Width * cs.Sheet.Length * 1e-6;
            return string.Format(
                "{0:0.00} ({1:#0}%)",
                cs.SCut, (100.0 * cs.SCut / sheetS));
        }
    }
}
