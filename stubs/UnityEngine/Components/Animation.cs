// Stand-in for Unity's animation (UnityEngine: Animator, AnimatorStateInfo, controllers, clips, Animation, Avatar,
// StateMachineBehaviour; not available here): only the members this project calls. The Animator keeps its
// parameters and the last state asked for; time runs with Time.time, nothing is posed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length { get; set; }
        public bool isLooping { get; set; }
    }

    public class Avatar : Object { }

    public class RuntimeAnimatorController : Object
    {
        public virtual AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
    }

    public class AnimatorOverrideController : RuntimeAnimatorController
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public override AnimationClip[] animationClips => runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
        public int shortNameHash { get; internal set; }
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public bool loop { get; internal set; }
        public bool IsName(string name) { int h = Animator.StringToHash(name); return h == fullPathHash || h == shortNameHash; }
        public bool IsTag(string tag) => false; // no state carries a tag here
    }

    public struct AnimatorClipInfo
    {
        public AnimationClip clip { get; internal set; }
    }

    public class Animator : Behaviour
    {
        // Parameter values are runtime state: an Instantiate copy starts from the defaults, as in Unity.
        [NonSerialized] readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        [NonSerialized] readonly Dictionary<int, int> ints = new Dictionary<int, int>();
        [NonSerialized] readonly Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [NonSerialized] readonly Dictionary<int, string> stateNames = new Dictionary<int, string>();
        [NonSerialized] readonly Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        [NonSerialized] string state = "";
        [NonSerialized] int stateHash;
        [NonSerialized] float played, startTime; // normalized time reached before the last speed change, and when that change was
        [NonSerialized] float spd = 1f;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public bool isInitialized => runtimeAnimatorController != null && isActiveAndEnabled;
        // No root motion is computed: the root stays at the transform and moves by nothing.
        public Vector3 rootPosition => transform.position;
        public Vector3 bodyPosition => transform.position;
        public Vector3 velocity => Vector3.zero;
        public Vector3 deltaPosition => Vector3.zero;
        public Quaternion deltaRotation => Quaternion.identity;
        public float humanScale => 1f;
        // Not Unity members; MirrorPlayer.MovementAndMotionSync's log line reads them.
        public float deltaSpeed => 0f;
        public Quaternion deltaRootRotation => Quaternion.identity;
        public float speed
        {
            get => spd;
            set { played = Normalized(); startTime = Time.time; spd = value; }
        }

        // A stable hash of a state or parameter name (FNV-1a); Play(name) and Play(hash) meet on it.
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public void SetFloat(string name, float value) => floats[StringToHash(name)] = value;
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => floats.TryGetValue(id, out var v) ? v : 0f;
        public void SetInteger(string name, int value) => ints[StringToHash(name)] = value;
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => ints.TryGetValue(id, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[StringToHash(name)] = value;
        // A trigger stays set: no state machine consumes it here.
        public void SetTrigger(string name) => bools[StringToHash(name)] = true;
        public void SetLayerWeight(int layerIndex, float weight) => layerWeights[layerIndex] = weight;

        // A state is known when the controller holds a clip of its name.
        public bool HasState(int layerIndex, int stateID)
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips != null) foreach (var c in clips) if (c != null && StringToHash(c.name) == stateID) return true;
            return false;
        }
        public void Play(string stateName) => Play(stateName, -1, 0f);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0f);
        public void Play(string stateName, int layer, float normalizedTime) { stateNames[StringToHash(ShortName(stateName))] = ShortName(stateName); Enter(StringToHash(ShortName(stateName)), normalizedTime); }
        public void Play(int stateNameHash, int layer, float normalizedTime) => Enter(stateNameHash, normalizedTime);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) => Play(stateName, layer, 0f);
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) => Play(stateName, layer, normalizedTimeOffset);
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = 0f) => Play(stateHashName, layer, normalizedTimeOffset);
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) => Play(stateName, -1, 0f);
        public void StopPlayback() { }

        static string ShortName(string s) { int i = s.LastIndexOf('.'); return i < 0 ? s : s.Substring(i + 1); }
        void Enter(int hash, float normalizedTime)
        {
            stateHash = hash;
            state = stateNames.TryGetValue(hash, out var n) ? n : "";
            played = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
            startTime = Time.time;
        }
        AnimationClip StateClip()
        {
            var clips = runtimeAnimatorController != null ? runtimeAnimatorController.animationClips : null;
            if (clips == null || stateHash == 0) return null;
            foreach (var c in clips) if (c != null && (state != "" ? c.name == state : StringToHash(c.name) == stateHash)) return c;
            return null;
        }
        // A state without a known clip lasts one second, as an empty state does in Unity.
        float Length() { var c = StateClip(); return c != null && c.length > 0 ? c.length : 1f; }
        float Normalized() => stateHash == 0 ? 0f : played + (Time.time - startTime) * spd / Length();

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            var clip = StateClip();
            bool loop = clip != null && clip.isLooping;
            float t = Normalized();
            return new AnimatorStateInfo
            {
                shortNameHash = stateHash,
                fullPathHash = state != "" ? StringToHash("Base Layer." + state) : stateHash,
                normalizedTime = t,
                length = stateHash == 0 ? 0f : Length(),
                speed = spd,
                loop = loop,
            };
        }
        public AnimatorClipInfo[] GetCurrentAnimatorClipInfo(int layerIndex)
        {
            var c = StateClip();
            return c == null ? new AnimatorClipInfo[0] : new[] { new AnimatorClipInfo { clip = c } };
        }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    // The legacy Animation component: keeps which clip plays.
    public class Animation : Behaviour
    {
        [NonSerialized] string playing;
        [NonSerialized] float start;
        public AnimationClip clip { get; set; }
        public bool Play(string animation) { playing = animation; start = Time.time; return true; }
        // A clip of known length that does not loop stops after that long; any other keeps playing.
        public bool IsPlaying(string name)
        {
            if (name != playing) return false;
            var c = clip != null && clip.name == playing ? clip : null;
            if (c == null || c.length <= 0 || c.isLooping || Time.time - start < c.length) return true;
            playing = null;
            return false;
        }
    }
}
