// Does the engine's part for one frame: builds a small scene, creates the HUD elements as the UXML
// loader would, and prints what each of the game's calls returns.
using System;
using UnityEngine;
using UnityEngine.UIElements;

// Sets up the player, the terrain, the pump and three access servers in the world. It then runs
// one player update and fills each HUD element from that state, and only after that reads the
// results back. The pointer work stays inside one unsafe block. Time, colour and math helpers need
// no scene and run at the end.
new GameObject("PiperMain").AddComponent<PiperMain>();
var player = new GameObject("Player");
player.AddComponent<PlayerBody>();
player.transform.position = new Vector3(0, 2, 0);
// The 60 degree yaw is the heading the compass output is labelled with.
player.transform.eulerAngles = new Vector3(45, 60, 0);

// Floor and wall get the Terrain layer, while the pump keeps its default layer.
var terrain = LayerMask.NameToLayer("Terrain");
var floor = new GameObject("Floor") { layer = terrain };
floor.AddComponent<Collider>();
var wall = new GameObject("Wall") { layer = terrain };
wall.AddComponent<Collider>();
wall.transform.position = new Vector3(1.4f, 5, 0);
// The 90 degree roll stands the wall upright next to the pump top, so the two meet in a corner.
wall.transform.eulerAngles = new Vector3(0, 0, 90);

var pump = new GameObject("Pump");
pump.AddComponent<PropBehaviour>();
var pumpTop = new GameObject("Pump top");
pumpTop.transform.SetParent(pump.transform);
pumpTop.transform.position = new Vector3(0, 0.5f, 0);
pumpTop.AddComponent<Collider>();
// The pump top accepts only pipes, and its placement types are what the attach surface reports
// later.
pumpTop.AddComponent<PlacementTargetProvider>().AllowedPlacementTypes = PlacementTargetProvider.PlacementTypes.Pipe;

var accessServers = new AccessServerProgressListElement.UxmlFactory().Create();
var compass = new CompassElement.UxmlFactory().Create();
compass.style.width = 200;
var status = new ConnectionPointStatusElement.UxmlFactory().Create();

var world = new World();
// Against tick 1000, the servers' next level-up ticks are 300 ahead, already passed at 0, and the
// largest possible value.
world.data.currentTick = 1000;
world.data.sectorAccessLevels[0] = 7;
world.data.sectorAccessLevels[1] = 3;
unsafe {
    // Each server sits at x = 10 times its sector number, with y 0 and z 20.
    foreach (var (sector, nextTick) in new[] { (SectorId.Sector2, 1300UL), (SectorId.Sector1, 0UL), (SectorId.Sector3, ulong.MaxValue) }) {
        var server = world.props.allocate();
        server->prototypeId = PropPrototypeId.AccessServer;
        server->upgraded = true;
        server->position = new Vec3f(10 * (int)sector, 0, 20);
        server->data.accessServer = new AccessServerData { sector = sector, nextLevelUpTick = nextTick, lastEffort = 4 };
        var point = world.connectionPoints.allocate();
        // The point takes the index of the last prop slab, which pairs it with the server
        // allocated just before it.
        point->propSlot = world.props.slabs.size - 1;
        point->offset = new Vec3f(0, 1, 0);
    }
    // Only the first point is linked, and only in one direction, so the third point stays
    // unconnected.
    world.connectionPoints.slabs.get(0)->connectedTo = world.connectionPoints.slabs.get(1);

    // Runs the player's Update once before the HUD and cursor helpers read the player's transform.
    player.SendMessage("Update");
    accessServers.UpdateElement(world);
    compass.UpdateElement(player.transform, true);
    status.direction = "IN";
    status.fluid = "Water";
    status.msg = "Connected";
    status.SetCorrectness(true);
    status.SetHighlighted(true);

    Console.WriteLine("Access servers:");
    for (var i = 0; i < accessServers.childCount; i++) {
        var row = accessServers.ElementAt(i);
        Console.WriteLine($"  {((Label)row.ElementAt(0)).text}: {((Label)row.ElementAt(1)).text}");
    }
    Console.WriteLine("Compass (heading 60, substrate marker asked):");
    for (var i = 0; i < compass.childCount; i++) {
        // Markers hidden from display are left out of the listing.
        if (compass.ElementAt(i) is Label label && label.style.display == DisplayStyle.Flex) {
            Console.WriteLine($"  {label.text} at left {label.style.left:F1}, opacity {label.style.opacity:F2}");
        }
    }
    var statusLabel = status.Q<Label>("status");
    Console.WriteLine($"Status: {status.direction} {status.fluid} {status.msg}, correct {statusLabel.ClassListContains("correct")}, " +
        $"highlighted {status.ClassListContains("fluid-highlighted")}");
    var target = Utils.GetAttachSurfaceAtCursor(5);
    var corner = Utils.FindNearestPlaneIntersectionPoint(new Vector3(-3, 0.5f, target.position.z), target, new Vector3(0, 0, 2), 0.25f, 0.1f);
    Console.WriteLine($"Pipe in the corner of the pump top and the wall: {corner.position}, wall facing {corner.normal}; " +
        $"laid on the top at rotation {Utils.alignObjectToSurface(target.normal)}");
    Console.WriteLine($"Prop under the cursor: {Utils.CheckPropUnderCursor(5).gameObject.name}; " +
        $"attach surface {target.position} facing {target.normal}, for {target.placeTypes}");
    Console.WriteLine($"Colliders in the pump: {Utils.getComponentsInChildrenFixedOrderIncludingDisabled<Collider>(pump).Count}," +
        $" found by name: {Utils.findByName(pump, "Pump top").name}");
    // A point's position is its server's position plus the (0, 1, 0) offset, which gives y 1 and z
    // 20.
    var connected = Utils.FindConnectedPointAt(world, new Vector3(10, 1, 20));
    var unconnected = Utils.FindUnconnectedPointAt(world, new Vector3(20, 1, 20));
    Console.WriteLine($"Connected point at {(Vector3)connected->getPosition(world)}, unconnected at {(Vector3)unconnected->getPosition(world)}");
}
// 3661 seconds is 1 h 1 min 1 s, and 90061 seconds is 1 day plus the same amount.
Console.WriteLine($"Time text: {Utils.formatSecondsAsTime(3661)}; {Utils.FormatSubstrateRichPresenceStatus(90061)}");
// In standard HSV, a hue of 120 at full saturation and value is pure green, so the result should
// be RGB(0, 1, 0).
var green = Utils.HSVToRGB(120, 1, 1);
Console.WriteLine($"HSV(120, 1, 1) = RGB({green.r}, {green.g}, {green.b}); fmod(-1, 3) = {Utils.fmod(-1.0, 3.0)}; " +
    $"bits of 1f = 0x{Utils.reinterpretAsInt(1f):X8}; colinear {Utils.areColinear(Vector3.up, 2 * Vector3.up, 3 * Vector3.up)}");
