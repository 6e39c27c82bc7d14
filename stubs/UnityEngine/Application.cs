// Stand-in for Unity's Application: the project folder is the current folder.
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("UnityEditor")]

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => Path.Combine(Directory.GetCurrentDirectory(), "Assets");
    }
}
