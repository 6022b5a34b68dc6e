// The reusable world components and helpers, each built on an empty engine and driven frame by frame as Unity would.
using System;
using System.Linq;
using Rennotra.Math;
using UnityEngine;
using Xunit;

/// <summary>
/// Shared helpers. Each test in ComponentTests calls Clean first, so statics and objects left by an
/// earlier test cannot change its result.
/// </summary>
static class Parts
{
    // The game's statics back to their first values, then an empty engine.
    public static void Clean()
    {
        TestGame.Fresh();
        StandIn.Reset();
    }

    /// <summary>
    /// Passes within 0.01 of straight-line distance, so Euler angles must land in the same wrap
    /// range as the expectation: (0, 350, 0) and (0, -10, 0) are the same turn yet 360 apart here.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual) =>
        Assert.True(Vector3.Distance(expected, actual) < 0.01f, "expected " + expected + ", was " + actual);

    /// <summary>
    /// The MainCamera tag is what makes Camera.main return this camera, which the billboard test
    /// then uses to turn it.
    /// </summary>
    public static Camera MainCamera(Quaternion rotation)
    {
        var camera = new GameObject("Main Camera").AddComponent<Camera>();
        camera.tag = "MainCamera";
        camera.transform.rotation = rotation;
        return camera;
    }

    // A new object with components, held inactive while the test sets its fields, as a scene would load it.
    public static GameObject Inactive(string name, params Type[] components)
    {
        var go = new GameObject(name);
        // Deactivating before AddComponent matters: a component added to an inactive object gets
        // no Awake until the object is activated, so fields set in between are in place when Awake
        // runs.
        go.SetActive(false);
        foreach (var type in components) go.AddComponent(type);
        return go;
    }
}

public class ComponentTests
{
    /// <summary>
    /// Records in Awake the value setting has at that moment: 0 if Awake ran before anyone set it,
    /// the set value if after, and -1 if Awake never ran.
    /// </summary>
    public class Probe : MonoBehaviour
    {
        public int setting;
        public int seenInAwake = -1;
        void Awake() => seenInAwake = setting;
    }

    [Fact]
    public void Billboard_CopiesTheRenderingCameraWithPitchFlattenedAndRollFixed()
    {
        Parts.Clean();
        Parts.MainCamera(Quaternion.Euler(35, 20, 0));
        var billboard = new GameObject("Sign", typeof(MeshRenderer)).AddComponent<Billboard>();
        billboard.rotatePitch = false;
        billboard.roll = 10;
        StandIn.Step();
        Parts.Near(new Vector3(0, 20, 10), billboard.transform.eulerAngles);

        // With the renderer disabled, the camera's turn to yaw 90 must not reach the sign, so it
        // keeps (0, 20, 10): the billboard only follows while rendered.
        billboard.GetComponent<Renderer>().enabled = false;
        Camera.main.transform.rotation = Quaternion.Euler(0, 90, 0);
        StandIn.Step();
        Parts.Near(new Vector3(0, 20, 10), billboard.transform.eulerAngles);
    }

    [Fact]
    public void DynamicLine_FeedsThePointsIntoTheLineEachRender()
    {
        Parts.Clean();
        var line = new GameObject("Line", typeof(LineRenderer)).AddComponent<DynamicLine>();
        var a = new GameObject("A").transform;
        var b = new GameObject("B").transform;
        a.position = new Vector3(1, 2, 3);
        line.points = new[] { a, b, null };
        StandIn.Step();
        b.position = new Vector3(4, 0, 0);
        StandIn.Step();
        var renderer = line.GetComponent<LineRenderer>();
        Assert.Equal(3, renderer.positionCount);
        Parts.Near(a.position, renderer.GetPosition(0));
        Parts.Near(b.position, renderer.GetPosition(1));
        Parts.Near(Vector3.zero, renderer.GetPosition(2));
    }

    [Fact]
    public void TinyLod_PicksTheMeshOfTheDistanceBandAndHidesBeyondSight()
    {
        Parts.Clean();
        Parts.MainCamera(Quaternion.identity);
        var go = new GameObject("Tree", typeof(MeshFilter), typeof(MeshRenderer));
        var meshes = new[] { new Mesh(), new Mesh(), new Mesh() };
        go.AddComponent<TinyLod>().meshes = meshes;
        var filter = go.GetComponent<MeshFilter>();
        go.transform.position = new Vector3(0, 0, 150);
        StandIn.Step();
        Assert.Same(meshes[1], filter.sharedMesh);
        go.transform.position = new Vector3(0, 0, 450);
        StandIn.Step();
        Assert.Same(meshes[2], filter.sharedMesh);
        go.transform.position = new Vector3(0, 0, 600);
        StandIn.Step();
        Assert.Null(filter.sharedMesh);
    }

