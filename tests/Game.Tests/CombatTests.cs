/*
 * Exercises the player's combat behaviours frame by frame: sword combo and charge, the summoned
 * light sword, planted swords and their links, the bow and its cameras, lock-on, hit detectors,
 * damage, death and revival, and the boss grab and mount. Each class builds a player with
 * CombatScene.Build, optionally wiring extra parts in its configure callback before the first
 * frames run, then steers it with buttons, triggers and the stick. Many checks read or write
 * PlayMaker FSM variables and the static PlayerConst and Fsm.EventData, which persist between
 * steps, so an assert has to follow the step that set the value. Private fields are filled through
 * SetField or reflection.
 */
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;
using Xunit;
using static PlayerScene;

/// Sword, light sword, bow, lock-on, hits, damage and death, run through the game's behaviours on the player.
public class CombatTests : FrameTest
{
    /// <summary>
    /// Joins distinct exceptions into the failure message, so an exception repeated every frame
    /// shows once.
    /// </summary>
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    /// <summary>
    /// Builds the floor and the combat player, then runs 0.3 s so the player settles before any
    /// input; `configure` reaches the rig before that first run.
    /// </summary>
    static PlayerRig Player(System.Action<PlayerRig> configure = null)
    {
        Floor();
        var rig = CombatScene.Build(default, configure);
        RunFor(0.3f);
        return rig;
    }

    static void Press(string button, float hold = 0.1f) { Button(button, true); RunFor(hold); Button(button, false); }
    /// <summary>
    /// Steps one frame at a time until `done` holds or `seconds` of game time pass; it never fails
    /// on timeout, so the assert after it decides.
    /// </summary>
    static void StepUntil(System.Func<bool> done, float seconds = 3f) { float end = Time.time + seconds; while (!done() && Time.time < end) Engine.Step(); }
    /// <summary>
    /// Writes the energy FSM's int variable and returns the written value, since the body is an
    /// assignment expression.
    /// </summary>
    static int Energy(PlayerRig rig, int value) => rig.Energy.FsmVariables.GetFsmInt("当前能量").Value = value;

    [Fact]
    public void TheSwordComboOpensTheHitBoxAndChainsTheSecondSwingOnAFreshPress()
    {
        var rig = Player();
        // HasSword is set directly, so the combo starts without a summon.
        rig.Pgva.HasSword = true;
        bool touched = false;
        Press("XButton");
        // The hit box is only up for part of the swing, so activeSelf is sampled on each of 20
        // frames and OR-ed together instead of checked once afterwards.
        for (int i = 0; i < 20; i++) { Engine.Step(); touched |= rig.Pgva.TouchAttackObject.activeSelf; }
        Assert.True(rig.InState("Attack1"), rig.Current);
        Assert.Equal(8, rig.PlayerState);
        // The second Press releases and presses X again while Attack1 plays, and this new press
        // must chain into Attack2.
        Press("XButton");
        RunFor(0.4f);
        NoExceptions();
        Assert.True(touched);
        Assert.True(rig.InState("Attack2"), rig.Current);
    }

    [Fact]
    public void HoldingXChargesAndTheReleaseSpendsTheSword()
    {
        var rig = Player();
        rig.Pgva.HasSword = true;
        // X is held rather than pressed; the charge is seen once StoreBegin is reached and the
        // store light shows.
        Button("XButton", true);
        StepUntil(() => rig.InState("StoreBegin"));
        Assert.True(rig.Pgva.StoreLight.activeSelf);
        RunFor(0.7f);
        // After 0.7 s more of holding, the second vibrator entry is on; releasing X then reaches
        // StoreEnd within half a second, fires the stored attack and uses up the sword.
        Assert.True(rig.Pgva.VibratorGather[1].activeSelf);
        Button("XButton", false);
        StepUntil(() => rig.InState("StoreEnd"), 0.5f);
        NoExceptions();
        Assert.True(rig.Pgva.StoreAttack.activeSelf);
        Assert.False(rig.Pgva.HasSword);
        Assert.False(rig.Pgva.PlayerSword.gameObject.activeSelf);
    }

