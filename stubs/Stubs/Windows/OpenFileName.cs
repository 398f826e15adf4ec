// Stand-in for Windows (the host OS): comdlg32's OPENFILENAME struct as the launcher declares it,
// with the fields the scripts set; Marshal.SizeOf works on it.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
    public int structSize;
    public string filter;
    public string file;
    public int maxFile;
    public string fileTitle;
    public int maxFileTitle;
    public string initialDir;
    public string title;
    public int flags;
}
