using System;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.StandIn;
using PrintPowerPointDoc;
using PrintWordDoc;
using Xunit;

namespace Tests
{
    public class PrintTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test gets a fresh random folder, and
        /// Dispose deletes it with everything in it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        public PrintTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private string OutFile
        {
            get { return Path.Combine(folder, "out.prn"); }
        }

        // Makes an Office file: a zip with the parts "<part>1.xml" to "<part><count>.xml".
        internal static string MakeOfficeFile(string path, string part, int count)
        {
            // The entries are left empty because CountParts only matches entry names. For example,
            // part "ppt/slides/slide" with count 5 gives slide1.xml to slide5.xml, which counts as
            // 5 slides.
            using (ZipArchive zip = new ZipArchive(File.Create(path), ZipArchiveMode.Create))
            {
                for (int i = 1; i <= count; i++)
                    zip.CreateEntry($"{part}{i}.xml");
            }
            return path;
        }

        // Calls an export by its name, as the native host does, printing to OutFile unless the settings name another file.
        private string[] Print(string export, string file, WordPrintSettings settings)
        {
            // Forcing print-to-file sends each line to strOutFileName instead of "<printer>.prn"
            // in the working directory, so no test writes outside its folder.
            settings.bPrintToFile = 1;
            settings.strOutFileName = settings.strOutFileName ?? OutFile;
            typeof(WordDocInfo).Assembly.GetType("PrintWordDoc.Exports")
                .GetMethod(export, BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new WordDocInfo { strPath = file }, settings });
            // Lines build up across calls within one test, so a second Print call returns the
            // first call's line as well. Only OutFile is read, so a run that printed nothing, or
            // printed to another file, gives an empty array.
            return File.Exists(OutFile) ? File.ReadAllLines(OutFile) : new string[0];
        }

        [Fact]
        public void PrintWord_PrintsThePagesCopiesAndPrinterAsked()
        {
            string file = Path.Combine(folder, "report.docx");
            File.WriteAllText(file, "report");

            string[] lines = Print("PrintWord", file, new WordPrintSettings
            {
                nRange = 4, strPages = "2-3", nCopies = 2, bCollate = 1, strPrinterName = "Office Printer"
            });

            // nRange and strPages reach Word as Range and Pages unchanged. bCollate 1 gives
            // "collated", and the printer name set here replaces the stub's "Default".
            Assert.Equal(new[] { "report.docx: range 4, pages 2-3, copies 2, collated, printer Office Printer" }, lines);
        }

        [Fact]
        public void PrintWord_PassesZoomPaperSizeOnlyAboveZero()
        {
            string file = Path.Combine(folder, "report.docx");
            File.WriteAllText(file, "report");

            // The unset nRange and strPages show up as "range 0, pages " with nothing after it.
            // The zoom size left at 0 is missing from each line, so only a value above zero
            // reaches PrintOut.
            Print("PrintWord", file, new WordPrintSettings { nCopies = 1, nPrintZoomWidth = 100 });
            string[] lines = Print("PrintWord", file, new WordPrintSettings { nCopies = 1, nPrintZoomHeight = 200 });

            Assert.Equal("report.docx: range 0, pages , paper width 100, copies 1, not collated, printer Default", lines[0]);
            Assert.Equal("report.docx: range 0, pages , paper height 200, copies 1, not collated, printer Default", lines[1]);
        }

        [Fact]
        public void PrintWord_SwallowsAFailedPrintAndReturns()
        {
            string file = Path.Combine(folder, "report.docx");
            File.WriteAllText(file, "report");
            string inMissingFolder = Path.Combine(folder, "missing", "out.prn");

            // Invoke throws when the failure escapes PrintWord.
            Print("PrintWord", file, new WordPrintSettings { nCopies = 1, strOutFileName = inMissingFolder });

            Assert.False(File.Exists(inMissingFolder));
        }

        [Fact]
        public void PrintExcel_PrintsEverySheetForRangeZero()
        {
            string file = MakeOfficeFile(Path.Combine(folder, "book.xlsx"), "xl/worksheets/sheet", 3);

            // With nRange 0, PrintOut is called once per sheet, 1 to 3, and each call writes its
            // own line. bCollate is left at 0, so every line says "not collated".
            string[] lines = Print("PrintExcel", file, new WordPrintSettings { nCopies = 2, strPrinterName = "P1" });

            Assert.Equal(new[]
            {
                "book.xlsx: sheet 1, copies 2, not collated, printer P1",
                "book.xlsx: sheet 2, copies 2, not collated, printer P1",
                "book.xlsx: sheet 3, copies 2, not collated, printer P1"
            }, lines);
        }

        [Fact]
        public void PrintExcel_PrintsOnlyTheSheetsOfThePageListThatExist()
        {
            string file = MakeOfficeFile(Path.Combine(folder, "book.xlsx"), "xl/worksheets/sheet", 3);

            // Tracing "1,3-4,x" against three sheets: 1 prints sheet 1, "3-4" prints sheet 3 and
            // drops 4 because there is no fourth sheet, and "x" is not a number and prints
            // nothing.
            string[] lines = Print("PrintExcel", file, new WordPrintSettings { nRange = 4, strPages = "1,3-4,x", nCopies = 1 });

            Assert.Equal(new[]
            {
                "book.xlsx: sheet 1, copies 1, not collated, printer Default",
                "book.xlsx: sheet 3, copies 1, not collated, printer Default"
            }, lines);
        }

        [Fact]
        public void PrintExcel_PassesFromAndToOnlyAboveZero()
        {
            string file = MakeOfficeFile(Path.Combine(folder, "book.xlsx"), "xl/worksheets/sheet", 1);

            // nFrom 2 alone gives a "from page" part only, and nTo 3 alone gives a "to page" part
            // only. Zero is never passed on as a page.
            Print("PrintExcel", file, new WordPrintSettings { nCopies = 1, nFrom = 2 });
            string[] lines = Print("PrintExcel", file, new WordPrintSettings { nCopies = 1, nTo = 3 });

            Assert.Equal("book.xlsx: sheet 1, from page 2, copies 1, not collated, printer Default", lines[0]);
            Assert.Equal("book.xlsx: sheet 1, to page 3, copies 1, not collated, printer Default", lines[1]);
        }

        [Fact]
        public void PrintPowerPoint_PrintsTheValidSlideRangesCollated()
        {
            string file = MakeOfficeFile(Path.Combine(folder, "deck.pptx"), "ppt/slides/slide", 5);

            // With five slides, "0-2,4,9" becomes the ranges 1-2 and 4-4, and 9 is dropped. All
            // the ranges go into one PrintOut call, so there is a single line.
            string[] lines = Print("PrintPowerPoint", file, new WordPrintSettings
            {
                nRange = 4, strPages = "0-2,4,9", nCopies = 3, bCollate = 1, strPrinterName = "P2"
            });

            Assert.Equal(new[] { "deck.pptx: slides 1-2,4-4, copies 3, collated, printer P2" }, lines);
        }

        [Fact]
        public void PrintPowerPoint_PrintsAllSlidesOrNothing()
        {
            string file = MakeOfficeFile(Path.Combine(folder, "deck.pptx"), "ppt/slides/slide", 5);

            // nRange 0 prints every slide and ignores strPages.
            string[] lines = Print("PrintPowerPoint", file, new WordPrintSettings { nRange = 0, strPages = "2", nCopies = 1 });
            Assert.Equal(new[] { "deck.pptx: slides 1-5, copies 1, not collated, printer Default" }, lines);

            // None of 6 (past the last slide), "x" (not a number) or 3-1 (reversed) is valid. The
            // only line left is the one from the first call, so nothing was printed.
            lines = Print("PrintPowerPoint", file, new WordPrintSettings { nRange = 4, strPages = "6,x,3-1", nCopies = 1 });
            Assert.Single(lines);
        }

        [Fact]
        public void Exports_QuitTheProgramWhenOpeningOrReadingThePagesFails()
        {
            // Text that is not a zip makes CountParts throw while the workbook opens, which is
            // after Excel has been started.
            string corrupt = Path.Combine(folder, "book.xlsx");
            File.WriteAllText(corrupt, "not a zip");
            string deck = MakeOfficeFile(Path.Combine(folder, "deck.pptx"), "ppt/slides/slide", 2);
            // The counter is static and the GetTotalSheetNum test never quits its PowerPoint, so
            // the baseline is read here. Tests in one class do not run at the same time under
            // xUnit.
            int running = Programs.Running;

            // Invoke throws when the failure escapes the export.
            Print("PrintWord", Path.Combine(folder, "missing.docx"), new WordPrintSettings { nCopies = 1 });
            // The missing .docx makes the Word stub's Open throw FileNotFoundException. The
            // missing .pptx makes File.OpenRead throw in CountParts.
            Print("PrintExcel", corrupt, new WordPrintSettings { nCopies = 1 });
            Print("PrintPowerPoint", Path.Combine(folder, "missing.pptx"), new WordPrintSettings { nCopies = 1 });
            // nRange 4 with strPages left null makes reading the page list fail after the
            // presentation has opened.
            Print("PrintPowerPoint", deck, new WordPrintSettings { nRange = 4, nCopies = 1 });

            // An equal count means every export quit each program it started, even when it failed.
            Assert.Equal(running, Programs.Running);
        }

        [Fact]
        public void GetTotalSheetNum_HalvesForManualDuplexOfSeveralSlidesAndMultipliesByCopies()
        {
            Microsoft.Office.Interop.PowerPoint.Application pptApp = new Microsoft.Office.Interop.PowerPoint.Application();
            Presentations presentations = pptApp.Presentations;
            var five = presentations.Open(MakeOfficeFile(Path.Combine(folder, "five.pptx"), "ppt/slides/slide", 5),
                MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
            var one = presentations.Open(MakeOfficeFile(Path.Combine(folder, "one.pptx"), "ppt/slides/slide", 1),
                MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
            GetPowerPointMetaClass meta = new GetPowerPointMetaClass();

            // Five slides with manual duplex take three sheets per copy, and 2 copies give 6. One
            // slide with manual duplex takes one sheet per copy, so 3 copies give 3. Without
            // duplex, 5 slides times 2 copies give 10.
            Assert.Equal(6, meta.GetTotalSheetNum(five, true, 2));
            Assert.Equal(3, meta.GetTotalSheetNum(one, true, 3));
            Assert.Equal(10, meta.GetTotalSheetNum(five, false, 2));
        }
    }
}