    [Fact]
    public void PressingYWithEnoughEnergySummonsTheLightSwordAndGlowsTheArmOverASecond()
    {
        var rig = Player();
        RunFor(1f);
        Energy(rig, 10);
        // The sword is hidden first, so its reappearance can only come from the summon.
        rig.Pgva.PlayerSword.gameObject.SetActive(false);
        Press("YButton");
        RunFor(0.4f);
        // Material1 is a private field of ArmShineControl and is read by reflection; its
        // renderer's first material carries the emission colour.
        var arm = ((Transform)typeof(ArmShineControl).GetField("Material1", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(rig.Pgva.ArmShineControl)).GetComponent<Renderer>();
        float glow = arm.materials[0].GetColor("_EmissionColor").r;
        // Read 0.5 s after the press, the glow's red channel must be part way up its ramp, between
        // 0.1 and 1.1.
        Assert.InRange(glow, 0.1f, 1.1f);
        StepUntil(() => rig.Pgva.HasSword, 2f);
        NoExceptions();
        Assert.True(rig.Pgva.HasSword);
        Assert.True(rig.Pgva.PlayerSword.gameObject.activeSelf);
        Assert.True(rig.Pgva.PlayerSwordLineDetect.gameObject.activeSelf);
        Assert.Equal("光剑减能", rig.Energy.ActiveStateName);
    }

    [Fact]
    public void WithoutEnoughEnergyTheSummonLoosensAndNoSwordAppears()
    {
        var rig = Player();
        // With 4 energy instead of 10, Y must produce no sword; the energy FSM stays Idle and the
        // WriteHand layer weight returns to 0.
        Energy(rig, 4);
        Press("YButton");
        RunFor(1.5f);
        NoExceptions();
        Assert.False(rig.Pgva.HasSword);
        Assert.Equal("Idle", rig.Energy.ActiveStateName);
        Assert.Equal(0f, rig.Animator.GetLayerWeight((int)PlayerConst.PlayerLayer.WriteHand));
    }
}

public class CombatPlantTests : FrameTest
{
    /// <summary>
    /// Builds an armed player with no configure callback after a 0.3 s settle.
    /// </summary>
    static PlayerRig Armed()
    {
        Floor();
        var rig = CombatScene.Build();
        RunFor(0.3f);
        rig.Pgva.HasSword = true;
        return rig;
    }
    /// <summary>
    /// Single fails the test unless exactly one FSM of that name exists in the scene.
    /// </summary>
    static PlayMakerFSM PlantedFsm() => Object.FindObjectsOfType<PlayMakerFSM>().Single(f => f.FsmName == "爆炸光剑");

    [Fact]
    public void YInFrontOfAWallPlantsAPooledSwordInItAndTellsTheWall()
    {
        // The block is 0.2 m deep and centred at z 0.8, so its face sits at 0.7 in front of the
        // player.
        var wall = Ground(new Vector3(0, 2, 0.8f), new Vector3(2, 2, 0.2f), 0, "Wall");
        // Gives the wall an FSM with a Stick state, so the planted sword's notice to the wall
        // shows as that state becoming active.
        CombatScene.Receiver(wall, "FSM", "Stick");
        var rig = Armed();
        Button("YButton", true); RunFor(0.1f); Button("YButton", false);
        RunFor(0.9f);
        var sword = PlantedFsm();
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.Equal("ColliderSelect", sword.ActiveStateName);
        // The planted sword's FSM sits in ColliderSelect with the front flag set, knows the player
        // agent, and its anchor object is parented to the wall.
        Assert.True(sword.FsmVariables.GetFsmBool("可插面前").Value);
        Assert.Same(rig.Agent, sword.FsmVariables.GetFsmGameObject("GamePlayer").Value);
        Assert.Same(wall.transform, sword.FsmVariables.GetFsmGameObject("定位点").Value.transform.parent);
        Assert.Equal("Stick", wall.FindFSM("FSM").ActiveStateName);
        Assert.False(rig.Pgva.HasSword);
        // HasSword false and a single FastenSwordGather entry mean the held sword became the one
        // planted, and the player is back in state 1.
        Assert.Single(rig.Pgva.FastenSwordGather);
        Assert.Equal(1, rig.PlayerState);
    }

    [Fact]
    public void WithNoWallTheSwordGoesDownAndTheFsmGetsTheDownFlag()
    {
        var rig = Armed();
        Button("YButton", true); RunFor(0.1f); Button("YButton", false);
        RunFor(0.9f);
        var sword = PlantedFsm();
        // With nothing in front the attack state is 4, the FSM gets the down flag instead of the
        // front one, and the sword is parented at the second stick position.
        Assert.Equal(4, rig.Animator.GetInteger("AttackState"));
        Assert.True(sword.FsmVariables.GetFsmBool("可插脚下").Value);
        Assert.False(sword.FsmVariables.GetFsmBool("可插面前").Value);
        Assert.True(Vector3.Distance(rig.Pgva.StickSwordPositions[1].position, sword.transform.parent.position) < 0.01f);
    }

    [Fact]
    public void PlantedSwordsAreLinkedByTheirSpanningTreeAndEachLinkIsDrawn()
    {
        var rig = Armed();
        // Swords are taken straight from the pool at chosen places, skipping the Y press.
        var pool = Const.getPool(CombatScene.SwordPrefab);
        GameObject Sword(float x) => pool.FastInstantiate(new Vector3(x, 0, 2), Quaternion.identity);
        var a = Sword(0); var b = Sword(3); var c = Sword(1);
        RunFor(0.1f);
        var links = PlayerConst.LinePointArray.Where(l => l != null).Select(l => (l.LineStartPoint.transform.parent.gameObject, l.LineEndPoint.transform.parent.gameObject)).ToArray();
        // At x 0, 3 and 1 the pairwise distances are a–c 1, c–b 2 and a–b 3, so the minimum
        // spanning tree keeps a–c and c–b and drops a–b, listed in that order.
        Assert.Equal(new[] { (a, c), (c, b) }, links);
        // The array holds 29 entries in all, most of them null, which is why the links above are
        // filtered for null.
        Assert.Equal(29, PlayerConst.LinePointArray.Count);
        var draw = rig.Pgva.LineRenderers[0];
        Assert.True(draw.gameObject.activeSelf);
        var line = draw.GetComponent<LineRenderer>();
        // The first renderer draws the a–c link and ends at c's place, (1, 0, 2).
        Assert.Equal(new Vector3(1, 0, 2), line.GetPosition(1));
        // The expected width works out to 0.01 + (1 - 0.198) × 0.03 ≈ 0.0341, compared to four
        // places.
        Assert.Equal(0.01f + (1 - 1 / 5.05f) * 0.03f, line.widthMultiplier, 4);
        // Only two links exist, so the third renderer stays off.
        Assert.False(rig.Pgva.LineRenderers[2].gameObject.activeSelf);
    }

