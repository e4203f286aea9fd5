// Stand-in for the engine's standard assets: the cross-platform input manager reads the named
// buttons that the host presses, and the car package's namespace is declared for its using line.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) => Engine.ButtonDown(name);
    }
}

namespace UnityStandardAssets.Vehicles.Car
{
    // A namespace with no type does not reach other assemblies; this marker keeps it declared.
    internal static class Namespace { }
}
