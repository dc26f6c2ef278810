// Stand-in for Final IK (RootMotion.FinalIK, inverse kinematics plug-in): components and solvers hold their
// weights, targets and bones; each LateUpdate a solver takes its target's position and calls OnPreUpdate and
// OnPostUpdate as Final IK does around its solve, but no bone is moved.
using System;
using UnityEngine;

namespace RootMotion.FinalIK
{
    public abstract class SolverManager : MonoBehaviour
    {
        /// <summary>
        /// fixTransforms is stored but never read in this stub; in Final IK, SolverManager restores
        /// the solver's bones to their default local pose each Update while it is true.
        /// </summary>
        public bool fixTransforms = true;
        protected abstract void UpdateSolver();
        void LateUpdate() => UpdateSolver();
    }

    public abstract class IK : SolverManager
    {
        public abstract IKSolver GetIKSolver();
        protected override void UpdateSolver() => GetIKSolver().Update();
        protected T Rooted<T>(T solver) where T : IKSolver { if (solver.root == null) solver.root = transform; return solver; }
    }

    public class AimIK : IK
    {
        public IKSolverAim solver = new IKSolverAim();
        public override IKSolver GetIKSolver() => Rooted(solver);
    }

    public class LookAtIK : IK
    {
        public IKSolverLookAt solver = new IKSolverLookAt();
        public override IKSolver GetIKSolver() => Rooted(solver);
    }

    [Serializable]
    public abstract class IKSolver
    {
        public delegate void UpdateDelegate();
        public Vector3 IKPosition;
        public float IKPositionWeight = 1f;
        public UpdateDelegate OnPreUpdate, OnPostUpdate;
        internal Transform root;

        public Transform GetRoot() => root;
        public void Update()
        {
            OnPreUpdate?.Invoke();
            OnUpdate();
            OnPostUpdate?.Invoke();
        }
        protected virtual void OnUpdate() { }

        [Serializable] public class Point { public Transform transform; public float weight = 1f; }
        [Serializable] public class Bone : Point { }
    }

    [Serializable]
    public class IKSolverHeuristic : IKSolver
    {
        public Transform target;
        public float tolerance;
        public int maxIterations = 4;
        protected override void OnUpdate() { if (target != null) IKPosition = target.position; }
    }

    [Serializable]
    public class IKSolverAim : IKSolverHeuristic
    {
        public Transform transform, poleTarget;
        public Vector3 axis = Vector3.forward, poleAxis = Vector3.up;
        public float poleWeight, clampWeight = 0.1f;
    }

    [Serializable]
    public class IKSolverLookAt : IKSolver
    {
        public Transform target;
        public LookAtBone[] spine = new LookAtBone[0];
        public LookAtBone head = new LookAtBone();
        public float bodyWeight = 0.5f, headWeight = 0.5f, clampWeight = 0.5f;
        protected override void OnUpdate() { if (target != null) IKPosition = target.position; }

        [Serializable] public class LookAtBone : Bone { }
    }

    [Serializable]
    public class IKEffector
    {
        public Transform bone;
        public Vector3 positionOffset;
    }

    public abstract class Grounder : MonoBehaviour
    {
        public float weight = 1f;
        public Grounding solver = new Grounding();
    }

    public class GrounderFBBIK : Grounder { }

    [Serializable]
    public class Grounding
    {
        /// <summary>
        /// Both bodies are empty in this stub, so grounding never casts a ray or offsets anything;
        /// in Final IK, Grounding.Update casts rays for the legs and works out pelvis and foot
        /// offsets, and Reset clears that state.
        /// </summary>
        public void Update() { }
        public void Reset() { }
    }
}
