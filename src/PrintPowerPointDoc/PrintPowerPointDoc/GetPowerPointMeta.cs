/*
 * Declares the PowerPoint document path and print settings as sequential, Unicode structs whose
 * strings marshal as BSTRs, and computes how many sheets a print job uses. The sheet count divides
 * the slide count by the pages per sheet, rounds up, and multiplies by the copy count.
 */
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.PowerPoint;
using Application = Microsoft.Office.Interop.PowerPoint.Application;

namespace PrintPowerPointDoc
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PptDocInfo
    {
        [MarshalAs(UnmanagedType.BStr)] public string strPath;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct PptPrintSettings
    {
        public int nCopies;

        [MarshalAs(UnmanagedType.BStr)] public string strPages;
        [MarshalAs(UnmanagedType.BStr)] public string strOutFileName;
        [MarshalAs(UnmanagedType.BStr)] public string strPrinterName;
    }

    public class GetPowerPointMetaClass
    {
        public int GetTotalSheetNum(Presentation ppDoc, bool manualDuplex, int nCopies)
        {
            var manualDupPageNum = 1;
            var sheetNum = 0;

            // Manual duplex puts two slides on a sheet only when there is more than one slide; a
            // single slide still needs one sheet.
            if (manualDuplex && ppDoc.Slides.Count > 1)
                manualDupPageNum = 2;

            // This rounds up. For example, 5 slides with manual duplex give 5 / 2 + 1 = 3 sheets,
            // and 3 copies then give 9.
            sheetNum = ppDoc.Slides.Count % manualDupPageNum != 0
                ? ppDoc.Slides.Count / manualDupPageNum + 1
                : ppDoc.Slides.Count / manualDupPageNum;

            sheetNum *= nCopies;

            return sheetNum;
        }
    }
}