    [Fact]
    public void PrefabSpawner_ReplacesItselfOrSpawnsAtItsChosenOrigins()
    {
        Parts.Clean();
        var prefab = StandIn.CreateAsset("Lamp").transform;
        var street = new GameObject("Street").transform;
        var go = Parts.Inactive("Spawner", typeof(PrefabSpawner));
        go.transform.SetParent(street);
        go.transform.position = new Vector3(2, 0, 3);
        go.transform.localScale = new Vector3(2, 2, 2);
        var spawner = go.GetComponent<PrefabSpawner>();
        spawner.prefab = prefab;
        spawner.prefabList = new[] { prefab };
        spawner.replace = true;
        Assert.Null(spawner.Spawn(1));
        go.SetActive(true);
        StandIn.Step();

        // A destroyed Unity object converts to false, so this checks that the spawner is gone, and
        // childCount 1 shows it no longer sits under the street.
        Assert.False(go);
        var lamp = street.GetChild(0);
        Assert.Equal(1, street.childCount);
        // Unity names a clone after its source followed by (Clone).
        Assert.Equal("Lamp(Clone)", lamp.name);
        Parts.Near(new Vector3(2, 0, 3), lamp.position);
        Parts.Near(new Vector3(2, 2, 2), lamp.localScale);

        prefab.rotation = Quaternion.Euler(0, 90, 0);
        var holder = new GameObject("Holder").transform;
        holder.position = new Vector3(0, 0, 9);
        holder.localScale = new Vector3(2, 2, 2);
        var manual = new GameObject("Manual").AddComponent<PrefabSpawner>();
        manual.prefab = prefab;
        manual.spawnTransform = holder;
        manual.setSparent = true;
        // Original is expected to keep the prefab's own rotation (0, 90, 0). lossyScale 4 is the
        // holder's 2 times a local scale of 2, so the clone also takes a local scale of 2 under
        // the holder.
        manual.rotation = PrefabSpawner.TransformType.Original;
        var tree = manual.Spawn();
        Assert.Same(holder, tree.parent);
        Parts.Near(holder.position, tree.position);
        Parts.Near(new Vector3(0, 90, 0), tree.eulerAngles);
        Parts.Near(new Vector3(4, 4, 4), tree.lossyScale);
    }

    [Fact]
    public void ParticleSystemExtended_PushesParticlesOutOfSpheresAndBouncesThem()
    {
        Parts.Clean();
        var system = new GameObject("Sparks").AddComponent<ParticleSystem>();
        var collision = system.collision;
        collision.enabled = true;
        collision.radiusScale = 0.5f;
        collision.bounce = 2f;
        var sphere = new GameObject("Ball").AddComponent<SphereCollider>();
        sphere.radius = 1;
        sphere.transform.position = new Vector3(0, 1, 0);
        system.SetParticles(new[] {
            new ParticleSystem.Particle { position = new Vector3(0.5f, 1, 0) },
            new ParticleSystem.Particle { position = new Vector3(5, 0, 0) } }, 2);
        system.gameObject.AddComponent<ParticleSystemExtended>().sphereColliders.Add(sphere);
        StandIn.Step();

        var particles = new ParticleSystem.Particle[2];
        // GetParticles returns the count it copied, which must still be 2: the push removes no
        // particle.
        Assert.Equal(2, system.GetParticles(particles));
        Parts.Near(new Vector3(1.5f, 1, 0), particles[0].position);
        Parts.Near(new Vector3(2, 0, 0), particles[0].velocity);
        Parts.Near(new Vector3(5, 0, 0), particles[1].position);
    }

    [Fact]
    public void GameEffect_DisablesAfterItsLifetimeAndGetsItFullAgainOnReenable()
    {
        Parts.Clean();
        var effect = new GameObject("Smoke").AddComponent<GameEffect>();
        effect.destroyMethod = GameEffect.DestroyMethod.Disable;
        effect.particleSystems = new[] { effect.gameObject.AddComponent<ParticleSystem>() };
        effect.SetParticleColor(Color.red);
        Assert.Equal(Color.red, effect.particleSystems[0].main.startColor.color);
        StandIn.Wait(0.9f);
        Assert.True(effect.gameObject.activeSelf);
        StandIn.Wait(0.2f);
        Assert.False(effect.gameObject.activeSelf);

        // Re-enabling must restart the timer, since the object lives another full 0.9 s. Switching
        // to Destroy near the end shows the method is read when the time runs out, not when it
        // starts.
        effect.gameObject.SetActive(true);
        StandIn.Wait(0.9f);
        Assert.True(effect.gameObject.activeSelf);
        effect.destroyMethod = GameEffect.DestroyMethod.Destroy;
        StandIn.Wait(0.2f);
        Assert.False(effect);
    }

