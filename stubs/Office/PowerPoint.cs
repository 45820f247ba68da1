// Stand-in for Microsoft PowerPoint and its interop assembly (Microsoft.Office.Interop.PowerPoint):
// only what the two libraries call. A print is a line for the stand-in printer (StandIn.cs).
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Core;
using Microsoft.Office.StandIn;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpPrintRangeType
    {
        ppPrintAll = 1,
        ppPrintSlideRange = 4
    }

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

        public Presentations Presentations { get; } = new Presentations();

        public void Quit()
        {
            Programs.Running--;
        }
    }

    public class Presentations
    {
        /// <summary>
        /// The stub only uses FileName, while PowerPoint also applies ReadOnly, Untitled and
        /// WithWindow.
        /// </summary>
        public Presentation Open(string FileName, MsoTriState ReadOnly, MsoTriState Untitled, MsoTriState WithWindow)
        {
            return new Presentation(FileName);
        }
    }

    public class Presentation : ComObject
    {
        private readonly string fullName;

        static Presentation()
        {
            ExtensibleClassFactory.RegisterObjectCreationCallback(ComObjects.CreateUnknown);
        }

        internal Presentation(string FileName)
        {
            fullName = FileName;
            Slides = new Slides(Printer.CountParts(FileName, "ppt/slides", "slide"));
        }

        public Slides Slides { get; }

        public PrintOptions PrintOptions { get; } = new PrintOptions();

        /// <summary>
        /// This stub ignores From and To, which PowerPoint uses to pick the slides to print.
        /// </summary>
        public void PrintOut(int From, int To, string PrintToFile, int Copies, MsoTriState Collate)
        {
            string slides = PrintOptions.RangeType == PpPrintRangeType.ppPrintSlideRange
                ? string.Join(",", PrintOptions.Ranges.Added.Select(r => $"{r.Key}-{r.Value}"))
                : $"1-{Slides.Count}";
            Printer.Print(fullName, $"slides {slides}", Copies, Collate, PrintOptions.ActivePrinter, PrintToFile);
        }

        /// <summary>
        /// Does nothing here, while PowerPoint closes the presentation.
        /// </summary>
        public void Close()
        {
        }
    }

    public class Slides
    {
        internal Slides(int count)
        {
            Count = count;
        }

        public int Count { get; }
    }

    public class PrintOptions
    {
        public PpPrintRangeType RangeType { get; set; } = PpPrintRangeType.ppPrintAll;

        public PrintRanges Ranges { get; } = new PrintRanges();

        public string ActivePrinter { get; set; } = Printer.DefaultPrinter;

        /// <summary>
        /// The value is only stored, while PowerPoint uses it to decide whether to print in the
        /// background.
        /// </summary>
        public MsoTriState PrintInBackground { get; set; }
    }

    public class PrintRanges
    {
        internal List<KeyValuePair<int, int>> Added { get; } = new List<KeyValuePair<int, int>>();

        public int Count
        {
            get { return Added.Count; }
        }

        public void Add(int Start, int End)
        {
            Added.Add(new KeyValuePair<int, int>(Start, End));
        }
    }
}
