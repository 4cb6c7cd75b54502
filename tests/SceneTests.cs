/*
 * Checks Utils' cursor, corner, alignment and hierarchy helpers against the stub engine. Planes
 * are GameObjects with a Collider in the stub's one static scene list, where they stay for every
 * later test. The stub has no frame loop, so the cursor test steps a frame by sending Update to
 * the player, which fills PlayerBody's sorted hits for the cursor queries.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scenes share the stand-in's physics, so their tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SceneTests {
    /// <summary>
    /// Static, so it carries across instances; xUnit makes a new SceneTests for each test, so the
    /// tests get x = 100, 200 and so on in the order their instances are built.
    /// </summary>
    private static float lastSceneX;

    /// <summary>
    /// Each test builds its scene around its own x, far from the other tests' planes.
    /// </summary>
    private readonly float sceneX = lastSceneX += 100;
    private readonly int terrain = LayerMask.NameToLayer("Terrain");

    private GameObject plane(string name, Vector3 position, Vector3 eulerAngles, int layer = 0) {
        var gameObject = new GameObject(name) { layer = layer };
        gameObject.transform.position = position + new Vector3(sceneX, 0, 0);
        gameObject.transform.eulerAngles = eulerAngles;
        gameObject.AddComponent<Collider>();
        return gameObject;
    }

    private static void assertNear(Vector3 expected, Vector3 actual) {
        Assert.True((expected - actual).magnitude < 1e-3f, $"expected {expected}, got {actual}");
    }

    [Fact]
    public void CursorQueriesTakeTheNearestHitsOfTheFrame() {
        // PiperMain must wake first: PlayerBody.Awake writes itself into PiperMain.p.game, which
        // PiperMain's Awake creates.
        new GameObject("PiperMain").AddComponent<PiperMain>();
        var player = new GameObject("Player");
        player.transform.position = new Vector3(sceneX, 1, 0);
        var body = player.AddComponent<PlayerBody>();
        // Euler x -90 turns a plane's up to -Z, facing the player, who looks along +Z; a one-sided
        // plane facing away would not be hit.
        var facingPlayer = new Vector3(-90, 0, 0);
        plane("Wall", new Vector3(0, 1, 6), facingPlayer, terrain).AddComponent<PlacementTargetProvider>()
            .AllowedPlacementTypes = PlacementTargetProvider.PlacementTypes.Pipe;
        var pump = new GameObject("Pump").AddComponent<PropBehaviour>();
        plane("Pump front", new Vector3(0, 1, 3), facingPlayer).transform.SetParent(pump.transform);
        // Runs PlayerBody.Update, which casts from (x, 1, 0) along +Z and stores the pump front at
        // distance 3 and the wall at 6.
        player.SendMessage("Update");

        Assert.Same(body, PiperMain.p.game.playerObject);
        Assert.Same(pump, Utils.CheckPropUnderCursor(10));
        var surface = Utils.GetAttachSurfaceAtCursor(10);
        Assert.True(surface.valid);
        assertNear(new Vector3(sceneX, 1, 6), surface.position);
        assertNear(new Vector3(0, 0, -1), surface.normal);
        Assert.Equal(PlacementTargetProvider.PlacementTypes.Pipe, surface.placeTypes);

        // Reach 2 stops short of the pump front at 3, and reach 5 stops short of the wall at 6.
        Assert.Null(Utils.CheckPropUnderCursor(2));
        Assert.False(Utils.GetAttachSurfaceAtCursor(5).valid);

        // Turned 180 about Y, the ray runs along -Z with both planes behind it; the new Update
        // overwrites the stored hits.
        player.transform.eulerAngles = new Vector3(0, 180, 0);
        player.SendMessage("Update");
        Assert.Null(Utils.CheckPropUnderCursor(10));
        Assert.False(Utils.GetAttachSurfaceAtCursor(10).valid);
    }

    [Fact]
    public void PipeIsPlacedInTheCornerOfTerrainFloorAndWall() {
        plane("Floor", default, default, terrain);
        plane("Wall", new Vector3(1.4f, 5, 0), new Vector3(0, 0, 90), terrain);
        plane("Glass", new Vector3(0.5f, 5, 0), new Vector3(0, 0, 90));
        var from = new Vector3(sceneX - 3, 0.2f, 0);
        var floorNearWall = new Utils.PlacementInfo { valid = true, position = new Vector3(sceneX + 1.3f, 0, 0), normal = Vector3.up };

        // The expected corner is 0.25 off the wall at x + 1.4 and 0.1 above the floor, at z 2 of
        // the third argument, with the wall's normal; the nearer glass at x + 0.5 is off the
        // terrain layer.
        var corner = Utils.FindNearestPlaneIntersectionPoint(from, floorNearWall, new Vector3(sceneX, 3, 2), 0.25f, 0.1f);
        Assert.True(corner.valid);
        assertNear(new Vector3(sceneX + 1.15f, 0.1f, 2), corner.position);
        assertNear(new Vector3(-1, 0, 0), corner.normal);

        // A target surface facing the same way as the wall makes no corner.
        var wallNearWall = new Utils.PlacementInfo { position = floorNearWall.position, normal = new Vector3(-1, 0, 0) };
        Assert.False(Utils.FindNearestPlaneIntersectionPoint(from, wallNearWall, from, 0.25f, 0.1f).valid);
        // No terrain between the two points: only glass, which is not terrain.
        var obstruction = Utils.GetObstructingNormal(from, new Vector3(sceneX + 1, 0.2f, 0), 0.25f);
        // The segment from x - 3 to x + 1 crosses the glass at x + 0.5 but ends short of the wall
        // at x + 1.4.
        Assert.False(obstruction.valid);
        Assert.False(Utils.FindNearestPlaneIntersectionPoint(from, new Utils.PlacementInfo { position = new Vector3(sceneX + 1, 0.2f, 0) }, from, 0.25f, 0.1f).valid);
    }

    [Fact]
    public void PipeIsLaidAlongTheSurface() {
        assertNear(new Vector3(0, 0, 0), Utils.alignObjectToSurface(Vector3.up));
        assertNear(new Vector3(90, 270, 0), Utils.alignObjectToSurface(new Vector3(-1, 0, 0)));
        // Euler x 53.13 turns up into (0, 0.6, 0.8), since cos 53.13° = 0.6; in the line above, x
        // 90 takes up to +Z and y 270 then takes +Z to -X.
        assertNear(new Vector3(53.13f, 0, 0), Utils.alignObjectToSurface(new Vector3(0, 0.6f, 0.8f)));
    }

    [Fact]
    public void HierarchyHelpersWalkTheSceneTree() {
        var pump = new GameObject("Pump");
        var behaviour = pump.AddComponent<PropBehaviour>();
        var body = new GameObject("Body");
        body.transform.SetParent(pump.transform);
        var valve = new GameObject("Valve");
        valve.transform.SetParent(body.transform);
        valve.SetActive(false);
        var outlet = new GameObject("Outlet");
        outlet.transform.SetParent(pump.transform);
        var providers = new[] { body, valve, outlet, pump }.Select(o => o.AddComponent<PlacementTargetProvider>()).ToArray();

        Assert.Same(behaviour, Utils.getPropBehaviour(valve.transform));
        Assert.Same(behaviour, Utils.getPropBehaviour<MonoBehaviour>(valve.transform));
        // Null even though valve and pump carry providers, while the MonoBehaviour form above
        // returns the PropBehaviour.
        Assert.Null(Utils.getPropBehaviour<PlacementTargetProvider>(valve.transform));
        Assert.Null(Utils.getPropBehaviour(new GameObject("Loose").transform));

        // Depth first with each parent before its children, the inactive valve included: pump,
        // body, valve, outlet, not the order in which the providers were added.
        Assert.Equal(new[] { providers[3], providers[0], providers[1], providers[2] },
            Utils.getComponentsInChildrenFixedOrderIncludingDisabled<PlacementTargetProvider>(pump));

        Assert.Same(valve, Utils.findByName(pump, "Valve"));
        Assert.Null(Utils.findByName(pump, "Pump"));
    }
}
