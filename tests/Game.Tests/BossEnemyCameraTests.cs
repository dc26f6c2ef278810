/*
 * Drives the boss, enemy, camera and idle-timer behaviour through scenes built with the
 * BossEnemyCameraScene helpers, advancing time with Engine.Step and RunFor and then asserting on
 * the game objects' state. Music states are read back with State(group), which yields the index
 * passed to the music object's state table, or -1 when the group was never posted. Each test ends
 * by asserting that Engine.Exceptions is empty, so any error the game code throws during the run
 * fails the test even when the other assertions pass.
 */
using BehaviorDesigner.Runtime;
using Cinemachine;
using Pathfinding;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static AiCameraFlowScene;
using static BossEnemyCameraScene;

/// The bosses, the enemies' glue and combat music, the third-person camera, scripted shots and the idle timer, each
/// run through the game's own classes by the frame loop.
public class BossEnemyCameraTests : FrameTest
{
    [Fact]
    public void FlyingBossTurnsTowardThePlayerAtThirteenDegreesASecondAndSinksIntoTheDeadZoneAndBack()
    {
        // The player stands 20 units along +x at the boss's height, so it is on the boss's right,
        // and a turn toward it ends at a yaw of 90 degrees.
        var player = new GameObject("Player");
        player.transform.position = new Vector3(20, 10, 0);
        Const.player = player;
        var root = new GameObject("BossRoot").transform;
        var boss = Child(root, "Boss", new Vector3(0, 10, 0)).gameObject;
        var animator = boss.AddComponent<Animator>();
        var control = boss.AddComponent<BossSkyIdleControl>();
        var range = Flags(boss, "Range", "inRange");
        var deadZone = Flags(boss, "DeadZone", "inDeadZone");
        // Up is at the boss's own height (y 10) and Down is at y 2, the two heights the sinking
        // half of the test moves between.
        Set(control, "UpPoint", Child(root, "Up", new Vector3(0, 10, 0)));
        Set(control, "DownPoint", Child(root, "Down", new Vector3(0, 2, 0)));
        Set(control, "BossAnimator", animator);
        Set(control, "RangeDetectFSM", range);
        Set(control, "DeadZoneFSM", deadZone);
        // One step lets the control component wake with its fields set before the clip event
        // methods are called by hand.
        Engine.Step();

        // The idle clip's event: the player is out of range on the boss's right.
        control.ToSkyVIdle();
        Engine.Step();
        Assert.True(animator.GetBool("right"));
        control.ToSkyMove();
        // At 13 degrees a second, 3.5 s gives 45.5 degrees, inside the 43–48 window; after 4 s
        // more the raw figure of 97.5 must be held at the player's bearing of 90.
        RunFor(3.5f);
        Assert.InRange(root.eulerAngles.y, 43f, 48f);
        RunFor(4f);
        Assert.Equal(90f, root.eulerAngles.y, 0);
        // Once the range flag is set, the animator is expected to get "stop", and the horizontal
        // idle event is then expected to raise "end".
        Flag(range, "inRange").Value = true;
        Engine.Step();
        Assert.True(animator.GetBool("stop"));
        control.ToSkyHIdle();
        Engine.Step();
        Assert.True(animator.GetBool("end"));

        // The earlier "end" trigger is cleared so that the assertion after the sink sees one set
        // by the descent itself.
        animator.ResetTrigger("end");
        control.ToSkyVIdle();
        Flag(deadZone, "inDeadZone").Value = true;
        RunFor(1f);
        Assert.True(animator.GetBool("down"));
        // Halfway through the 8-unit drop from 10 to 2, the boss is at 5 after one second and
        // reaches Down after the second.
        Assert.Equal(5f, boss.transform.position.y, 0);
        RunFor(1f);
        Assert.Equal(2f, boss.transform.position.y);
        Assert.True(animator.GetBool("end"));
        Flag(deadZone, "inDeadZone").Value = false;
        // Clearing the dead-zone flag sends the boss back up, to Up's height of 10, within two
        // seconds.
        RunFor(2f);
        Assert.True(animator.GetBool("up"));
        Assert.Equal(10f, boss.transform.position.y);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BossBarFillsPerPhaseTrailsItsDamageSwitchesTheFightMusicAndHidesWithInputOff()
    {
        // Music is posted the fight states that the damage steps below read back through
        // State(BossGroup).
        Music();
        var agent = Agent(new GameObject("Player"));
        var bar = HealthBar();
        var group = bar.GetComponent<CanvasGroup>();
        Engine.Step();
        // Before any boss data is set, the bar starts hidden on its first frame.
        Assert.False(bar.gameObject.activeSelf);

        BossHealthBar.SetBossName("Golem");
        BossHealthBar.SetChapterName("Forest");
        BossHealthBar.SetPhaseHealth(40);
        Engine.Step();
        Assert.True(bar.gameObject.activeSelf);
        Assert.Equal(1f, group.alpha);
        Assert.Equal("Golem", bar.TMPBossNameShadow.text);
        // The chapter name is expected between two copies of this sprite tag, one on each side.
        const string dot = "<sprite name=\"point\" tint=1>";
        Assert.Equal(dot + "Forest" + dot, bar.TMPChapterName.text);

        BossHealthBar.Damage(10);
        // The bar appears to be split into three phase thirds: 30 of the 40 phase points left
        // fills 30/40 of one third, which is 30/120, added to the two thirds still ahead, for
        // about 0.9167. The transition mask covers the rest.
        Assert.Equal(2f / 3 + 30f / 120, bar.HP.fillAmount, 4);
        Assert.Equal(1 - bar.HP.fillAmount, bar.HPTransitionMask.fillAmount, 4);
        RunFor(1f);
        // One second after the hit, the trail is still 0.03 to 0.05 above the HP fill; by 2.1 s it
        // has caught up.
        Assert.InRange(bar.HPTransition.fillAmount, bar.HP.fillAmount + 0.03f, bar.HP.fillAmount + 0.05f);
        RunFor(1.1f);
        Assert.Equal(bar.HP.fillAmount, bar.HPTransition.fillAmount, 4);

        // The remaining 30 points end the phase. The boss state moves to index 3 (BossFight2) and
        // the fill drops to exactly 2/3.
        BossHealthBar.Damage(30);
        Assert.Equal(3, State(BossGroup));
        Assert.Equal(2f / 3, bar.HP.fillAmount, 4);
        BossHealthBar.SetPhaseHealth(20);
        // Damage of 25 against a 20-point phase overshoots by 5. The fill lands on exactly 1/3
        // with nothing carried past it, and the state becomes index 4 (BossFight3).
        BossHealthBar.Damage(25);
        Assert.Equal(4, State(BossGroup));
        Assert.Equal(1f / 3, bar.HP.fillAmount, 4);

        // With player input disabled, the bar's canvas group fades to alpha 0 within one step, and
        // the bar stays active.
        agent.SetDisableInput(true);
        Engine.Step();
        Assert.Equal(0f, group.alpha);
        // Loading any scene, even additively, is expected to hide the bar and refill HP to 1.
        SceneManager.LoadScene("Arena", LoadSceneMode.Additive);
        Engine.Step();
        Assert.False(bar.gameObject.activeSelf);
        Assert.Equal(1f, bar.HP.fillAmount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BossFightHintKeepsTheFirstInstanceWhenADuplicateGoes()
    {
        var first = new GameObject("Hint").AddComponent<BossFightHint>();
        var second = new GameObject("Hint2").AddComponent<BossFightHint>();
        Assert.Same(first, BossFightHint.instance);
        // Destroying the duplicate must leave the first instance registered; only destroying that
        // first one clears the static reference.
        Object.Destroy(second.gameObject);
        Engine.Step();
        Assert.Same(first, BossFightHint.instance);
        Object.Destroy(first.gameObject);
        Engine.Step();
        Assert.Null(BossFightHint.instance);
    }

    /// The chapter "Forest" with its music state keeper and three enemies, loaded beside a scene holding a fourth.
    static (SceneEnemyState state, BehaviorTree[] enemies) Forest()
    {
        // The Director scene holds the music object and a warnable "Visitor" enemy that does not
        // belong to the chapter.
        Engine.RegisterScene("Director", () => { Music(); Enemy("Visitor", Vector3.zero); });
        Engine.LoadFirstScene("Director");
        SceneEnemyState state = null;
        var enemies = new BehaviorTree[3];
        Engine.RegisterScene("Forest", () =>
        {
            state = new GameObject("SceneEnemyState").AddComponent<SceneEnemyState>();
            enemies[0] = Enemy("Wolf", new Vector3(5, 0, 0));
            enemies[1] = Enemy("Bear", new Vector3(-5, 0, 0));
            enemies[2] = Enemy("BatSleeper", new Vector3(0, 0, 5));
            // Bear gets a second tree named "Legs", so Forest holds four trees on three enemies.
            var legs = enemies[1].gameObject.AddComponent<BehaviorTree>();
            legs.BehaviorName = "Legs";
        });
        SceneManager.LoadScene("Forest", LoadSceneMode.Additive);
        // Two steps let the additive load finish and the state keeper start before the tests read
        // it.
        Engine.Step(2);
        return (state, enemies);
    }

    [Fact]
    public void CombatMusicFollowsTheWarnedEnemiesOfTheChapterAndFallsBackToAmbientThreeSecondsAfter()
    {
        var (state, enemies) = Forest();
        Warn(GameObject.Find("Visitor").GetComponent<BehaviorTree>(), 1, false);
        // The keeper lists three trees, which the test takes as Forest's three "Brain" trees:
        // Visitor's and Bear's "Legs" tree are left out.
        Assert.Equal(3, state.allBehaviorTrees.Count);
        RunFor(1f);
        // Visitor's full warning posts no stage state at all, so the group still reads -1.
        Assert.Equal(-1, State(StageGroup));

        // A warning level of 0.5 without chasing is enough to post StageFighting (index 2) within
        // half a second.
        Warn(enemies[0], 0.5f, false);
        RunFor(0.5f);
        Assert.Equal(2, State(StageGroup));
        Warn(enemies[0], 0.5f, true);
        RunFor(2.5f);
        // While the wolf is still warned and chasing, the music stays fighting at 3 s and reads
        // StageAmbient (index 1) by 4 s.
        Assert.Equal(2, State(StageGroup));
        RunFor(1f);
        Assert.Equal(1, State(StageGroup));

        Warn(enemies[1], 1, true);
        RunFor(0.5f);
        Assert.Equal(2, State(StageGroup));
        // Disabling Bear's tree drops it from the warned set, and ambient returns within 3.5 s.
        enemies[1].DisableBehavior();
        RunFor(3.5f);
        Assert.Equal(1, State(StageGroup));

        // Deactivating the keeper posts StageNone (index 0) at once, with no frame stepped.
        state.gameObject.SetActive(false);
        Assert.Equal(0, State(StageGroup));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void KillRecordCountsTheChaptersEnemiesButSleepersAndEnemyStateKeepsADeathFromItsFsm()
    {
        CollectionData.instance = new CollectionData();
        HandleData.instance = new HandleData();
        // Only scenes named here count for the kill record, which makes Forest the scene being
        // checked.
        Collections.mMonsterScenes = new[] { "Forest" };
        var (_, enemies) = Forest();
        var dead = Flag(enemies[0].GetComponent<PlayMakerFSM>(), "IsDead");
        dead.Value = true;
        // With the wolf alone dead, neither the alive nor the dead dictionary gains an entry for
        // Forest.
        SceneEnemyState.CheckAllDead();
        Assert.Empty(CollectionData.instance.levelMonstersDic_Alive);
        Assert.Empty(CollectionData.instance.levelMonstersDic_Die);

        Flag(enemies[1].GetComponent<PlayMakerFSM>(), "IsDead").Value = true;
        // Once Bear is dead too, Forest is recorded as all dead even though BatSleeper's flag is
        // still false, which is the sleeper exclusion the test name refers to.
        SceneEnemyState.CheckAllDead();
        Assert.True(CollectionData.instance.levelMonstersDic_Die["Forest"]);
        Assert.Empty(CollectionData.instance.levelMonstersDic_Alive);

        // Wolf's EnemyState picks up the true IsDead flag from its FSM.
        var wolfState = enemies[0].gameObject.AddComponent<EnemyState>();
        wolfState.fsm = enemies[0].GetComponent<PlayMakerFSM>();
        // Bear's EnemyState starts already dead while its FSM flag reads false; the death is
        // expected to survive the step.
        var loaded = enemies[1].gameObject.AddComponent<EnemyState>();
        loaded.fsm = enemies[1].GetComponent<PlayMakerFSM>();
        loaded.isDead = true;
        Flag(loaded.fsm, "IsDead").Value = false;
        Engine.Step();
        Assert.True(wolfState.isDead);
        Assert.True(loaded.isDead);
        Assert.Empty(Engine.Exceptions);
    }

    /// An enemy walking with its RichAI agent, with an avoidance trigger on a child as the prefab holds it.
    static RichAIAgent Walker(string name, Vector3 at, Transform target)
    {
        var brain = Enemy(name, at);
        // Unity reports trigger contacts only when one of the bodies has a Rigidbody; kinematic
        // keeps physics from pushing the enemy.
        brain.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        var agent = brain.gameObject.AddComponent<RichAIAgent>();
        (agent.target, agent.maxSpeed, agent.endReachedDistance, agent.repeatedlySearchPaths) = (target, 2, 0.5f, true);
        // The one-unit trigger sphere on a child is the area EnemyLocalAvoidance watches for
        // another enemy.
        var avoid = Child(brain.transform, "Avoidance");
        var sphere = avoid.gameObject.AddComponent<SphereCollider>();
        (sphere.isTrigger, sphere.radius) = (true, 1);
        avoid.gameObject.AddComponent<EnemyLocalAvoidance>();
        return agent;
    }

    [Fact]
    public void AnEnemyHeadingForTheSpotAnotherHoldsStopsShortAndGoesOnOnceItLeaves()
    {
        var target = new GameObject("Target").transform;
        target.position = new Vector3(0, 0, 10);
        // Holder starts 0.2 from the target, already inside its 0.5 end distance, so it holds the
        // spot from the first frame.
        var holder = Walker("Holder", new Vector3(0, 0, 9.8f), target);
        var comer = Walker("Comer", new Vector3(0, 0, 4), target);
        var avoidance = comer.GetComponentInChildren<EnemyLocalAvoidance>();

        // At speed 2 from z 4, Comer could reach the target well within 4 s. It is expected to
        // report reached while avoiding, stopped short at z 7.5–8.3.
        RunFor(4f);
        Assert.True(holder.TargetReached);
        Assert.True(comer.TargetReached);
        Assert.True(avoidance.isAvoiding);
        Assert.InRange(comer.transform.position.z, 7.5f, 8.3f);

        // Moving Holder away and disabling its agent frees the spot.
        holder.transform.position = new Vector3(30, 0, 0);
        holder.enabled = false;
        RunFor(2f);
        Assert.False(avoidance.isAvoiding);
        // Once avoidance ends, the end distance must read 0.5 again, the value Walker set, and
        // Comer stops near 10 − 0.5.
        Assert.Equal(0.5f, comer.endReachedDistance);
        Assert.InRange(comer.transform.position.z, 9.4f, 9.6f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AScriptedShotTakesTheCameraRunsItsRigAlongItsPathAndGivesItBackWithInputOffMeanwhile()
    {
        Music();
        new GameObject("GameUI");
        Agent(new GameObject("Player"));
        var brain = Brain();
        // The player camera has priority 10 and usage Player. It leaves input on and never
        // finishes on its own, so it is the camera the shot hands back to.
        var playerCam = Shot("PlayerCam", 10, s => (s.usage, s.disableInput, s.disableInputInTransition, s.autoFinish) = (CameraSequencer.Usage.Player, false, false, false));
        // The rig path takes 2 s over three waypoints and the look target's path takes 1 s; both
        // end before the finish delay starts.
        var rig = Spline("Rig", 2, new Vector3(0, 5, 0), new Vector3(5, 5, 0), new Vector3(10, 5, 0));
        var look = Spline("LookTarget", 1, new Vector3(0, 0, 5), new Vector3(0, 0, 10));
        // Priority 20 puts the shot above the player camera once enabled. startOnEnable false
        // leaves it idle until the FSM action starts it.
        var shot = Shot("ShotCam", 20, s =>
        {
            (s.startOnEnable, s.finishDelay, s.usage) = (false, 0.5f, CameraSequencer.Usage.Puzzle);
            (s.hasRig, s.hasMovementPath, s.hasTargetPath) = (true, true, true);
            s.GetComponent<CinemachineVirtualCamera>().Follow = rig.transform;
            s.GetComponent<CinemachineVirtualCamera>().LookAt = look.transform;
        });
        var fsm = new GameObject("Cutscene").AddComponent<PlayMakerFSM>();
        // The FSM waits in "Wait" until the "start shot" event moves it to the state whose action
        // runs the shot.
        fsm.Fsm.AddState("Wait").AddTransition("start shot", "Shot");
        var action = fsm.Fsm.AddState("Shot").AddAction<HutongGames.PlayMaker.Actions.CameraSequencerAction>();
        action.camSeq = shot;
        RunFor(0.2f);
        // Before the event, the shot's virtual camera is off. The brain has gained a
        // CameraNotifier, and the music camera group reads CameraPlayer (index 1).
        Assert.False(shot.cmCam.enabled);
        Assert.NotNull(brain.GetComponent<CameraNotifier>());
        Assert.True(playerCam.running && playerCam.focused);
        Assert.Equal(1, State(CameraGroup));

        fsm.SendEvent("start shot");
        Engine.Step();
        Assert.True(shot.cmCam.enabled);
        Assert.True(shot.running);
        Assert.False(playerCam.running || playerCam.focused);
        Assert.True(Const.GetPlayerDisableInput());
        // Starting the shot stops and unfocuses the player camera, disables input and posts
        // CameraPuzzle (index 2).
        Assert.Equal(2, State(CameraGroup));
        // 2.05 s is just past the rig's 2 s duration, so both objects sit at their last waypoints.
        RunFor(2.05f);
        Assert.Equal(new Vector3(10, 5, 0), rig.transform.position);
        Assert.Equal(new Vector3(0, 0, 10), look.transform.position);
        Assert.True(shot.focused);
        Assert.True(Const.GetPlayerDisableInput());
        Assert.True(shot.cmCam.enabled, "held for its finish delay");
        // After the 0.5 s finish delay, the shot's camera turns off and the player camera runs
        // again. Input is only restored once that camera is focused, 2.1 s later.
        RunFor(0.5f);
        Assert.False(shot.cmCam.enabled);
        Assert.True(playerCam.running);
        Assert.Equal(1, State(CameraGroup));
        RunFor(2.1f);
        Assert.True(playerCam.focused);
        Assert.False(Const.GetPlayerDisableInput());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ThirdPersonCameraFollowsKeepsOutOfWallsOrbitsWithTheStickAndTurnsToTheClosestEnemyAtItsPanningDistance()
    {
        var cam = ThirdPerson(out var player, out var sticks);
        Engine.Step();
        // With the player at the origin, the camera settles at (0, 2, −3).
        Near(new Vector3(0, 2, -3), cam.transform.position);

        player.position = new Vector3(0, 0, 5);
        RunFor(1f);
        // After the player moves to z 5, the camera keeps the same offset one second later.
        Near(new Vector3(0, 2, 2), cam.transform.position);

        // The wall spans z 3.4–3.6, between the camera at z 2 and the follow point at z 5. The
        // camera is expected on the player's side of it, at z 3.55–4.
        var wall = new GameObject("Wall").AddComponent<BoxCollider>();
        wall.size = new Vector3(10, 10, 0.2f);
        wall.center = new Vector3(0, 0, 3.5f);
        Engine.Step(2);
        Assert.InRange(cam.transform.position.z, 3.55f, 4f);
        Object.Destroy(wall.gameObject);

        // Half a second of full right-stick X orbits the camera by 40–60 degrees of yaw.
        Stick(sticks, "RightStickXAxis", 1);
        RunFor(0.5f);
        Stick(sticks, "RightStickXAxis", 0);
        Engine.Step();
        float yaw = Vector3.SignedAngle(Vector3.forward, Facing(cam, player), Vector3.up);
        Assert.InRange(yaw, 40f, 60f);

        var enemy = new GameObject("Enemy").AddComponent<SphereCollider>();
        // The enemy is 10 units to the player's −x side, so facing it past the player means
        // looking along Vector3.left.
        enemy.transform.position = new Vector3(-10, 0, 5);
        Const.playerGlobalVariableAgent.ClosedEnemy = enemy;
        Const.playerGlobalVariableAgent.CameraPanning = 2;
        // JoystickButton9 is the key mapped to "RightStickButton" by ThirdPerson; one pressed
        // frame is expected to switch to the Target state.
        UnityEngine.Input.SetKey(KeyCode.JoystickButton9, true);
        Engine.Step();
        UnityEngine.Input.SetKey(KeyCode.JoystickButton9, false);
        Assert.Equal(ThirdPersonCamera.CamStates.Target, cam.CamState);
        RunFor(3f);
        Assert.True(Vector3.Angle(Vector3.left, Facing(cam, player)) < 1f, "faces the closest enemy past the player");
        var away = cam.transform.position - player.Find("Follow").position;
        away.y = 0;
        Assert.InRange(away.magnitude, 8.5f, 9.05f);

        // Any right-stick Y input drops the Target state back to Free.
        Stick(sticks, "RightStickYAxis", 1);
        Engine.Step();
        Assert.Equal(ThirdPersonCamera.CamStates.Free, cam.CamState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithoutACrosshairTheStickStillOrbitsTheCamera()
    {
        var cam = ThirdPerson(out var player, out var sticks);
        // With both crosshair objects null, the stick must still orbit the camera, and the frame
        // loop must raise no exception.
        GameUI.instance.aimCross = GameUI.instance.aimCrossBG = null;
        Engine.Step();
        Stick(sticks, "RightStickXAxis", 1);
        RunFor(0.5f);
        Stick(sticks, "RightStickXAxis", 0);
        Engine.Step();
        Assert.InRange(Vector3.SignedAngle(Vector3.forward, Facing(cam, player), Vector3.up), 40f, 60f);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void DrawingTheBowHandsTheCrosshairToAnUnblockedTargetAndLockAndBackToFreeSetTheRigAsked()
    {
        var cam = ThirdPerson(out var player, out var sticks);
        // Only layer 9 counts for aiming, and the target sits on layer 9 with the "SwordCollider"
        // tag.
        cam.aimLayerMask = 1 << 9;
        cam.shootAllCollidersMask = ~0;
        var target = new GameObject("Target") { layer = 9, tag = "SwordCollider" }.AddComponent<BoxCollider>();
        target.transform.position = new Vector3(0.3f, 0.36f, 6.86f);
        var cover = new GameObject("Cover").AddComponent<BoxCollider>();
        (cover.center, cover.size) = (new Vector3(0, 1, 3), new Vector3(4, 4, 0.2f));
        Engine.Step();
        var aimCross = GameUI.instance.aimCross;

        PlayerConst.rIsArcheryState = true;
        cam.shootCamera.SetActive(true);
        // Archery state plus an active shoot camera give PullBow within two steps, with both
        // crosshair objects shown.
        Engine.Step(2);
        Assert.Equal(ThirdPersonCamera.CamStates.PullBow, cam.CamState);
        Assert.True(aimCross.activeSelf && GameUI.instance.aimCrossBG.activeSelf);
        // While the cover blocks the line, no aim target is chosen. Disabling the cover lets the
        // target be picked within two steps.
        Assert.Null(cam.aimTarget);
        cover.enabled = false;
        Engine.Step(2);
        Assert.Same(target.gameObject, cam.aimTarget);
        PlayerConst.rIsArcheryState = false;
        Engine.Step();
        Assert.Equal(ThirdPersonCamera.CamStates.Free, cam.CamState);
        Assert.False(aimCross.activeSelf);

        // The player faces +z, so a lock at 90 degrees is expected to look along +x, which is
        // Vector3.right.
        cam.LockCamera(90);
        RunFor(1f);
        Assert.True(Vector3.Angle(Vector3.right, Facing(cam, player)) < 1f, "held at 90 degrees from the player's forward");
        Stick(sticks, "RightStickYAxis", 1);
        Engine.Step();
        Stick(sticks, "RightStickYAxis", 0);
        // After a stick input during the lock, CameraBackToFree returns to Free and to the
        // starting pose of (0, 2, −3).
        cam.CameraBackToFree();
        Engine.Step();
        Assert.Equal(ThirdPersonCamera.CamStates.Free, cam.CamState);
        Near(new Vector3(0, 2, -3), cam.transform.position);
        Assert.Empty(Engine.Exceptions);
    }

    static void StepUntil(System.Func<bool> done)
    {
        // Stepping stops at 1200 frames; the final assert then fails the test if the condition
        // never held.
        for (int i = 0; i < 1200 && !done(); i++) Engine.Step();
        Assert.True(done());
    }

    /// <summary>
    /// A scene counts as playing only when it is active and time runs at normal speed.
    /// </summary>
    static bool Playing(string scene) => SceneManager.GetActiveScene().name == scene && Time.timeScale == 1;

    [Fact]
    public void IdleTimerPlaysTheAttractVideoInTheMenuAndSendsAnIdleChapterBackToTheMenuKeepingItsPlayTime()
    {
        Engine.RegisterScene("SkyWalkerMainMenu", () =>
        {
            new GameObject("SceneOrganizer", typeof(SceneOrganizer));
            new GameObject("SoundBank");
            new GameObject("MenuRoot");
        });
        Steamworks.SteamAPI.StandInRunAsLocalUser("Tester");
        UnityPlayer.Boot();
        // The input utility the input manager reads the mouse through (the host's Director holds none).
        using (Engine.BuildingAssets()) EIU.EasyInputUtility.instance = new GameObject("EasyInputUtility").AddComponent<EIU.EasyInputUtility>();
        (Data.instance, CollectionData.instance, HandleData.instance) = (new Data(), new CollectionData(), new HandleData());
        var settings = BuildSettingsLoader.LoadedSettings;
        (settings.noInputPlayVideo, settings.mainMenuVideoDuration, settings.noInputDuration) = (true, 2, 5);
        var idle = new GameObject("IdleTimer").AddComponent<IdleTimer>();
        // The timer must survive every scene load, because it keeps counting through menu, chapter
        // and menu again.
        Object.DontDestroyOnLoad(idle.gameObject);
        idle.playVideoObjPC = Child(idle.transform, "Video").gameObject;
        idle.playVideoObjPC.SetActive(false);
        StepUntil(() => Playing("SkyWalkerMainMenu"));

        // The video starts between 1.9 and 2.1 s. While it plays, MenuRoot is gone and SoundBank
        // stays active.
        RunFor(1.9f);
        Assert.False(idle.playVideoObjPC.activeSelf);
        RunFor(0.2f);
        Assert.True(idle.playVideoObjPC.activeSelf);
        Assert.False(GameObject.Find("MenuRoot") != null);
        Assert.True(GameObject.Find("SoundBank").activeSelf);

        // Two frames of mouse movement stop the video, and the menu is rebuilt.
        UnityEngine.Input.SetAxis("Mouse X", 1);
        Engine.Step(2);
        UnityEngine.Input.SetAxis("Mouse X", 0);
        Assert.False(idle.playVideoObjPC.activeSelf);
        StepUntil(() => Playing("SkyWalkerMainMenu") && GameObject.Find("MenuRoot") != null);

        Const.director.loadScene("Prologue");
        StepUntil(() => Playing("Prologue"));
        CollectionData.instance.ScenesInfosDic["Prologue"].playTime = 100;
        // The 42 s of this run is added to the stored 100, giving 142. The total is expected to be
        // saved to collect.sav when the idle return fires between 4.9 and 5.1 s.
        Timer.playTime = 42;
        RunFor(4.9f);
        Assert.Equal("Prologue", SceneManager.GetActiveScene().name);
        RunFor(0.2f);
        var prologue = CollectionData.instance.ScenesInfosDic["Prologue"];
        Assert.Equal(42f, prologue.thisPlayTime);
        Assert.Equal(142f, prologue.playTime);
        Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dataDir, "collect.sav")));
        StepUntil(() => Playing("SkyWalkerMainMenu"));
        Assert.Empty(Engine.Exceptions);
    }
}
