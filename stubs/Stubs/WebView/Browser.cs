// Stand-in for ZenFulcrum.EmbeddedBrowser (a commercial embedded browser, not on NuGet):
// a plain component, the scripts only hold a reference to it.
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class Browser : MonoBehaviour
    {
    }
}
