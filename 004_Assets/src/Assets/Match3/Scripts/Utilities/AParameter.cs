/*
 * Stores an Animator parameter name; exec fires it as a trigger unless a subclass overrides it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Match3.Scripts.Utilities
{
    class AParameter
    {
        public string name;

        public AParameter(string name)
        {
            this.name = name;
        }
        public virtual void exec(Animator animator)
        {
            animator.SetTrigger(name);
        }
    }
}
