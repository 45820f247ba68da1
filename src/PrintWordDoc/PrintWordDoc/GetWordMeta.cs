/*
 * Declares the structs that carry Word open options and print settings across the interop
 * boundary. Sequential layout fixes the field order, so each field sits where the native side
 * expects it. Integer options come first and the BSTR strings come last. Adding, removing or
 * reordering fields changes the layout both sides depend on.
 */
using System.Runtime.InteropServices;

namespace PrintWordDoc
{
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WordDocInfo
    {
        /// <summary>
        /// Each option is a 4-byte int, so these fields form a fixed run of integers ahead of the
        /// string pointers.
        /// </summary>
        public int bConfirmConversions;
        public int bReadOnly;
        public int bAddToRecentFile;
        public int bRevert;
        public int nFormat;
        public int bVisible;
        public int bOpenConflictDoc;
        public int bOpenAndRepair;
        public int nDocDirection;
        public int bNoEncodingDialog;

        /// <summary>
        /// Each string crosses as a BSTR, a length-prefixed COM string, rather than a plain
        /// character pointer.
        /// </summary>
        [MarshalAs(UnmanagedType.BStr)] public string strPath;
        [MarshalAs(UnmanagedType.BStr)] public string strDocumentPassword;
        [MarshalAs(UnmanagedType.BStr)] public string strTemplatePassword;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct WordPrintSettings
    {
        /// <summary>
        /// The settings also begin with int fields, followed by three BSTR strings at the end.
        /// </summary>
        public int Background;
        public int nCopies;
        public int bCollate;
        public int bManualDuplex;
        public int nPageType;
        public int nPrintItem;
        public int nFrom;
        public int nTo;
        public int nRange;
        public int bPrintToFile;
        public int bAppend;
        public int nPrintZoomCol;
        public int nPrintZoomRow;
        public int nPrintZoomWidth;
        public int nPrintZoomHeight;

        [MarshalAs(UnmanagedType.BStr)] public string strPages;
        [MarshalAs(UnmanagedType.BStr)] public string strOutFileName;
        [MarshalAs(UnmanagedType.BStr)] public string strPrinterName;
    }

    public class GetWordMetaClass
    {
    }
}
