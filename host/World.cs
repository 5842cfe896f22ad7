// The start (host/): stand-in doing Unity's part. Finds objects by hierarchy path across the loaded scenes.
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// Paths as the hierarchy window shows them: a root object's name, then child names joined by
    /// '/', e.g. Canvas/Login/LoginButton. Roots come from every loaded scene, the
    /// DontDestroyOnLoad ones included.
    /// </summary>
    public static class World
    {
        public static List<GameObject> Roots()
        {
            List<GameObject> roots = new List<GameObject>();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene scene = SceneManager.GetSceneAt(i);
                if (scene.isLoaded)
                {
                    roots.AddRange(scene.GetRootGameObjects());
                }
            }
            // The DontDestroyOnLoad objects are in a scene of their own that SceneManager does not
            // list; it is reached through any of its objects.
            foreach (Transform t in Object.FindObjectsOfType<Transform>(true))
            {
                GameObject root = t.root.gameObject;
                if (!roots.Contains(root))
                {
                    Scene scene = root.scene;
                    if (scene.IsValid() && scene.isLoaded)
                    {
                        foreach (GameObject r in scene.GetRootGameObjects())
                        {
                            if (!roots.Contains(r))
                            {
                                roots.Add(r);
                            }
                        }
                    }
                    else
                    {
                        roots.Add(root);
                    }
                }
            }
            return roots;
        }

        /// <summary>
        /// The object at a path, inactive ones too, or null. Among roots of the same name an
        /// active one wins.
        /// </summary>
        public static GameObject Find(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            path = path.Trim().Trim('/');
            List<GameObject> roots = Roots();
            int colon = path.IndexOf(':');
            if (colon > 0)
            {
                string scene = path.Substring(0, colon);
                roots = roots.FindAll(r => r.scene.name == scene);
                path = path.Substring(colon + 1).Trim('/');
            }
            roots.Sort((a, b) => (b.activeSelf ? 1 : 0) - (a.activeSelf ? 1 : 0));
            foreach (GameObject root in roots)
            {
                if (path == root.name)
                {
                    return root;
                }
                if (path.StartsWith(root.name + "/"))
                {
                    Transform t = root.transform.Find(path.Substring(root.name.Length + 1));
                    if (t != null)
                    {
                        return t.gameObject;
                    }
                }
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            StringBuilder sb = new StringBuilder(go.name);
            for (Transform t = go.transform.parent; t != null; t = t.parent)
            {
                sb.Insert(0, t.name + "/");
            }
            return sb.ToString();
        }
    }
}
