// Stand-in helpers for the Office programs: the printer, which appends a line to a text file for
// each print, the parts of an Office file (a zip), and the creation of the COM objects.
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

namespace Microsoft.Office.StandIn
{
    internal static class Printer
    {
        public const string DefaultPrinter = "Default";

        // Appends what was printed to the print-to-file name, else to "<printer>.prn" in the working directory.
        public static void Print(string document, string what, object copies, object collate, string printer, string printToFile)
        {
            printer = string.IsNullOrEmpty(printer) ? DefaultPrinter : printer;
            string path = string.IsNullOrEmpty(printToFile) ? printer + ".prn" : printToFile;
            string collated = Convert.ToInt32(collate) != 0 ? "collated" : "not collated";
            File.AppendAllText(path, $"{Path.GetFileName(document)}: {what}, copies {copies}, {collated}, printer {printer}{Environment.NewLine}");
        }

        // The number of parts "<folder>/<name>N.xml" in an Office file.
        public static int CountParts(string path, string folder, string name)
        {
            using (ZipArchive archive = new ZipArchive(File.OpenRead(path)))
            {
                return archive.Entries.Count(e => Regex.IsMatch(e.FullName, $"^{folder}/{name}[0-9]+\\.xml$"));
            }
        }
    }

    // The Office programs started and not yet quit: the processes that Windows would show.
    public static class Programs
    {
        public static int Running;
    }

    internal static class ComObjects
    {
        // The IUnknown that Mono asks for when it creates an object of a class derived from ComObject.
        public static IntPtr CreateUnknown(IntPtr aggregator)
        {
            return Marshal.GetIUnknownForObject(new object());
        }
    }
}