    [Fact]
    public void EachSwordPastTheTwentiethDetonatesTheOldest()
    {
        var rig = Armed();
        var pool = Const.getPool(CombatScene.SwordPrefab);
        // Twenty-two swords against a cap of twenty leaves 22 - 20 = 2 over, so the two oldest,
        // swords[0] and swords[1], must be in Destruct while the gather holds 20.
        var swords = Enumerable.Range(0, 22).Select(i => pool.FastInstantiate(new Vector3(i * 0.3f, 0, 2), Quaternion.identity)).ToArray();
        Assert.Equal("Destruct", swords[0].transform.Find("SwordDetect").gameObject.FindFSM("爆炸光剑").ActiveStateName);
        Assert.Equal("Destruct", swords[1].transform.Find("SwordDetect").gameObject.FindFSM("爆炸光剑").ActiveStateName);
        Assert.Equal(20, rig.Pgva.FastenSwordGather.Count);
    }
}

public class CombatBowTests : FrameTest
{
    [Fact]
    public void HoldingAndReleasingTheLeftTriggerDrawsAnArrowAndShootsItAtTheAimPoint()
    {
        Floor();
        // The target block is 1 m deep and centred at z 10.5, so its face sits at z 10, where the
        // aim point is expected.
        Ground(new Vector3(0, 3, 10.5f), new Vector3(4, 3, 1), 0, "Target");
        var rig = CombatScene.Build();
        RunFor(0.3f);
        rig.Energy.FsmVariables.GetFsmInt("当前能量").Value = 10;
        Trigger("LeftTriggerAxis", 1);
        RunFor(0.6f);
        // After 0.6 s on the trigger the bow may still be starting or may already be detecting, so
        // either state passes.
        Assert.True(rig.InState("ArcheryBegin") || rig.InState("ArcheryDetect"), rig.Current);
        Assert.True(rig.Pgva.PlayerBow.gameObject.activeSelf);
        // The static ArrowFSM is captured now because shooting clears it.
        var arrow = PlayerGlobalVariableAgent.ArrowFSM;
        Assert.NotNull(arrow);
        RunFor(0.7f);
        Trigger("LeftTriggerAxis", 0);
        RunFor(0.2f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        // After release the arrow FSM is in the firing state named here, the energy FSM has moved
        // to its spending state, and the arrow's target object is the AimPoint on the target face
        // at z 10.
        Assert.Equal("发射", arrow.ActiveStateName);
        Assert.Equal("光箭减能", rig.Energy.ActiveStateName);
        var aim = arrow.FsmVariables.GetFsmGameObject("目标点").Value;
        Assert.Equal("AimPoint", aim.name);
        Assert.Equal(10f, aim.transform.position.z, 3);
        Assert.Null(PlayerGlobalVariableAgent.ArrowFSM);
        RunFor(0.6f);
        // 0.6 s after the shot the bow is put away and the player is Idle again.
        Assert.False(rig.Pgva.PlayerBow.gameObject.activeSelf);
        Assert.True(rig.InState("Idle"), rig.Current);
    }
    [Fact]
    public void DrawingTheBowSwapsToTheShootCameraAndPuttingItAwayBlendsBack()
    {
        Floor();
        GameObject look = null, shoot = null;
        // The camera rig gets a look and a shoot virtual camera plus a brain with a 0.5 s default
        // blend, so the swap can be watched; the shoot camera starts inactive.
        var rig = CombatScene.Build(default, r =>
        {
            r.CameraRig.name = "Camera";
            var tp = r.CameraRig.GetComponent<ThirdPersonCamera>();
            tp.lookPlayerCamera = look = Child(r.CameraRig, "LookCam");
            look.AddComponent<Cinemachine.CinemachineVirtualCamera>();
            tp.shootCamera = shoot = Off(r.CameraRig, "ShootCam");
            shoot.AddComponent<Cinemachine.CinemachineVirtualCamera>();
            r.CameraRig.transform.Find("Main Camera").gameObject.AddComponent<Cinemachine.CinemachineBrain>().m_DefaultBlend.m_Time = 0.5f;
        });
        // The tracker is built on an inactive object and its fields are filled before activation,
        // so its start-up code already sees the player and offsets.
        var trackerGo = new GameObject("Tracker");
        trackerGo.SetActive(false);
        var tracker = trackerGo.AddComponent<PlayerTracker>();
        tracker.player = rig.Root; tracker.shootOffset = new Vector3(0.5f, 0, 0); tracker.lerpSpeed = 10;
        trackerGo.SetActive(true);
        RunFor(0.3f);
        rig.Energy.FsmVariables.GetFsmInt("当前能量").Value = 10;
        Trigger("LeftTriggerAxis", 1);
        RunFor(0.2f);
        Assert.True(PlayerConst.rIsArcheryState);
        Assert.True(shoot.activeSelf);
        Assert.False(look.activeSelf);
        Assert.Same(rig.Root.transform, trackerGo.transform.parent);
        // Once archery starts the tracker is parented to the player root; its x of 0.5 is the
        // shootOffset set above.
        Assert.Equal(new Vector3(0.5f, 1.6f, 0), trackerGo.transform.localPosition);
        Trigger("LeftTriggerAxis", 0);
        // One second after release is past the 0.5 s blend, and by then the look camera is back on
        // and the shoot camera off.
        RunFor(1f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.False(PlayerConst.rIsArcheryState);
        Assert.True(look.activeSelf);
        Assert.False(shoot.activeSelf);
    }

    static GameObject Off(GameObject parent, string name) { var g = Child(parent, name); g.SetActive(false); return g; }
}

public class CombatLockTests : FrameTest
{
    [Fact]
    public void TheLeftTriggerLocksTheClosestEnemyAndLosingItEndsTheLock()
    {
        Floor();
        // The near enemy stands 3 m away along +x; the far one at (-4, 0, -0.5) is √16.25 ≈ 4.03 m
        // away, so the lock must pick the near one.
        var enemy = CombatScene.Enemy(new Vector3(3, 0, 0));
        var far = CombatScene.Enemy(new Vector3(-4, 0, -0.5f), "Far");
        var rig = CombatScene.Build();
        RunFor(0.3f);
        rig.Pgva.HasSword = true;
        Assert.Equal(2, rig.Pgva.EnemyGroup.Count);
        // A sword swing is pressed first, then a short left-trigger pull, after which the lock
        // must already be on.
        Button("XButton", true); RunFor(0.1f); Button("XButton", false);
        Trigger("LeftTriggerAxis", 1); RunFor(0.1f); Trigger("LeftTriggerAxis", 0);
        Assert.True(rig.Pgva.LockState);
        // The lock records the enemy's Body child, not its root.
        Assert.Same(enemy.transform.Find("Body").gameObject, rig.Pgva.ClosedEnemy.gameObject);
        RunFor(1.2f);
        Assert.True(rig.InState("LockIdle"), rig.Current);
        Assert.Equal(15, rig.PlayerState);
        // After 1.2 s the player has turned to face +x, toward the locked enemy.
        Assert.True(Vector3.Angle(rig.Root.transform.forward, Vector3.right) < 1f);
        // Both enemies vanish so no other target can take over; within 0.2 s the lock ends, Idle
        // resumes and IdleLeg reads 1.
        enemy.SetActive(false); far.SetActive(false);
        RunFor(0.2f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.False(rig.Pgva.LockState);
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(1f, rig.Animator.GetFloat("IdleLeg"));
    }
}

public class CombatHitTests : FrameTest
{
    /// <summary>
    /// The using block disposes the scope from Engine.BuildingAssets once the object exists; the
    /// hit test's Single lookup of EnemySpark needs the template itself to stay out of the scene
    /// search.
    /// </summary>
    static GameObject Prefab(string name) { using (Engine.BuildingAssets()) return new GameObject(name); }
    static GameObject Off(GameObject parent, string name) { var g = Child(parent, name); g.SetActive(false); return g; }
    /// <summary>
    /// The trigger sphere of the given radius is added before the detector, so the detector is
    /// created on an object that already has its collider.
    /// </summary>
    static T Trigger<T>(GameObject go, float radius) where T : Component
    {
        var s = go.AddComponent<SphereCollider>(); s.isTrigger = true; s.radius = radius;
        return go.AddComponent<T>();
    }

    /// The effect table of the sword's hit box: enemies (and their kinds) get one spark, everything else another.
    static ParticleGenerator Sparks(GameObject go)
    {
        // Enemy identity is listed before Default, and the sword test expects only EnemySpark for
        // a hit on an enemy.
        var g = go.AddComponent<ParticleGenerator>();
        g.assignedParticles = new[]
        {
            new ParticleGenerator.ParticleAssigner { identity = CombatScene.Identity<ObjectIdentity.Enemy>(), particle = Prefab("EnemySpark") },
            new ParticleGenerator.ParticleAssigner { identity = CombatScene.Identity<ObjectIdentity.Default>(), particle = Prefab("Spark") },
        };
        return g;
    }

    [Fact]
    public void TheSwingsHitBoxSendsTheHitToTheEnemyRootWithItsDataAndSparksByIdentity()
    {
        Floor();
        // The enemy at z 1.2 falls inside the hit box's 0.5 m sphere, which is placed at z 0.8 and
        // reaches to z 1.3.
        var enemy = CombatScene.Enemy(new Vector3(0, 0, 1.2f));
        var rig = CombatScene.Build(default, r =>
        {
            var box = r.Pgva.TouchAttackObject;
            box.transform.localPosition = new Vector3(0, 1, 0.8f);
            var d = Trigger<SwordAttackDetect>(box, 0.5f);
            // The detector's private fields are filled by SetField; the vibrator and camera shake
            // start inactive so their switching on can be seen.
            SetField(d, "SpecialEffectsPlayPoint", box);
            SetField(d, "Vibrator", Off(box, "Vibrator"));
            SetField(d, "CamShake", Off(box, "CamShake"));
            SetField(d, "ParticleGenerator", Sparks(box));
        });
        RunFor(0.3f);
        rig.Pgva.HasSword = true;
        Button("XButton", true); RunFor(0.1f); Button("XButton", false);
        RunFor(0.3f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.Equal("hitaction", enemy.FindFSM("FSM").ActiveStateName);
        // Fsm.EventData holds the last event data sent, so right after the swing it carries the
        // sword's hit string and the player root as sender.
        Assert.Equal("被砍", Fsm.EventData.StringData);
        Assert.Same(rig.Root, Fsm.EventData.GameObjectData);
        Assert.True(rig.Pgva.TouchAttackObject.transform.Find("Vibrator").gameObject.activeSelf);
        var spark = Object.FindObjectsOfType<Transform>().Single(t => t.name == "EnemySpark");
        // The spark keeps identity rotation, and no plain Spark appears, because the target's
        // identity matched the enemy entry.
        Assert.Equal(Quaternion.identity, spark.rotation);
        Assert.Empty(Object.FindObjectsOfType<Transform>().Where(t => t.name == "Spark"));
    }

    [Fact]
    public void BlastsArrowsAndSealsRouteTheirHitsToTheRightFsm()
    {
        Floor();
        var rig = CombatScene.Build();
        // A ConstHelper is placed in Const.helper before any of the three detectors run.
        Const.helper = new GameObject("Const").AddComponent<ConstHelper>();
        RunFor(0.2f);
        // The blast: to the enemy root, not the body it touched.
        var enemy = CombatScene.Enemy(new Vector3(10, 0, 0));
        // The halo starts inactive, gets its fields, and is switched on only after the player has
        // moved next to the enemy.
        var halo = Off(rig.Agent, "Halo");
        var blast = Trigger<SwordHaloDetect>(halo, 3f);
        SetField(blast, "BombParticle", Prefab("Bomb"));
        SetField(blast, "Vibrator", Off(halo, "V")); SetField(blast, "CamShake", Off(halo, "C"));
        SetField(blast, "SwordExplode", Child(halo, "Boom").AddComponent<AkEvent>());
        // At (10, 0, 1) the player is 1 m from the enemy at (10, 0, 0), well inside the 3 m blast
        // sphere.
        rig.Root.transform.position = new Vector3(10, 0, 1);
        halo.SetActive(true);
        RunFor(0.1f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.Equal("hitaction", enemy.FindFSM("FSM").ActiveStateName);
        // The blast reaches the enemy's root FSM with its own string, and exactly one Bomb
        // particle is spawned.
        Assert.Equal("被炸", Fsm.EventData.StringData);
        Assert.Single(Object.FindObjectsOfType<Transform>().Where(t => t.name == "Bomb"));

        // The arrow: enemy, then obstacle.
        var target = CombatScene.Enemy(new Vector3(-10, 0, 0), "Target");
        var arrow = new GameObject("Arrow");
        // A kinematic rigidbody lets the trigger contacts register while the arrow is moved only
        // by setting its position.
        arrow.AddComponent<Rigidbody>().isKinematic = true;
        var fly = Trigger<ArrowFlyDetect>(arrow, 0.1f);
        // The arrow's receiver FSM has one state per kind of hit, so the state it ends in shows
        // which event was sent; the variable added next receives the object struck.
        var arrowFsm = CombatScene.Receiver(arrow, "光箭检测", "射到敌人", "射到道具", "射到剑", "射到障碍物");
        arrowFsm.FsmVariables.AddVariable(new FsmGameObject("被射物体"));
        SetField(fly, "ArrowFlyFSM", arrowFsm);
        arrow.transform.position = new Vector3(-10, 1, 0);
        RunFor(0.1f);
        Assert.Equal("射到敌人", arrowFsm.ActiveStateName);
        // The arrow's hit is recorded as the enemy's Body child.
        Assert.Same(target.transform.Find("Body").gameObject, arrowFsm.FsmVariables.GetFsmGameObject("被射物体").Value);
        // Moved away from every enemy to just below ground level, the arrow must report an
        // obstacle instead.
        arrow.transform.position = new Vector3(0, -0.05f, -20);
        RunFor(0.1f);
        Assert.Equal("射到障碍物", arrowFsm.ActiveStateName);

        // The seal: every frame while the enemy stays inside, with the countdown.
        var sealedOne = CombatScene.Enemy(new Vector3(20, 0, 0), "Sealed");
        var body = sealedOne.transform.Find("Body").gameObject;
        // Here the Body, not the root, gets the receiving FSM, so the seal's event has to reach
        // the body.
        CombatScene.Receiver(body, "FSM", "hitaction");
        var seal = new GameObject("Seal");
        // The seal is built inactive, with its FSM countdown at 0.25 and an empty enemy list, then
        // switched on over the enemy at (20, 0, 0).
        seal.SetActive(false);
        seal.AddComponent<Rigidbody>().isKinematic = true;
        seal.transform.position = new Vector3(20, 0, 0);
        seal.AddComponent<PlayMakerFSM>().FsmVariables.AddVariable(new FsmFloat("倒计时百分比") { Value = 0.25f });
        SetField(Trigger<SilencerDetect>(seal, 2f), "EnemyGroup", new System.Collections.Generic.List<GameObject>());
        seal.SetActive(true);
        RunFor(0.1f);
        Assert.Equal("hitaction", body.FindFSM("FSM").ActiveStateName);
        Assert.Equal("被定", Fsm.EventData.StringData);
        // The seal's event carries its own string and the countdown fraction 0.25 as float data.
        Assert.Equal(0.25f, Fsm.EventData.FloatData);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
    }
}

public class CombatDamageTests : FrameTest
{
    /// <summary>
    /// Adds a player hit detector on a new child of the agent, wired to the health FSM and given
    /// vibrator and camera-shake objects; it is internal so other test classes can use it.
    /// </summary>
    internal static PlayerBeHitDetect Hurt(PlayerRig rig)
    {
        var go = Child(rig.Agent, "BeHit");
        var d = go.AddComponent<PlayerBeHitDetect>();
        SetField(d, "HitDetect", rig.Health);
        SetField(d, "Vibrator", Child(go, "V")); SetField(d, "CamShake", Child(go, "C"));
        return d;
    }
    static float Blood(PlayerRig rig) => rig.Health.FsmVariables.GetFsmFloat("curBlood").Value;
    static void NoExceptions() => Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));

    [Fact]
    public void AHitCostsItsCategorysBloodThenAFatalOneKillsAndTheRevivalStandsThePlayerUp()
    {
        Floor();
        PlayerBeHitDetect hit = null;
        Renderer body = null;
        var rig = CombatScene.Build(default, r =>
        {
            hit = Hurt(r);
            var hint = Child(r.Agent, "Hint");
            body = hint.AddComponent<MeshRenderer>();
            body.material = new Material(Shader.Find("Standard"));
            SetField(hint.AddComponent<PlayerBeHitHint>(), "BodyPart", new[] { body.transform });
        });
        RunFor(1.6f);
        // Two hits of different enemy categories arrive in the same frame, and the blood after
        // both must be exactly 92.
        hit.BeEnemyHitCateGoryJudge(hit.closeHack, Vector3.back);
        hit.BeEnemyHitCateGoryJudge(hit.giantDash, Vector3.back);
        Assert.Equal(92f, Blood(rig));
        // Two steps let the animator enter Beaten, switch the first vibrator on and tint the
        // hint's body material blue.
        Engine.Step(2);
        Assert.True(rig.InState("Beaten"), rig.Current);
        Assert.True(rig.Pgva.VibratorGather[0].activeSelf);
        Assert.Equal(new Color(0, 0, 1, 0), body.materials[0].GetColor("_fujiacolor"));
        RunFor(1f);
        // A second later the player is back in Idle with DieState 0.
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(0, rig.Animator.GetInteger("DieState"));

        RunFor(0.6f);
        // Blood is cut to 5 so the far-missile hit is fatal and sets IsDead at once.
        rig.Health.FsmVariables.GetFsmFloat("curBlood").Value = 5;
        hit.BeEnemyHitCateGoryJudge(hit.farMissile, Vector3.back);
        Assert.True(rig.Health.FsmVariables.GetFsmBool("IsDead").Value);
        RunFor(1.5f);
        Assert.True(rig.InState("Die"), rig.Current);
        Assert.Equal(5, rig.PlayerState);
        // Death stops the animator, which is why the revival must set its speed back to 1 before
        // triggering Revive.
        Assert.Equal(0f, rig.Animator.speed);
        Assert.True(PlayerConst.rPlayerHasDead);

        // The health FSM revives: blood back, the animator running, the revival played.
        rig.Health.FsmVariables.GetFsmFloat("curBlood").Value = 100;
        rig.Animator.speed = 1;
        rig.Animator.SetTrigger("Revive");
        RunFor(1.2f);
        NoExceptions();
        Assert.True(rig.InState("Idle"), rig.Current);
        Assert.Equal(1, rig.PlayerState);
        // Standing again clears the static dead flag.
        Assert.False(PlayerConst.rPlayerHasDead);
    }

    [Fact]
    public void TrapsWebsFallsRegenerationAndTheConsolesInvincibility()
    {
        Floor();
        PlayerBeHitDetect hit = null;
        var rig = CombatScene.Build(default, r => hit = Hurt(r));
        // Limit and blood both at 200 leave room to see the costs and the later refill.
        rig.Health.FsmVariables.GetFsmFloat("BloodUpLimit").Value = 200;
        rig.Health.FsmVariables.GetFsmFloat("curBlood").Value = 200;
        RunFor(1.6f);
        // A spike trap opens the same invincibility window as every other impact.
        hit.BeItemHitCateGoryJudge(hit.spineTrap, Vector3.zero);
        hit.BeItemHitCateGoryJudge(hit.spineTrap, Vector3.zero);
        // With the second spike landing inside the first one's window, one cost comes off: 200
        // down to 101.
        Assert.Equal(101f, Blood(rig));
        // Cutting the web keeps the player's yaw as a unit rotation.
        rig.Root.transform.rotation = Quaternion.Euler(0, 90, 0);
        hit.BeSpiderHitCateGoryJudge(hit.cutBreak, Vector3.zero);
        // A yaw-only rotation has x and z at 0, so w² + y² = 1 shows a unit quaternion about y; at
        // 90° both w and y are √0.5.
        Assert.Equal(1f, rig.Root.transform.rotation.w * rig.Root.transform.rotation.w + rig.Root.transform.rotation.y * rig.Root.transform.rotation.y, 4);
        Assert.True(Vector3.Angle(rig.Root.transform.forward, Vector3.right) < 1f);

        // Falling into the kill volume marks the fall.
        var pit = new GameObject("Pit");
        // The pit's default-size trigger box is centred 0.5 m up, so it spans the player standing
        // on the floor from the next frame on.
        pit.transform.position = new Vector3(0, 0.5f, 0);
        var box = pit.AddComponent<BoxCollider>(); box.isTrigger = true;
        SetField(pit.AddComponent<PlayerDeadDetect>(), "HitDetect", rig.Health);
        RunFor(0.1f);
        Assert.True(rig.Health.FsmVariables.GetFsmBool("IsFall").Value);

        // Regeneration: one point per interval, never past the limit.
        var regen = Child(rig.Agent, "Regen").AddComponent<PlayerRestoreBlood>();
        // At one point per 0.1 s, 0.35 s adds about three points to 101, hence the 103–104 range
        // that allows for frame timing.
        regen.RestoreOneBloodTime = 0.1f;
        SetField(regen, "HitDetect", rig.Health);
        RunFor(0.35f);
        Assert.InRange(Blood(rig), 103f, 104f);

        // The console's invincible mode refills the health every half second.
        ConsoleCommands.InitAllCommands();
        // Both console commands must report success; while the mode is on, blood set to 10 is back
        // at the 200 limit within 0.55 s.
        Assert.True(DevConsole.Console.Run("invincibleModeOn"));
        rig.Health.FsmVariables.GetFsmFloat("curBlood").Value = 10;
        RunFor(0.55f);
        Assert.Equal(200f, Blood(rig));
        Assert.True(DevConsole.Console.Run("invincibleModeOff"));
        // After the mode is turned off the energy object is still active.
        Assert.True(rig.Energy.gameObject.activeSelf);
        NoExceptions();
    }
}

public class CombatBossTests : FrameTest
{
    /// What the boss scene offers the player: a seat (an interactable) whose player position is given.
    class Seat : MonoBehaviour, IInteractiveObject
    {
        public Transform Pos; public Object Sender;
        public InteractiveType getInteractiveType() => InteractiveType.DelayedButton;
        public bool isReceivingInput() => true;
        public void act(Object sender) => Sender = sender;
        public Transform getPlayerPos() => Pos;
    }

    static PlayerRig Rig()
    {
        Floor();
        var rig = CombatScene.Build(default, r =>
        {
            // The states are added to the rig's base layer with the boss controllers as
            // behaviours; exit-time transitions run Throw2 into Fall into FallDown, which returns
            // to Idle on OnGround, and CompoundBegin into CompoundEnd.
            var throw2 = r.AddState(r.Base, "Throw2", "Attack", 0.5f, 0f, false, typeof(AttackControlThrow2));
            var fall = r.AddState(r.Base, "Fall", "Attack", 0.3f, 0f, false, typeof(AttactControlFall));
            var down = r.AddState(r.Base, "FallDown", "Air", 1f, 0f, true, typeof(AttackControlFallDown));
            var t = r.Link(throw2, fall); t.hasExitTime = true;
            t = r.Link(fall, down); t.hasExitTime = true;
            r.Link(down, r.State("Idle"), "OnGround");
            var begin = r.AddState(r.Base, "CompoundBegin", "Compound", 0.5f, 0f, false, typeof(CompoundBeginControl));
            var end = r.AddState(r.Base, "CompoundEnd", "Compound", 0.5f, 0f, false, typeof(CompoundEndControl));
            t = r.Link(begin, end); t.hasExitTime = true;
        });
        RunFor(0.3f);
        return rig;
    }

    [Fact]
    public void TheBlackBossGrabsThePlayerToItsChestAndDropsHimBackToTheGround()
    {
        var rig = Rig();
        var boss = new GameObject("BlackBoss") { tag = "BlackBoss" };
        var chest = Child(boss, "Chest");
        chest.transform.position = new Vector3(0, 3, 2);
        // The target point sits 0.5 m above the chest at y 3, so the player is held at y 3.5.
        Child(chest, "TargetTransform").transform.localPosition = new Vector3(0, 0.5f, 0);
        CombatScene.Receiver(boss, "关键骨骼").FsmVariables.AddVariable(new HutongGames.PlayMaker.FsmGameObject("Chest") { Value = chest });
        var seat = new GameObject("Hold").AddComponent<Seat>();
        PlayerConst.InteractiveObject = seat;
        rig.Root.transform.rotation = Quaternion.Euler(0, 90, 0);
        // Physics is switched off and Throw2 is played directly to start the grab.
        rig.Pgva.setPhysicsEnabled(false);
        rig.Animator.Play("Throw2");
        Engine.Step(2);
        // Two steps in, the player root is parented to the chest and turned to face +x.
        Assert.Same(chest.transform, rig.Root.transform.parent);
        Assert.True(Vector3.Angle(rig.Root.transform.forward, Vector3.right) < 1f);
        StepUntil(() => rig.InState("Fall"));
        // By Fall the seat's act has been called, the player is unparented and starts from the 3 +
        // 0.5 = 3.5 m hold height.
        Assert.NotNull(seat.Sender);
        Assert.Null(rig.Root.transform.parent);
        Assert.Equal(3.5f, rig.Root.transform.position.y, 2);
        StepUntil(() => rig.InState("Idle"), 4f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.True(rig.InState("Idle"), rig.Current);
        // He ends in Idle, back on the ground within half a metre.
        Assert.InRange(rig.Root.transform.position.y, -0.01f, 0.5f);
    }

    [Fact]
    public void TheCompoundTurnsTheWhiteBossIntoTheFlyingMountThePlayerSteers()
    {
        var rig = Rig();
        var white = new GameObject("WhiteBoss") { tag = "WhiteBoss" };
        // The white boss stays inactive while its components and fields are set, so their Awake
        // and OnEnable run only on activation, with everything assigned.
        white.SetActive(false);
        var anim = white.AddComponent<Animator>();
        // Built in code with float speed and angle, an attack trigger, a Transform state carrying
        // the boss's transform controller, and a looping Fly state tagged Locomotion that
        // Transform leads into on exit time.
        var c = new UnityEditor.Animations.AnimatorController();
        foreach (var n in new[] { "speed", "angle" }) c.AddParameter(n, AnimatorControllerParameterType.Float);
        c.AddParameter("attack", AnimatorControllerParameterType.Trigger);
        c.AddLayer("Base");
        var shift = c.layers[0].stateMachine.AddState("Transform");
        // The Transform clip's average speed of 2 along z over its 1 s length matches the 2 m
        // forward the boss is expected to have moved once it flies.
        shift.motion = new AnimationClip { length = 1f, averageSpeed = new Vector3(0, 0, 2) };
        shift.AddStateMachineBehaviour<WhiteBossTransformControl>();
        var fly = c.layers[0].stateMachine.AddState("Fly");
        fly.tag = "Locomotion"; fly.motion = new AnimationClip { length = 1f, isLooping = true };
        var t = shift.AddTransition(fly); t.hasExitTime = true;
        anim.runtimeAnimatorController = c;
        var body = white.AddComponent<Rigidbody>(); body.useGravity = false;
        var ctl = white.AddComponent<PlayerWhiteBossControl>();
        // The controller starts disabled; reaching CompoundEnd must enable it.
        ctl.enabled = false;
        ctl.AttackDtect = Child(white, "Attack");
        foreach (var (f, v) in new[] { ("UpSpeed", 20f), ("DownSpeed", 20f), ("ForwardSpeed", 4f), ("RotationSpeed", 360f), ("Gravity", 1f) }) SetField(ctl, f, v);
        SetField(ctl, "FlyUpParticle", white.AddComponent<ParticleSystem>());
        SetField(ctl, "FlyFastParticle", Child(white, "Fast").AddComponent<ParticleSystem>());
        // These AkEvent fields are public, so plain reflection sets them, each to an AkEvent on
        // its own child.
        foreach (var f in new[] { "AkFly", "AkAccelerate", "AkRise", "AkSlash", "AkCrashLand" }) typeof(PlayerWhiteBossControl).GetField(f).SetValue(ctl, Child(white, f).AddComponent<AkEvent>());
        // The seat sits under Spine, Saddle and PlayerPos and is its own player position.
        var seat = Child(Child(Child(white, "Spine"), "Saddle"), "PlayerPos").AddComponent<Seat>();
        seat.Pos = seat.transform;
        white.SetActive(true);
        PlayerConst.InteractiveObject = seat;

        rig.Animator.Play("CompoundBegin");
        Engine.Step(2);
        // Footsteps are switched off as soon as the compound starts.
        Assert.False(rig.Pgva.Footsteps.activeSelf);
        StepUntil(() => rig.InState("CompoundEnd"));
        Assert.True(ctl.enabled);
        RunFor(1.2f);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Fly"));
        Assert.Equal(2f, white.transform.position.z, 1);

        // A held with the stick up must make the mount rise and move forward, raise speed above
        // 0.3 and post AkRise, whose playing ID then differs from 0, while the player stays in
        // state 1.
        Button("AButton", true);
        Stick(0, 1);
        RunFor(0.5f);
        Assert.True(Engine.Exceptions.Count == 0, string.Join("\n", Engine.Exceptions.Select(e => e.ToString()).Distinct()));
        Assert.True(body.velocity.y > 1f);
        Assert.True(body.velocity.z > 0.5f);
        Assert.True(anim.GetFloat("speed") > 0.3f);
        Assert.NotEqual(0u, ((AkEvent)typeof(PlayerWhiteBossControl).GetField("AkRise").GetValue(ctl)).playingId);
        Assert.Equal(1, rig.PlayerState);
    }

    /// <summary>
    /// The same stepping loop as CombatTests uses; it never fails by itself.
    /// </summary>
    static void StepUntil(System.Func<bool> done, float seconds = 3f) { float end = Time.time + seconds; while (!done() && Time.time < end) Engine.Step(); }
}
