// Stand-in for Cinemachine (camera plug-in): virtual cameras hold their targets and priority; a brain's active
// camera is the enabled virtual camera of highest priority (ties: the most recently enabled), and a change of
// active camera starts a blend of the brain's default blend time. Nothing is rendered or moved.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        string Name { get; }
        int Priority { get; set; }
        Transform LookAt { get; set; }
        Transform Follow { get; set; }
        GameObject VirtualCameraGameObject { get; }
    }

    public abstract class CinemachineVirtualCameraBase : MonoBehaviour, ICinemachineCamera
    {
        static int enableCount;
        internal int enabledAt;
        public int m_Priority = 10;
        public int Priority { get => m_Priority; set => m_Priority = value; }
        public string Name => name;
        public GameObject VirtualCameraGameObject => gameObject;
        public abstract Transform LookAt { get; set; }
        public abstract Transform Follow { get; set; }
        protected virtual void OnEnable() => enabledAt = ++enableCount;
    }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform m_LookAt, m_Follow;
        public override Transform LookAt { get => m_LookAt; set => m_LookAt = value; }
        public override Transform Follow { get => m_Follow; set => m_Follow = value; }

        // Cinemachine keeps its pipeline components on a hidden child; here they sit on the camera's own object.
        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase
        {
            var c = GetComponent<T>();
            return c != null ? c : gameObject.AddComponent<T>();
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineComposer : CinemachineComponentBase
    {
        public Vector3 m_TrackedObjectOffset;
        public float m_DeadZoneWidth, m_DeadZoneHeight;
        public float m_SoftZoneWidth = 0.8f, m_SoftZoneHeight = 0.8f;
        public float m_ScreenX = 0.5f, m_ScreenY = 0.5f;
    }

    [System.Serializable]
    public struct CinemachineBlendDefinition
    {
        public enum Style { Cut, EaseInOut, EaseIn, EaseOut, HardIn, HardOut, Linear }
        public Style m_Style;
        public float m_Time;
        public CinemachineBlendDefinition(Style style, float time) { m_Style = style; m_Time = time; }
        public float BlendTime => m_Style == Style.Cut ? 0 : m_Time;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend = new CinemachineBlendDefinition(CinemachineBlendDefinition.Style.EaseInOut, 2f);
        ICinemachineCamera live;
        float blendEnd = float.NegativeInfinity;

        public ICinemachineCamera ActiveVirtualCamera { get { Refresh(); return live; } }
        public bool IsBlending { get { Refresh(); return Time.time < blendEnd; } }

        void Refresh()
        {
            var top = Engine.components.OfType<CinemachineVirtualCameraBase>().Where(c => c.isActiveAndEnabled)
                .OrderByDescending(c => c.Priority).ThenByDescending(c => c.enabledAt).FirstOrDefault();
            if (ReferenceEquals(top, live)) return;
            if (live != null && top != null) blendEnd = Time.time + m_DefaultBlend.BlendTime;
            live = top;
        }
    }

    public sealed class CinemachineCore
    {
        public static CinemachineCore Instance { get; } = new CinemachineCore();

        // One brain renders every virtual camera here: the first enabled brain of the loaded scenes.
        public CinemachineBrain FindPotentialTargetBrain(CinemachineVirtualCameraBase vcam)
            => Engine.components.OfType<CinemachineBrain>().FirstOrDefault(b => b.isActiveAndEnabled)
               ?? Engine.components.OfType<CinemachineBrain>().FirstOrDefault();
    }
}
