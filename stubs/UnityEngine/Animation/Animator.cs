// Stand-in for UnityEngine.Animator / AnimatorStateInfo (Unity engine): parameters keep the values set (a trigger
// reads as a true bool until reset, as in Unity). There is no state machine, so any state the code waits for counts
// as reached: AnimatorStateInfo.IsName is true.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        public bool IsName(string name)
        {
            return true;
        }
    }

    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();

        public void SetBool(string name, bool value) { m_Bools[name] = value; }

        public bool GetBool(string name)
        {
            bool v;
            return m_Bools.TryGetValue(name, out v) && v;
        }

        public void SetTrigger(string name) { m_Bools[name] = true; }

        public void SetInteger(string name, int value) { m_Ints[name] = value; }

        public int GetInteger(string name)
        {
            int v;
            return m_Ints.TryGetValue(name, out v) ? v : 0;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo();
        }
    }
}
