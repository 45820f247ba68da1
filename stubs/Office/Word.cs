// Stand-in for Microsoft Word and its interop assembly (Microsoft.Office.Interop.Word):
// only what PrintWordDoc calls. A print is a line for the stand-in printer (StandIn.cs).
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.StandIn;

namespace Microsoft.Office.Interop.Word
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
            ActivePrinter = Printer.DefaultPrinter;
            Documents = new Documents(this);
        }

        public string ActivePrinter { get; set; }

        public Documents Documents { get; }

        public void Quit(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
            Programs.Running--;
        }
    }

    public class Documents
    {
        private readonly Application application;

        internal Documents(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// Apart from the check that the file exists, every argument other than FileName is
        /// ignored, while Word applies them when it opens a document.
        /// </summary>
        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible,
            ref object OpenAndRepair, ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            if (!File.Exists((string)FileName))
                throw new FileNotFoundException("Word cannot find the document.", (string)FileName);
            return new Document(application, (string)FileName);
        }
    }

    public class Document : ComObject
    {
        private readonly Application application;
        private readonly string fullName;

        static Document()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        internal Document(Application application, string fullName)
        {
            this.application = application;
            this.fullName = fullName;
        }

        /// <summary>
        /// Does nothing here, while Word makes the document the active one.
        /// </summary>
        public void Activate()
        {
        }

        /// <summary>
        /// Background, Append, From, To, Item, PageType, ManualDuplexPrint and both zoom columns
        /// and rows are ignored in this stub, while Word uses them when it prints.
        /// </summary>
        public void PrintOut(object Background, object Append, object Range, object OutputFileName, object From, object To,
            object Item, object Copies, object Pages, object PageType, object PrintToFile, object Collate,
            object ManualDuplexPrint, object PrintZoomColumn, object PrintZoomRow, object PrintZoomPaperWidth,
            object PrintZoomPaperHeight)
        {
            string what = $"range {Range}, pages {Pages}";
            if (!(PrintZoomPaperWidth is Missing))
                what += $", paper width {PrintZoomPaperWidth}";
            if (!(PrintZoomPaperHeight is Missing))
                what += $", paper height {PrintZoomPaperHeight}";
            Printer.Print(fullName, what, Copies, Collate, application.ActivePrinter,
                System.Convert.ToInt32(PrintToFile) != 0 ? (string)OutputFileName : null);
        }

        /// <summary>
        /// Does nothing here, while Word closes the document.
        /// </summary>
        public void Close(object SaveChanges, object OriginalFormat, object RouteDocument)
        {
        }
    }
}
