// Stand-in for Crystal Reports' CrystalDecisions.Shared types PaperSize, PaperOrientation and
// PageMargins (the Crystal Reports runtime can't be had). Only the members the lab library calls.
namespace CrystalDecisions.Shared
{
    /// <summary>Paper sizes; the numbers are the printer's paper kind ids (A4 = 9, B5 = 13).</summary>
    public enum PaperSize
    {
        DefaultPaperSize = 0,
        PaperA4 = 9,
        PaperB5 = 13
    }

    public enum PaperOrientation
    {
        DefaultPaperOrientation = 0,
        Portrait = 1,
        Landscape = 2
    }

    /// <summary>Page margins in twips (1440 per inch).</summary>
    public struct PageMargins
    {
        public int leftMargin;
        public int topMargin;
    }
}
