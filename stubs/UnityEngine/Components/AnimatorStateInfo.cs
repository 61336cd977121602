// Stand-in for UnityEngine's AnimatorStateInfo (engine stand-in; no Unity here).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly string name;

        internal AnimatorStateInfo(string name, float normalizedTime, float length)
        {
            this.name = name;
            this.normalizedTime = normalizedTime;
            this.length = length;
        }

        public float normalizedTime { get; }

        public float length { get; }

        public int shortNameHash
        {
            get { return name == null ? 0 : Animator.Hash(name); }
        }

        // The state's own name, or its path under the base layer.
        public bool IsName(string name)
        {
            return this.name != null && (name == this.name || name == "Base Layer." + this.name);
        }
    }
}
