// The host's LicenseScene: the objects and wiring its scene file would hold.
using UnityEngine;

namespace Host
{
    public static partial class Game
    {
        static void BuildLicenseScene()
        {
        }
    }
}
