// Does the native host's part, through the stand-in for Office: fills the structs and calls an export of
// PrintWordDoc by its name, or hands a presentation to PrintPowerPointDoc to count the sheets of its print.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using PrintPowerPointDoc;
using PrintWordDoc;

namespace Example
{
    /// <summary>
    /// Runs one print export or, for GetTotalSheetNum, prints the number of sheets a presentation's
    /// print takes.
    /// </summary>
    internal static class Program
    {
        // PrintWord|PrintExcel|PrintPowerPoint <file> <pages, "" for all> <copies> <printer> [<print-to-file name>]
        // GetTotalSheetNum <presentation> <copies> <manual duplex: true|false>
        private static void Main(string[] args)
        {
            if (args[0] == "GetTotalSheetNum")
            {
                Microsoft.Office.Interop.PowerPoint.Application pptApp = new Microsoft.Office.Interop.PowerPoint.Application();
                Presentation presentation = pptApp.Presentations.Open(Path.GetFullPath(args[1]),
                    MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                // GetTotalSheetNum takes manual duplex before copies, the reverse of the command
                // line.
                Console.WriteLine(new GetPowerPointMetaClass().GetTotalSheetNum(presentation, bool.Parse(args[3]), int.Parse(args[2])));
                presentation.Close();
                // Quit after Close, so the PowerPoint started here does not keep running.
                pptApp.Quit();
                return;
            }

            // An empty page list prints everything (range 0); any other goes in strPages with
            // range 4, such as "2-3".
            WordPrintSettings settings = new WordPrintSettings
            {
                nRange = args[2].Length == 0 ? 0 : 4,
                strPages = args[2],
                nCopies = int.Parse(args[3]),
                strPrinterName = args[4],
                bPrintToFile = args.Length > 5 ? 1 : 0,
                strOutFileName = args.Length > 5 ? args[5] : null
            };
            // Exports is not public, hence NonPublic; a name it lacks leaves GetMethod null.
            typeof(WordDocInfo).Assembly.GetType("PrintWordDoc.Exports")
                .GetMethod(args[0], BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { new WordDocInfo { strPath = args[1] }, settings });
        }
    }
}
