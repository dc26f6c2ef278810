using UnityEditor.Animations;
using UnityEngine;
using static PlayerScene;
using P = UnityEngine.AnimatorControllerParameterType;

/// Swimming as the player holds it (built inside PlayerScene.Build's configure): a disabled Swim on the player's animator object (with the AimIK it aims), its
/// swim controller (swim_idle, swim_move1, swim_dive, swim_move2), the surface effects and a WaterVolume whose surface is at `level`.
public static class SwimScene
{
    public static Swim Swimmer(PlayerRig rig, float level)
    {
        var swim = rig.Agent.AddComponent<Swim>();
        swim.enabled = false;
        rig.Agent.AddComponent<RootMotion.FinalIK.AimIK>();
        swim.playerController = rig.Controller;
        swim.swimController = Controller();
        swim.spindrift = Child(rig.Agent, "Spindrift").AddComponent<Animator>();
        swim.rippleParticle = Child(rig.Agent, "Ripple").AddComponent<ParticleSystem>();
        var water = new GameObject("Water");
        water.transform.position = new Vector3(0, level, 0);
        swim.water = water.AddComponent<WaterBuoyancy.WaterVolume>();
        return swim;
    }

    static AnimatorController Controller()
    {
        var c = new AnimatorController { name = "Swim" };
        foreach (var n in new[] { "Swimming", "Underwater", "UTurn" }) c.AddParameter(n, P.Bool);
        foreach (var n in new[] { "TurnLR", "speedBoost", "divingOffsetY" }) c.AddParameter(n, P.Float);
        c.AddLayer("Base Layer"); c.AddLayer("Upper");
        var m = c.layers[0].stateMachine;
        AnimatorState S(string n) { var s = m.AddState(n); s.motion = new AnimationClip { name = n, length = 1f, isLooping = true }; return s; }
        var idle = m.defaultState = S("swim_idle");
        var move = S("swim_move1"); var dive = S("swim_dive"); var under = S("swim_move2");
        ((AnimationClip)dive.motion).isLooping = false;
        PlayerRig.Conditions(idle.AddTransition(move), new object[] { "Swimming" });
        PlayerRig.Conditions(move.AddTransition(idle), new object[] { "!Swimming" });
        PlayerRig.Conditions(move.AddTransition(dive), new object[] { "Underwater" });
        var t = dive.AddTransition(under); t.hasExitTime = true; t.exitTime = 1f;
        return c;
    }
}