    [Fact]
    public void DestroyAfterTime_CountsScaledOrUnscaledTime()
    {
        Parts.Clean();
        var scaled = new GameObject("Scaled").AddComponent<DestroyAfterTime>();
        var unscaled = new GameObject("Unscaled").AddComponent<DestroyAfterTime>();
        unscaled.useUnscaledTime = true;
        Time.timeScale = 0;
        StandIn.Wait(1.1f);
        Assert.True(scaled);
        Assert.False(unscaled);
    }

    /// <summary>
    /// A contact at x on the ground plane, with its normal pointing up.
    /// </summary>
    static ContactPoint Contact(float x) => new ContactPoint(new Vector3(x, 0, 0), Vector3.up);

    [Fact]
    public void ExtendedRigidbody_PlaysTheFirstMatchingFeedbackOncePerCollision()
    {
        Parts.Clean();
        var go = Parts.Inactive("Crate", typeof(Rigidbody), typeof(ExtendedRigidbody));
        var crate = go.GetComponent<ExtendedRigidbody>();
        crate.sleeping = true;
        crate.maxAngularVelocity = 30;
        var spark = StandIn.CreateAsset("Spark", typeof(GameEffect)).GetComponent<GameEffect>();
        var none = new GameEffect[0];
        crate.collisionSets = new[] {
            new ExtendedRigidbody.CollisionFeedback { minImpact = 5, maxImpact = 50, sounds = new AudioClip[0], effectPrefabs = none },
            new ExtendedRigidbody.CollisionFeedback { sounds = new[] { new AudioClip() }, volume = 0.5f, effectPrefabs = new[] { spark },
                vibrationType = ExtendedRigidbody.ImpactVibration.Small },
            new ExtendedRigidbody.CollisionFeedback { maxImpact = 0, sounds = new AudioClip[0], effectPrefabs = new[] { spark } } };
        go.SetActive(true);
        Assert.True(crate.body.IsSleeping());
        Assert.Equal(30, crate.body.maxAngularVelocity);

        // Impact 3 is below the first set's minImpact 5, so the second set plays: volume 0.5 times
        // 3 gives 1.5, a spark appears at the first contact (1, 0, 0), and one Small vibration
        // follows. Single proves that neither the second contact nor the third set adds another
        // effect.
        go.SendMessage("OnCollisionEnter", new Collision(null, new Vector3(3, 0, 0), Contact(1), Contact(2)));
        Assert.Equal(1.5f, UnityEngine.Object.FindObjectOfType<GameSound>().volume);
        Parts.Near(new Vector3(1, 0, 0), UnityEngine.Object.FindObjectsOfType<GameEffect>().Single().transform.position);
        Assert.Equal(1, StandIn.vibrations);
    }

    [Fact]
    public void AdvancedRigidbody_TintsTheEffectWithTheCarColour()
    {
        Parts.Clean();
        var go = Parts.Inactive("Car", typeof(Rigidbody), typeof(VehicleSkin), typeof(AdvancedRigidbody));
        go.GetComponent<VehicleSkin>().color = Color.red;
        var spark = StandIn.CreateAsset("Spark", typeof(GameEffect), typeof(ParticleSystem)).GetComponent<GameEffect>();
        spark.particleSystems = new[] { spark.GetComponent<ParticleSystem>() };
        var car = go.GetComponent<AdvancedRigidbody>();
        car.collisionSets = new[] { new AdvancedRigidbody.CollisionFeedback { minImpact = 1, sounds = new[] { new AudioClip() }, effects = new[] { spark } } };
        go.SetActive(true);

        // A collision of 0.5 along z is below minImpact 1 and spawns nothing. One of 4 plays a
        // sound at volume 4 and spawns a spark tinted with the VehicleSkin's red.
        go.SendMessage("OnCollisionEnter", new Collision(null, new Vector3(0, 0, 0.5f), Contact(1)));
        Assert.Null(UnityEngine.Object.FindObjectOfType<GameEffect>());
        go.SendMessage("OnCollisionEnter", new Collision(null, new Vector3(0, 0, 4), Contact(1)));
        Assert.Equal(4f, UnityEngine.Object.FindObjectOfType<GameSound>().volume);
        var effect = UnityEngine.Object.FindObjectOfType<GameEffect>();
        Assert.Equal(Color.red, effect.particleSystems[0].main.startColor.color);
        // The clone's particle system must differ from the asset's, so the tint lands on the
        // clone's own system.
        Assert.NotSame(spark.particleSystems[0], effect.particleSystems[0]);
    }

    [Fact]
    public void GOInstantiate_SetsTheCloneUpBeforeItsAwake()
    {
        Parts.Clean();
        var source = new GameObject("Source").AddComponent<Probe>();
        // seenInAwake 7 proves the callback ran before the clone's Awake, and both objects ending
        // active shows the source is left active.
        var clone = Rennotra.Misc.GO.Instantiate(source, p => p.setting = 7);
        Assert.Equal(7, clone.seenInAwake);
        Assert.True(clone.gameObject.activeSelf);
        Assert.True(source.gameObject.activeSelf);
    }

