// Stand-in for Microsoft.Office.Core (office.dll): the values that the libraries use.
namespace Microsoft.Office.Core
{
    /// <summary>
    /// Unlike office.dll, lacks msoCTrue, msoTriStateMixed and msoTriStateToggle.
    /// </summary>
    public enum MsoTriState
    {
        msoTrue = -1,
        msoFalse = 0
    }
}
