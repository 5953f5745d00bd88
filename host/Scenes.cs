using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    // Scenes are not written: on each scene load the host creates only what the game's code finds in that scene by name,
    // path or tag, and the scene's own scripts that nothing in the code creates, all empty of art.
    public static class Scenes
    {
        public static void Register()
        {
            Player.SceneSetup["MainScene"] = s => Setup("MainScene");
            Player.SceneSetup["GameScene"] = s => Setup("GameScene");
            Player.SceneSetup["LevelEditor"] = s => Setup("LevelEditor");
        }

        public static void Setup(string scene)
        {
            switch (scene)
            {
                case "MainScene":
                    var cam = Make("SceneCamera", null, "Camera", "AudioListener", "MapCamera");
                    cam.tag = "SceneCamera";
                    Make("MapObjectManager", null, "MapObjectManager");
                    Make("Maria", null, "MapObject").GetComponent<MapObject>().instanceId = 1;
                    break;
                case "GameScene":
                    Make("Main Camera", null, "Camera").tag = "MainCamera";
                    var board = Make("board", null);
                    Make("grids", board);
                    Make("pieces", board);
                    Make("CreateManager", null, "CreateManager");
                    break;
                case "LevelEditor":
                    Make("Main Camera", null, "Camera").tag = "MainCamera";
                    var canvas = Make("Canvas", null, "RectTransform", "Canvas");
                    Make("EditorGame", canvas, "RectTransform");
                    var editor = Make("EditorCanvas", canvas, "RectTransform");
                    editor.tag = "EditorCanvas";
                    Make("EditorEntry", editor, "EditorEntry");
                    break;
            }
        }

        // A new object with the named components (types looked up by name among the loaded assemblies).
        static GameObject Make(string name, GameObject parent, params string[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            foreach (var c in components)
            {
                var type = new[] { typeof(GameLauncher).Assembly, typeof(GameObject).Assembly }
                    .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == c && typeof(Component).IsAssignableFrom(t));
                if (type != null && go.GetComponent(type) == null) Fill(go.AddComponent(type));
            }
            return go;
        }

        // The scene's serialized references of a game script: a blank child of the field's type, as a scene without art holds.
        static void Fill(Component c)
        {
            if (c.GetType().Assembly != typeof(GameLauncher).Assembly) return;
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if ((!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(c) as UnityEngine.Object != null) continue;
                if (f.FieldType == typeof(GameObject)) f.SetValue(c, Make(f.Name, c.gameObject));
                else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    var child = Make(f.Name, c.gameObject);
                    f.SetValue(c, child.GetComponent(f.FieldType) ?? child.AddComponent(f.FieldType));
                }
            }
        }
    }
}