    [Fact]
    public void RandAndCurves_GiveTheirPromisedRangesAndShapes()
    {
        Parts.Clean();
        // InitState fixes the global generator. The picks must be a permutation of 0 to 4, the
        // same for a repeat call with the same arguments, and null when 6 are asked of 5.
        UnityEngine.Random.InitState(3);
        var picks = Rand.GetRandomIndexes(5, 5, 0, 42);
        Assert.Equal(Enumerable.Range(0, 5), picks.OrderBy(i => i));
        Assert.Equal(picks, Rand.GetRandomIndexes(5, 5, 0, 42));
        Assert.Null(Rand.GetRandomIndexes(6, 5));
        for (int i = 0; i < 50; i++)
        {
            // A box of size (2, 4, 6) is centred on the origin, so each axis stays within half its
            // size: 1, 2 and 3.
            var p = Rand.RandomInsideBox(new Vector3(2, 4, 6));
            Assert.True(Mathf.Abs(p.x) <= 1 && Mathf.Abs(p.y) <= 2 && Mathf.Abs(p.z) <= 3);
        }
        // Curve checks to 3 decimals: the straight curve gives 1 at 0.3, the linear one returns
        // its input, and the smooth one lies below 0.2 at 0.25 but gives exactly 0.5 at the
        // middle.
        Assert.Equal(1f, Curves.CreateStraightCurve().Evaluate(0.3f), 3);
        Assert.Equal(0.25f, Curves.CreateLinearCurve().Evaluate(0.25f), 3);
        var smooth = Curves.CreateSmoothCurve();
        Assert.True(smooth.Evaluate(0.25f) < 0.2f);
        Assert.Equal(0.5f, smooth.Evaluate(0.5f), 3);
    }

    [Fact]
    public void Prefs_KeepSettingsDoublesAndDates()
    {
        Parts.Clean();
        // Save, then overwrite, then load: the false values must come back, while music and Audio
        // read true.
        Rennotra.Prefs.soundEnabled = Vibration.isEnabled = false;
        Rennotra.Prefs.SaveGameSettings();
        Rennotra.Prefs.soundEnabled = Vibration.isEnabled = true;
        Rennotra.Prefs.LoadGameSettings();
        Assert.False(Rennotra.Prefs.soundEnabled || Vibration.isEnabled);
        Assert.True(Rennotra.Prefs.musicEnabled && Audio.enabled);

        // 0.1 + 0.2 is 0.30000000000000004, which a float cannot hold, so exact equality means the
        // value round-trips at double precision, which PlayerPrefs' float setter alone could not
        // give.
        Rennotra.Prefs.SetDouble("money", 0.1 + 0.2);
        Assert.Equal(0.1 + 0.2, Rennotra.Prefs.GetDouble("money"));
        var now = DateTime.Now;
        // The time is stored as the string of DateTime.ToBinary, which TimeFromBinary must turn
        // back into the same instant.
        PlayerPrefs.SetString("last", now.ToBinary().ToString());
        Assert.Equal(now, Rennotra.Prefs.TimeFromBinary("last"));
    }

    [Fact]
    public void MobileUtility_AsksTheDeviceForEachSocialAppsPackage()
    {
        Parts.Clean();
        // All checks are expected to be false. The log must hold exactly four native calls, two
        // Facebook packages then Twitter then Instagram, and TargetExists with an empty name adds
        // none.
        Assert.False(MobileUtility.CheckFacebook() || MobileUtility.CheckTwitter() || MobileUtility.CheckInstagram());
        Assert.False(AndroidUtility.TargetExists(""));
        Assert.Equal(new[] { "com.facebook.katana", "com.facebook.lite", "com.twitter.android", "com.instagram.android" }
            .Select(p => "CallStatic: com.yasirkula.unity.NativeShare.TargetExists(, " + p + ", )"), StandIn.logLines);
    }

    [Fact]
    public void NativePopups_LogsTheButtonPressedOnlyWhileEnabled()
    {
        Parts.Clean();
        var popups = new GameObject("Popups").AddComponent<NativePopups>();
        // Each completion is logged in its own wording. After the component is disabled, a
        // completion must log nothing, so the count stays 3.
        IOSDialog.Complete(MessageState.YES);
        IOSRateUsPopUp.Complete(MessageState.REMIND);
        IOSMessage.Complete(MessageState.OK);
        Assert.Equal(new[] { "Yes button pressed", "Remind Button pressed", "Ok button Clicked" }, StandIn.logLines);
        popups.enabled = false;
        IOSDialog.Complete(MessageState.NO);
        Assert.Equal(3, StandIn.logLines.Count);
    }
}
