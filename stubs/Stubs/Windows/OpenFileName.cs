// Stand-in for Windows (the host OS): comdlg32's OPENFILENAME struct as the launcher declares it,
// with the fields the scripts set; Marshal.SizeOf works on it.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
public class OpenFileName
{
    public int structSize = 0;
    public string filter = null;
    public string file = null;
    public int maxFile = 0;
    public string fileTitle = null;
    public int maxFileTitle = 0;
    public string initialDir = null;
    public string title = null;
    public int flags = 0;
}
