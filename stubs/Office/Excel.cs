// Stand-in for Microsoft Excel and its interop assembly (Microsoft.Office.Interop.Excel):
// only what PrintWordDoc calls. A print is a line for the stand-in printer (StandIn.cs).
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.StandIn;

namespace Microsoft.Office.Interop.Excel
{
    public class Application : ComObject
    {
        static Application()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        public Application()
        {
            Programs.Running++;
        }

        public Workbooks Workbooks { get; } = new Workbooks();

        public void Quit()
        {
            Programs.Running--;
        }
    }

    public class Workbooks
    {
        /// <summary>
        /// Only Filename is used here. Excel also applies the other arguments, such as ReadOnly and
        /// Password, when it opens a workbook.
        /// </summary>
        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            return new Workbook(Filename);
        }
    }

    public class Workbook : ComObject
    {
        static Workbook()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        internal Workbook(string Filename)
        {
            Worksheets = new Sheets(Filename, Printer.CountParts(Filename, "xl/worksheets", "sheet"));
        }

        public Sheets Worksheets { get; }

        /// <summary>
        /// This does nothing in the stub, while Excel closes the workbook.
        /// </summary>
        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
        }
    }

    public class Sheets
    {
        private readonly string fullName;

        internal Sheets(string fullName, int count)
        {
            this.fullName = fullName;
            Count = count;
        }

        public int Count { get; }

        public object this[object Index]
        {
            // The stub only takes Index as a number, while Excel also accepts a sheet name.
            get { return new Worksheet(fullName, Convert.ToInt32(Index)); }
        }
    }

    public class Worksheet : ComObject
    {
        private readonly string fullName;
        private readonly int index;

        static Worksheet()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        internal Worksheet(string fullName, int index)
        {
            this.fullName = fullName;
            this.index = index;
        }

        public void PrintOut(object From, object To, object Copies, object ActivePrinter, object PrintToFile, object Collate,
            object PrToFileName)
        {
            string what = $"sheet {index}";
            if (!(From is Missing))
                what += $", from page {From}";
            if (!(To is Missing))
                what += $", to page {To}";
            Printer.Print(fullName, what, Copies, Collate, (string)ActivePrinter,
                Convert.ToInt32(PrintToFile) != 0 ? (string)PrToFileName : null);
        }
    }
}
