// Stand-in base for Office's COM classes: an imported class, so that Mono treats the
// classes that derive from it as COM objects and Marshal.FinalReleaseComObject accepts them.
.assembly extern mscorlib {}

.class public auto ansi import Microsoft.Office.StandIn.ComObject extends [mscorlib]System.Object
{
    .method public hidebysig specialname rtspecialname instance void .ctor() cil managed
    {
        ret
    }
}
