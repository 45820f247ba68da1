/*
 * Prints Word, Excel and PowerPoint files through Office COM automation, with one private method
 * per application that starts a fresh instance, opens the file from a WordDocInfo and prints it
 * with a WordPrintSettings. Each print method first registers MyMessageFilter on the calling
 * thread so calls rejected by a busy Office server are retried instead of failing. Any exception
 * while opening or printing is caught and discarded. The finally block then forces a garbage
 * collection, closes the document without saving, quits the application and releases the COM
 * references, so each call leaves no Office process behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

using Microsoft.Office.Core;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;

namespace PrintWordDoc
{

    /// <summary>
    /// COM message filter. Incoming calls are reported as handled. Rejected outgoing calls are
    /// retried every 1000 ms with no limit because dwTickCount is ignored. MessagePending returns
    /// 1, the COM value for waiting without dispatching pending messages.
    /// </summary>
    internal class MyMessageFilter : IMessageFilter
    {
        public int HandleInComingCall(int dwCallType, IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo)
        {
            return 0;// SERVERCALL_ISHANDLED
        }

        public int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            return 1000;//try again after 1000ms
        }

        public int MessagePending(IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            return 1;
        }
    }

    internal static class Exports
    {
        /// <summary>
        /// Installs a message filter for the calling thread's single-threaded apartment and hands
        /// back the previous filter. It has no effect on multithreaded-apartment threads.
        /// </summary>
        [DllImport("ole32.dll", SetLastError = false)]
        private static extern int CoRegisterMessageFilter(IMessageFilter lpMessageFilter, out IMessageFilter lplpMessageFilter);

        /// <summary>
        /// Documents.Open takes every argument as ref object, so each WordDocInfo field is boxed
        /// into a local first. Meaning comes from position in the Open call, not from the local
        /// names, and the slots given Type.Missing take Word's defaults. FullName turns a relative
        /// strPath into an absolute path against this process's current directory, not Word's.
        /// </summary>
        private static Document OpenWordDoc(ref Microsoft.Office.Interop.Word.Application wordApp, WordDocInfo DocInfo)
        {
            FileInfo info = new FileInfo(DocInfo.strPath);
            Documents documents = wordApp.Documents;
            object filename = info.FullName;
            object confirmConversions = DocInfo.bConfirmConversions;
            object missing = Type.Missing;
            object readOnly = DocInfo.bReadOnly;
            object addToRecentFile = DocInfo.bAddToRecentFile;
            object documentPassword = DocInfo.strDocumentPassword;
            object templatePassword = DocInfo.strTemplatePassword;
            object revert = DocInfo.bRevert;

            object missingLinkToFileLocation = missing;
            object missingLocale = missing;
            object format = DocInfo.nFormat;
            object missingStyle = missing;
            object visible = DocInfo.bVisible;
            object openAndRepair = DocInfo.bOpenAndRepair;
            object direction = DocInfo.nDocDirection;
            object noEncodingDialog = DocInfo.bNoEncodingDialog;
            object missingTransposeTable = missing;

            return documents.Open(ref filename,
            ref confirmConversions, ref readOnly, ref addToRecentFile, ref documentPassword,
            ref templatePassword, ref revert, ref missingLinkToFileLocation, ref missingLocale,
            ref format, ref missingStyle, ref visible, ref openAndRepair,
            ref direction, ref noEncodingDialog, ref missingTransposeTable);
        }

        private static void PrintWord(WordDocInfo DocInfo, WordPrintSettings PrintSettings)
        {
            var missingValue = Type.Missing;
            IMessageFilter filter;

            // The filter is registered before Word is created, so calls rejected while Word starts
            // up are already retried.
            CoRegisterMessageFilter(new MyMessageFilter(), out filter);

            Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
            Document doc = null;

            try
            {
                // The printer is set on this Word instance before the document opens, so PrintOut
                // sends its output there.
                wordApp.ActivePrinter = PrintSettings.strPrinterName;
                doc = OpenWordDoc(ref wordApp, DocInfo);
                doc.Activate();

                // A zoom size of zero or less becomes Type.Missing so Word keeps its default. For
                // example, 0 is sent as Missing and 12240 is passed through unchanged.
                object nPrintZoomWidth = PrintSettings.nPrintZoomWidth > 0 ? PrintSettings.nPrintZoomWidth : missingValue;
                object nPrintZoomHeight = PrintSettings.nPrintZoomHeight > 0 ? PrintSettings.nPrintZoomHeight : missingValue;

                // From and To are always Missing, so page selection depends only on Range and
                // Pages.
                doc.PrintOut(Background: PrintSettings.Background, Append: PrintSettings.bAppend,
                Range: PrintSettings.nRange, OutputFileName: PrintSettings.strOutFileName,
                Copies: PrintSettings.nCopies, Pages: PrintSettings.strPages, Item: PrintSettings.nPrintItem,
                PageType: PrintSettings.nPageType, PrintToFile: PrintSettings.bPrintToFile, Collate: PrintSettings.bCollate,
                From: missingValue, To: missingValue, ManualDuplexPrint: PrintSettings.bManualDuplex,
                PrintZoomColumn: PrintSettings.nPrintZoomCol, PrintZoomRow: PrintSettings.nPrintZoomRow,
                PrintZoomPaperWidth: nPrintZoomWidth, PrintZoomPaperHeight: nPrintZoomHeight);
            }
            catch { }
            finally
            {
                // Collecting and waiting for finalizers releases runtime wrappers for intermediate
                // COM objects that are never released explicitly, such as the Documents
                // collection, so Word can shut down.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                // doc stays null when opening failed, and then only Word itself is quit.
                if (doc != null)
                {
                    doc.Close(SaveChanges: false, OriginalFormat: missingValue, RouteDocument: missingValue);
                    Marshal.FinalReleaseComObject(doc);
                }

                // Quit(false) discards changes without a prompt. It runs even after a failed open
                // because wordApp is always created before the try.
                wordApp.Quit(false, missingValue, missingValue);
                Marshal.FinalReleaseComObject(wordApp);
            }
        }

        private static void PrintExcel(WordDocInfo DocInfo, WordPrintSettings PrintSettings)
        {
            var missingValue = Type.Missing;
            IMessageFilter filter;

            CoRegisterMessageFilter(new MyMessageFilter(), out filter);

            Microsoft.Office.Interop.Excel.Application excelApp = new Microsoft.Office.Interop.Excel.Application();
            Workbook wb = null;
            Worksheet worksheet = null;

            try
            {
                FileInfo file = new FileInfo(DocInfo.strPath);
                // Positional Workbooks.Open arguments. The document password is passed as the open
                // password, Editable is false, AddToMru comes from bAddToRecentFile, and Local is
                // true.
                wb = excelApp.Workbooks.Open(file.FullName, missingValue, DocInfo.bReadOnly, missingValue,
                    DocInfo.strDocumentPassword, missingValue, missingValue, missingValue, missingValue, false, missingValue, missingValue, DocInfo.bAddToRecentFile, true, missingValue);
                worksheet = (Worksheet)wb.Worksheets[1];
                // nFrom and nTo limit the printed pages within each sheet. A value of zero or less
                // becomes Missing, which prints the whole sheet.
                object nFrom = PrintSettings.nFrom > 0 ? PrintSettings.nFrom : missingValue;
                object nTo = PrintSettings.nTo > 0 ? PrintSettings.nTo : missingValue;
                string strPages = PrintSettings.strPages;

                // An nRange of 0 replaces the list with every sheet. With 3 sheets it becomes
                // "1-3", which then goes through the range branch. If strPages is null and nRange
                // is not 0, Split throws and the catch ends printing.
                if (PrintSettings.nRange == 0)
                {
                    strPages = $"1-{wb.Worksheets.Count}";
                }

                // Entries are 1-based worksheet numbers, separated by commas. Each entry is either
                // a single number or "a-b".
                foreach (string strPage in strPages.Split(','))
                {
                    int page, from, to;

                    // A single number outside 1..Count, such as "9" with 3 sheets, falls through
                    // to the range parse. There Split('-') yields one part, so the entry is
                    // skipped. For "-2", the parts are "" and "2", and the empty part fails to
                    // parse.
                    if (int.TryParse(strPage, out page) && page >= 1 && page <= wb.Worksheets.Count)
                    {
                        worksheet = (Worksheet)wb.Worksheets[page];
                        worksheet.PrintOut(nFrom, nTo, PrintSettings.nCopies, ActivePrinter: PrintSettings.strPrinterName,
                        PrintToFile: PrintSettings.bPrintToFile, Collate: PrintSettings.bCollate, PrToFileName: PrintSettings.strOutFileName);
                        continue;
                    }

                    string[] ranges = strPage.Split('-');
                    // Requiring to >= from keeps count at 1 or more, which Enumerable.Range needs.
                    // For "2-5" with 3 sheets, count is 4, so sheets 2 and 3 print and 4 and 5 are
                    // skipped.
                    if (ranges.Length > 1 && int.TryParse(ranges[0], out from) && int.TryParse(ranges[1], out to) && to >= from)
                    {
                        int count = to - from + 1;
                        foreach (int p in Enumerable.Range(from, count))
                        {
                            if (p >= 1 && p <= wb.Worksheets.Count)
                            {
                                worksheet = (Worksheet)wb.Worksheets[p];
                                worksheet.PrintOut(nFrom, nTo, PrintSettings.nCopies, ActivePrinter: PrintSettings.strPrinterName,
                                PrintToFile: PrintSettings.bPrintToFile, Collate: PrintSettings.bCollate, PrToFileName: PrintSettings.strOutFileName);
                            }
                        }
                    }
                }
            }
            catch { }
            finally
            {
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                // Only the last worksheet assigned is released here. Earlier sheet wrappers are
                // left to the collection above.
                if (worksheet != null)
                {
                    Marshal.FinalReleaseComObject(worksheet);
                }

                if (wb != null)
                {
                    wb.Close(SaveChanges: false, Filename: missingValue, RouteWorkbook: missingValue);
                    Marshal.FinalReleaseComObject(wb);
                }

                excelApp.Quit();
                Marshal.FinalReleaseComObject(excelApp);
            }
        }

        private static void PrintPowerPoint(WordDocInfo DocInfo, WordPrintSettings PrintSettings)
        {
            var missingValue = Type.Missing;
            IMessageFilter filter;

            CoRegisterMessageFilter(new MyMessageFilter(), out filter);

            Microsoft.Office.Interop.PowerPoint.Application pptApp = new Microsoft.Office.Interop.PowerPoint.Application();
            Presentation pptPresentation = null;
            string strDefaultPrinter = null;

            try
            {
                FileInfo file = new FileInfo(DocInfo.strPath);
                // Positional arguments are ReadOnly true, Untitled false and WithWindow false. The
                // file always opens read-only and hidden, whatever bReadOnly says.
                pptPresentation = pptApp.Presentations.Open(file.FullName,
                    MsoTriState.msoTrue, MsoTriState.msoFalse, MsoTriState.msoFalse);
                int nFrom = PrintSettings.nFrom;
                int nTo = PrintSettings.nTo;

                // When nRange is 4, the slides come from strPages. Otherwise all slides print.
                // Both branches set nFrom and nTo to -1, the PrintOut default, so PrintOptions
                // alone decides which slides print.
                if (PrintSettings.nRange == 4)
                {
                    pptPresentation.PrintOptions.RangeType = PpPrintRangeType.ppPrintSlideRange;
                    nFrom = -1;
                    nTo = -1;
                    int nCount = pptPresentation.Slides.Count;
                    foreach (string strPage in PrintSettings.strPages.Split(','))
                    {
                        int page, from, to;

                        // A single number outside 1..nCount is skipped by the continue.
                        if (int.TryParse(strPage, out page))
                        {
                            if (page >= 1 && page <= nCount)
                            {
                                pptPresentation.PrintOptions.Ranges.Add(page, page);
                            }
                            continue;
                        }

                        string[] ranges = strPage.Split('-');
                        if (ranges.Length > 1 && int.TryParse(ranges[0], out from) && int.TryParse(ranges[1], out to) && to >= from)
                        {
                            // A range is clamped to the deck. With 6 slides, "0-10" becomes 1-6,
                            // while "8-10" becomes 8-6 and is dropped by the check below.
                            from = from < 1 ? 1 : from;
                            to = to > nCount ? nCount : to;
                            if (from <= to)
                            {
                                pptPresentation.PrintOptions.Ranges.Add(from, to);
                            }
                        }
                    }

                    // When no entry gave a valid range, nothing prints. The finally block still
                    // closes and quits, and strDefaultPrinter is still null, so no printer is
                    // restored.
                    if (pptPresentation.PrintOptions.Ranges.Count < 1)
                    {
                        return;
                    }
                }
                else
                {
                    pptPresentation.PrintOptions.RangeType = PpPrintRangeType.ppPrintAll;
                    nFrom = -1;
                    nTo = -1;
                }

                // The current printer is saved before it is changed so the finally block can set
                // it back.
                strDefaultPrinter = pptPresentation.PrintOptions.ActivePrinter;

                // bCollate is numeric here, and any positive value turns collation on.
                MsoTriState Collate = PrintSettings.bCollate > 0 ? MsoTriState.msoTrue : MsoTriState.msoFalse;
                pptPresentation.PrintOptions.ActivePrinter = PrintSettings.strPrinterName;
                // Printing in the foreground makes PrintOut finish before the finally block closes
                // the presentation.
                pptPresentation.PrintOptions.PrintInBackground = MsoTriState.msoFalse;
                // strOutFileName goes to PowerPoint's PrintToFile argument, which takes a file
                // path.
                pptPresentation.PrintOut(From: nFrom, To: nTo, PrintToFile: PrintSettings.strOutFileName,
                    Copies: PrintSettings.nCopies, Collate: Collate);
            }
            catch { }
            finally
            {
                // The printer is restored only after it was read, which happens only once a print
                // setup was reached.
                if (strDefaultPrinter != null)
                {
                    pptPresentation.PrintOptions.ActivePrinter = strDefaultPrinter;
                }
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                if (pptPresentation != null)
                {
                    pptPresentation.Close();
                    Marshal.FinalReleaseComObject(pptPresentation);
                }

                pptApp.Quit();
                Marshal.FinalReleaseComObject(pptApp);
            }
        }
    }
}
