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
                    var cam = Make("SceneCamera", null, "Camera", "AudioListener", "MapCamera", "MouseClick");
                    cam.tag = "SceneCamera";
                    cam.GetComponent<Camera>().orthographic = true;
                    Make("FilmInvolvedAICtrl", null, "FilmInvolvedAICtrl");
                    // Maria (1): her routine walks the waypoints of the RandomAction rows (1, 2) and does their actions
                    var maria = Make("Maria", null);
                    maria.SetActive(false);
                    Add(maria, "MapObject", "Animator", "NavMeshAgent", "splineMove", "navMove", "ItemList", "MariaAiTalk", "MariaAiAction");
                    var book = Make("Book", maria);
                    book.SetActive(false);
                    Id(maria, 1).GetComponent<ItemList>().items.Add(book);
                    maria.GetComponent<SWS.navMove>().loopType = SWS.navMove.LoopType.loop;
                    var route = maria.GetComponent<MariaAiAction>();
                    route.AllWayPointIDs = new System.Collections.Generic.List<PointID> {
                        new PointID { WayPointPos = At(Make("MariaPoint1", null), -15f, 0f, 9f).transform, id = 1 },
                        new PointID { WayPointPos = At(Make("MariaPoint2", null), -12f, 0f, 9f).transform, id = 2 } };
                    route.HotDogDialogs = new[] { 1 };
                    route.HotdogAnimIDs = new System.Collections.Generic.List<int> { 40 };
                    maria.GetComponent<MariaAiTalk>().NormalWordsID = new int[0];
                    maria.SetActive(true);
                    // the map seen along +z: the counter's slot (Items 7-9, placeholder 107) and a cloud (91)
                    var map = Make("Map", null);
                    Id(Make("Counter", At(Make("CounterSlot", map), -14f, 1f, 20f), "MapItemObject", "BoxCollider"), 107);
                    Id(At(Make("Cloud", map, "MapObject"), -10f, 3f, 20f), 91);
                    // the stage slot of Bruno's instrument (Items 169-171 of group 172); SimpleResAiProduce brings Bruno (38) at plot 155+
                    Id(Make("Instrument", At(Make("StageSlot", map), -16f, 1f, 20f), "MapItemObject", "BoxCollider"), 272);
                    // the simple restaurant: diners 51 and 52, its own Sam at the counter (4; Sam 2 is SimpleResAiProduce's), and a
                    // free two-seat table for each group of them (a group takes a table with no one at it), with the seats' paths
                    var ai = Make("SimpleRestaurant", null, "SimpleAIController").GetComponent<SimpleAIController>();
                    ai.CustomerIDs = new[] { 51, 52 };
                    ai.WaitressID = 4;
                    ai.FoodPrefabs = new GameObject[0];
                    ai.MinTime = 1f;
                    ai.MaxTime = 3f;
                    ai.AICreatePos = new[] { new Vector3(-20f, 0f, 6f) };
                    ai.EntryLinePos = new Vector3(-14f, 0f, 10f);
                    ai.TakeFoodPos = new Vector3(-12f, 0f, 14f);
                    ai.Tables = new[] { -10f, -15f }.Select((x, n) => {
                        var table = Make("Table" + (n + 1), ai.gameObject, "TableInfo").GetComponent<TableInfo>();
                        table.ServedPos = new Vector3(x, 0f, 12f);
                        table.Seats = new[] { Seat(table.gameObject, "Seat1", x + 0.5f), Seat(table.gameObject, "Seat2", x - 0.5f) };
                        return table; }).ToArray();
                    // the hot-dog stand: guests 55 and 56, Maria's stand-in (3) as vendor, two seats with the paths to and from them
                    var stand = Make("HotdogStand", null, "HotdogAIController").GetComponent<HotdogAIController>();
                    stand.CustomerIDs = new[] { 55, 56 };
                    stand.WaitressID = 3;
                    stand.MinTime = 1f;
                    stand.MaxTime = 3f;
                    stand.FoodPrefabs = new[] { Make("Hotdog1", stand.gameObject), Make("Hotdog2", stand.gameObject) };
                    stand.SeatInfos = new[] { 1, 2 }.Select(n => new HotdogAIController.SeatInfo { SeatNum = n, SeatRotation = 90,
                        GoToShopPath = Path(stand.gameObject, "Shop" + n, -47f, -3f, -41f, -1f),
                        GoToSeatPath = Path(stand.gameObject, "Seat" + n, -41f, -1.2f, -42f - n, -1.2f),
                        GoAwayPath = Path(stand.gameObject, "Away" + n, -42f - n, -1.2f, -47f, -3f) }).ToArray();
                    // the restaurant's other people by the story: Sam, the dog (28), the diners 21, 26, 27 on SimpleResMove1-3, ...
                    Make("SimpleResAi", null, "SimpleResAiProduce").GetComponent<SimpleResAiProduce>().simpleManages = new SWS.PathManager[3];
                    // passers-by (12-15) on one path (AiMove1), a butterfly (ButterMove1) and a car on its road (CarRoad)
                    Make("Passersby", null, "PlayerMoveAi").GetComponent<PlayerMoveAi>().PathManagers = new SWS.PathManager[1];
                    Make("Butterfly", null, "Animator", "splineMove", "ButterflyMoveAi").GetComponent<ButterflyMoveAi>().PathManagers = new SWS.PathManager[1];
                    // Bran (39) busks by the square from plot 100; viewers 61 and 62 come from the street to watch him
                    var bran = Make("Busking", null, "BranAIController").GetComponent<BranAIController>();
                    bran.BranPos = new[] { new BranAIController.PosRot { Pos = new Vector2(0f, 10f), Rotation = 180 } };
                    bran.ViewersID = new[] { 61, 62 };
                    bran.InstanceAndLeaveViewersPos = new[] { new Vector3(6f, 0f, 4f) };
                    bran.MinCreateViewersTime = 2;
                    bran.MaxCreateViewersTime = 4;
                    bran.MinViewerWatchTime = 3;
                    bran.MaxViewerWatchTime = 5;
                    var car = Make("Car", null, "splineMove", "CarMoveAi").GetComponent<CarMoveAi>();
                    car.PathName = "CarRoad";
                    car.speed = 6;
                    // made last: its Start finds the scene's map objects, which register in their own Start (after the level,
                    // when it preloads the map at once, Maria must be there)
                    Make("MapObjectManager", null, "MapObjectManager");
                    break;
                case "GameScene":
                    var gameCam = Make("Main Camera", null, "Camera");
                    gameCam.tag = "MainCamera";
                    var lens = gameCam.GetComponent<Camera>();   // the board camera: 20 world units high, looking at the board
                    lens.orthographic = true;
                    lens.orthographicSize = 10f;
                    gameCam.transform.position = new Vector3(0f, 0f, -10f);
                    Make("EventSystem", null, "EventSystem");
                    var board = Make("board", null);
                    var grids = Make("grids", board);
                    var pieces = Make("pieces", board);
                    // CreateManager's Awake reads its serialized references, so they are set while its object is inactive.
                    var manager = new GameObject("CreateManager");
                    manager.SetActive(false);
                    var create = manager.AddComponent<ClientCore.CreateManager>();
                    create.grids = grids.transform;
                    create.pieces = pieces.transform;
                    Fill(create);
                    manager.SetActive(true);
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

        // A map object's id, and a place on the map.
        static GameObject Id(GameObject go, int id)
        {
            go.GetComponent<MapObject>().instanceId = id;
            return go;
        }

        // A seat at x by a table, and the two-point path that leads into it.
        static SeatInfo Seat(GameObject table, string name, float x)
        {
            var path = Make(name, table, "PathManager").GetComponent<SWS.PathManager>();
            path.waypoints = new[] { At(Make("Waypoint 0", path.gameObject), x, 0f, 10.5f).transform, At(Make("Waypoint 1", path.gameObject), x, 0f, 11.5f).transform };
            return new SeatInfo { EntrySeatPath = path, SeatRotationY = 180, isEmpty = true };
        }

        // A two-point path on the ground, from (x0, z0) to (x1, z1).
        static SWS.PathManager Path(GameObject parent, string name, float x0, float z0, float x1, float z1)
        {
            var path = Make(name, parent, "PathManager").GetComponent<SWS.PathManager>();
            path.waypoints = new[] { At(Make("Waypoint 0", path.gameObject), x0, 0f, z0).transform, At(Make("Waypoint 1", path.gameObject), x1, 0f, z1).transform };
            return path;
        }

        static GameObject At(GameObject go, float x, float y, float z)
        {
            go.transform.position = new Vector3(x, y, z);
            return go;
        }

        // A new object with the named components (types looked up by name among the loaded assemblies).
        static GameObject Make(string name, GameObject parent, params string[] components)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            Add(go, components);
            return go;
        }

        static void Add(GameObject go, params string[] components)
        {
            foreach (var c in components)
            {
                var type = new[] { typeof(GameLauncher).Assembly, typeof(GameObject).Assembly }
                    .SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == c && typeof(Component).IsAssignableFrom(t));
                if (type != null && go.GetComponent(type) == null) Fill(go.AddComponent(type));
            }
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
