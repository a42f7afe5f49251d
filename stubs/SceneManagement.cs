// Stands in for Unity's scene manager: a build list of scenes, each a name and a builder that the host fills.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
        public string name;
    }

    public static class SceneManager
    {
        public static (string name, Action build)[] buildList;
        static int active = -1, pending = -1;

        public static Scene GetActiveScene() => new Scene { buildIndex = active, name = buildList[active].name };

        public static void LoadScene(int buildIndex)
        {
            pending = buildIndex;
        }

        public static void LoadScene(string name)
        {
            // An unknown name gives -1 and loads nothing; Unity also logs an error.
            pending = Array.FindIndex(buildList, s => s.name == name);
        }

        internal static void LoadPending()
        {
            if (pending < 0) {
                return;
            }
            foreach (GameObject g in Host.objects.Where(g => !g.kept).ToList()) {
                Object.Destroy(g);
            }
            active = pending;
            pending = -1;
            buildList[active].build();
        }
    }
}
