// Small replacement for the CrossPlatformInput asset's manager, not the asset: a button is let go
// when Input says so. See shared/STANDIN.md.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonUp(string name) => Input.GetButtonUp(name);
    }
}
