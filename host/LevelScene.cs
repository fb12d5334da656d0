using UnityEngine;

/// <summary>
/// The level scene "Loading", built in code with blank art: a camera looking down on the board, the
/// Map with merge plates "Plate0".."Plate11" (rows of four, bottom), battle slots "Slot0".."Slot4"
/// among the rows of the way, the "RecyclePlate" and one way "Way" of points "Point0"...
/// </summary>
public static class LevelScene
{
    static readonly Vector3[] Slots = { new Vector3(0, 0, 3), new Vector3(-2.5f, 0, 3), new Vector3(2.5f, 0, 3), new Vector3(-1.5f, 0, 6), new Vector3(1.5f, 0, 6) };
    static readonly Vector3[] Path = { new Vector3(-4, 0, 7.5f), new Vector3(4, 0, 7.5f), new Vector3(4, 0, 4.5f), new Vector3(-4, 0, 4.5f), new Vector3(-4, 0, 1.5f), new Vector3(3.5f, 0, 1.5f) };

    public static void Register()
    {
        Engine.RegisterScene("Loading", () =>
        {
            var root = Kit.Root("Level");
            var cam = Kit.Node("Main Camera", root, new Vector3(0, 30, 0));
            cam.tag = "MainCamera";
            // 16 units high: the board's 9 by 16 fills the 1080x1920 screen.
            cam.AddComponent<Camera>().orthographicSize = 8;
            var map = Kit.Add<Map>("Map", root);
            var plates = new Vector3[12];
            for (var i = 0; i < plates.Length; i++)
                plates[i] = new Vector3(i % 4 * 2 - 3, 0, -1 - i / 4 * 2);
            map.platesContainer = Container("Plates", map.gameObject, plates, false);
            map.slotsContainer = Container("Slots", map.gameObject, Slots, true);
            var recycle = map.recyclePlate = Kit.Node("RecyclePlate", map.gameObject, new Vector3(0, 0, -6.8f));
            recycle.tag = "RecyclePlate";
            Kit.Box(recycle, new Vector3(3, .2f, 1));
            var way = Kit.Add<Way>("Way", map.gameObject);
            way.wayPoints = new Transform[Path.Length];
            for (var i = 0; i < Path.Length; i++)
                way.wayPoints[i] = Kit.Node("Point" + i, way.gameObject, Path[i]).transform;
            way.wayPoints[0].rotation = Quaternion.LookRotation(Path[1] - Path[0]);
            map.ways = new[] { way };
            Kit.Wake(root);
        });
    }

    // Ids are set here, as the editor's Reset does, since Map.Start reads them before the plates start.
    static TurretContainer Container(string name, GameObject parent, Vector3[] spots, bool slots)
    {
        var container = Kit.Add<TurretContainer>(name, parent);
        container.plates = new TurretPlate[spots.Length];
        for (var i = 0; i < spots.Length; i++)
        {
            var go = Kit.Node((slots ? "Slot" : "Plate") + i, container.gameObject, spots[i]);
            go.tag = "TurretPlate";
            Kit.Box(go, new Vector3(1.6f, .2f, 1.6f));
            GameObject open = Kit.Node("Open", go), locked = Kit.Node("Locked", go);
            if (slots)
            {
                var slot = go.AddComponent<TurretSlot>();
                (slot.plate, slot.lockedPlate) = (open, locked);
                container.plates[i] = slot;
            }
            else
            {
                var plate = go.AddComponent<TurretMergePlate>();
                (plate.plate, plate.lockedPlate) = (open, locked);
                container.plates[i] = plate;
            }
            container.plates[i].id = i;
        }
        return container;
    }
}
