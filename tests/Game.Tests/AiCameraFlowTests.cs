using UnityEngine;
using Xunit;
using static AiCameraFlowScene;

/// The dolphin, spider and bosses, enemy AI glue, the cameras, game flow and the idle and play timers, each run
/// through the game's own classes by the frame loop.
public class AiCameraFlowTests : FrameTest
{
    [Fact]
    public void DolphinWakesOnLandWalksToTheJumpPointAndLeapsIntoTheWater()
    {
        Input(("XButton", KeyCode.X));
        LayerMask.SetLayerName(4, "Water");
        var water = new GameObject("Sea") { layer = 4 }.AddComponent<BoxCollider>();
        water.size = new Vector3(20, 1, 20);
        water.center = new Vector3(11, -0.5f, 0);
        var player = new GameObject("Player").transform;
        player.position = new Vector3(0, 0, -3);
        var dolphin = Dolphin(DolphinStateType.Land, player, Vector3.zero, new Vector3(0, 0, 20));
        dolphin.GetComponent<Animator>().runtimeAnimatorController = DolphinController();
        var land = dolphin.GetComponent<DolphinLandState>();
        var jumpPoint = new GameObject("JumpPoint").transform;
        jumpPoint.position = new Vector3(0, 0, 3);
        jumpPoint.rotation = Quaternion.Euler(0, 90, 0);
        Set(land, "jumpPoint", jumpPoint);
        Set(land, "forceValue", 4f);
        // The stand-in physics has no ground to stand on: the body keeps its height as it would on the beach.
        dolphin.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionY;
        Set(land, "wakeUpRadius", 5f);
        Set(land, "checkWaterOffsetHip", 0.5f);
        Set(land, "checkWaterDistance", 1f);
        Set(land, "linearSpeedWeightInAnim", AnimationCurve.Linear(0, 1, 1, 1));
        Engine.Step();

        Assert.False(dolphin.IsInWater());
        Assert.False(dolphin.CanWakeUp(new Vector3(0, 0, -6)));
        Assert.True(dolphin.CanWakeUp(player.position));
        dolphin.WakeUp();
        RunFor(0.6f);
        Assert.Equal(new Vector3(0, 0, 3), dolphin.transform.position);
        for (int i = 0; i < 150 && !dolphin.IsInWater(); i++) Engine.Step();

        Assert.Empty(Engine.Exceptions);
        Assert.True(dolphin.IsInWater());
        Assert.True(dolphin.transform.position.x > 1, "leapt over the water");
        Assert.True(Vector3.Angle(jumpPoint.forward, dolphin.transform.forward) <= 5f);
        Assert.False(dolphin.Rigidbody.useGravity);
    }

    [Fact]
    public void DolphinInWaterSwimsToItsPathThenAlongItAndStopsAtItsEnd()
    {
        Input(("XButton", KeyCode.X));
        var player = new GameObject("Player").transform;
        player.position = new Vector3(30, 0, 0);
        var dolphin = Dolphin(DolphinStateType.Water, player, Vector3.zero, new Vector3(0, 0, 8), new Vector3(8, 0, 8), new Vector3(8, 0, 16));
        var walker = Object.FindObjectOfType<DolphinPathWalker>().transform;
        var animator = dolphin.GetComponent<Animator>();

        RunFor(1f);
        Assert.True(dolphin.IsInWater());
        Assert.True(animator.GetBool("isMoving"));
        Assert.False(dolphin.Rigidbody.isKinematic);
        Assert.True(walker.position.x > 0, "the A* walker reached the path's start and the path walker set off");

        RunFor(7f);
        Assert.Empty(Engine.Exceptions);
        Assert.Equal(new Vector3(8, 0, 16), walker.position);
        Assert.True(Vector3.Distance(dolphin.transform.position, walker.position) < dolphin.slowRadius);
        Assert.False(animator.GetBool("isMoving"));
        Assert.True(dolphin.Rigidbody.isKinematic);
    }
}
