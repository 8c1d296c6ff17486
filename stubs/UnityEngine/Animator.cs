// Stand-in for Unity's Animator (UnityEngine): keeps trigger and bool parameters; its state reads END endTime seconds after it was enabled.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        public float endTime = 1f;
        readonly Dictionary<string, bool> parameters = new Dictionary<string, bool>();
        float enabledAt;

        internal override void Switched(bool on) { if (on) enabledAt = Time.time; }

        public void SetTrigger(string name) => parameters[name] = true;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
            => new AnimatorStateInfo { name = isOn && Time.time - enabledAt >= endTime - 1e-4f ? "END" : "" };
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string name) => this.name == name;
    }
}
