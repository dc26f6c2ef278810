/*
 * Base behaviour that gives subclasses an inspector-set name, read through SMBName so the finder
 * can match it.
 */
using UnityEngine;

namespace AnimatorUtils
{
    public class NamedAnimatorSMB : StateMachineBehaviour, INamedAnimatorSMB
    {
        [SerializeField]
        protected string smbName;

        public string SMBName { get { return smbName; } }

        protected virtual void Reset()
        {
        }
    }
}
