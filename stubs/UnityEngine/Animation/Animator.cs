// Stand-in for UnityEngine.Animator (Unity is not here): keeps parameters, layer weights and the state
// each layer plays. There is no controller asset, so a state is the name last given to Play on that
// layer; its normalized time moves each frame by deltaTime * speed multiplier / clip length.
// The start declares what the asset would hold: layers, state clips, state behaviours and the
// clips' animation events. Each frame, before LateUpdate, it puts the rig's bones (the "mixamorig:"
// hierarchy) back to their pose; with no clips that is the pose they had when it first ran.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        static readonly List<Animator> animators = new List<Animator>();
        static readonly Dictionary<int, string> hashedNames = new Dictionary<int, string>();

        [SerializeField] RuntimeAnimatorController controller;
        [SerializeField] List<string> layerNames = new List<string> { "Base Layer" };
        [SerializeField] List<float> layerWeights = new List<float> { 1f };
        [SerializeField] List<StateSetup> states = new List<StateSetup>();

        // The rig's bones with their pose, read when the animator first runs.
        List<(Transform bone, Vector3 position, Quaternion rotation)> rig;
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly List<LayerPlay> playing = new List<LayerPlay>();
        // Each animator runs its own copy of a state behaviour, as in Unity; a copied animator makes its own.
        readonly Dictionary<StateMachineBehaviour, StateMachineBehaviour> ownBehaviours = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();

        /// <summary>What the controller asset says about one state on one layer.</summary>
        [Serializable]
        class StateSetup
        {
            public string name;
            public int layer;
            public string clipName;
            public string speedParameter;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
            public List<float> eventTimes = new List<float>();
            public List<string> eventFunctions = new List<string>();
        }

        class LayerPlay
        {
            public string state, pending;
            public float time, pendingTime;
        }

        static Animator() { EngineLoop.EngineUpdate += TickAll; }
        Animator() { animators.Add(this); }

        // ---------- the start's setup (what the controller asset would hold) ----------

        /// <summary>Names the layers in order, layer 0 first; layer 0 has weight 1, the others 0.</summary>
        public void SetLayers(params string[] names)
        {
            layerNames = new List<string>(names);
            layerWeights = new List<float>();
            for (int i = 0; i < names.Length; i++) layerWeights.Add(i == 0 ? 1f : 0f);
        }

        /// <summary>The clip a state plays (its length, replaceable through an AnimatorOverrideController) and the float parameter that multiplies its speed (null: 1).</summary>
        public void SetStateMotion(string stateName, int layer, string clipName, string speedParameter)
        {
            StateSetup s = Setup(stateName, layer, true);
            s.clipName = clipName;
            s.speedParameter = speedParameter;
        }

        /// <summary>Attaches a behaviour to a state: OnStateEnter when the state starts, OnStateUpdate each frame, OnStateExit when another state replaces it.</summary>
        public void AddStateBehaviour(string stateName, int layer, StateMachineBehaviour b)
        {
            Setup(stateName, layer, true).behaviours.Add(b);
            ownBehaviours[b] = b;
        }

        /// <summary>An animation event of the state's clip: at that normalized time the function is called on the object's scripts.</summary>
        public void AddStateEvent(string stateName, int layer, float normalizedTime, string function)
        {
            StateSetup s = Setup(stateName, layer, true);
            s.eventTimes.Add(normalizedTime);
            s.eventFunctions.Add(function);
        }

        StateSetup Setup(string stateName, int layer, bool create)
        {
            foreach (StateSetup s in states)
                if (s.name == stateName && s.layer == layer) return s;
            if (!create) return null;
            var made = new StateSetup { name = stateName, layer = layer, clipName = stateName };
            states.Add(made);
            return made;
        }

        // ---------- controller and parameters ----------

        public RuntimeAnimatorController runtimeAnimatorController { get { return controller; } set { controller = value; } }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out float v) ? v : 0f; }
        public void SetBool(string name, bool value) { parameters[name] = value ? 1f : 0f; }

        /// <summary>Playback (recorder) mode is not modelled, so there is nothing to leave.</summary>
        public void StopPlayback() { }

        // ---------- layers ----------

        public int layerCount { get { return layerNames.Count; } }
        public int GetLayerIndex(string layerName) { return layerNames.IndexOf(layerName); }

        public float GetLayerWeight(int layerIndex)
        {
            return ValidLayer(layerIndex) ? layerWeights[layerIndex] : 0f;
        }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            if (ValidLayer(layerIndex)) layerWeights[layerIndex] = weight;
        }

        bool ValidLayer(int layerIndex)
        {
            if (layerIndex >= 0 && layerIndex < layerNames.Count) return true;
            Debug.LogError("Invalid Layer Index '" + layerIndex + "'");
            return false;
        }

        // ---------- states ----------

        public static int StringToHash(string name)
        {
            // FNV-1a: any stable hash will do, the names are remembered so Play(hash) finds them again.
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            int hash = unchecked((int)h);
            hashedNames[hash] = name;
            return hash;
        }

        /// <summary>As Play(name); a hash of 0 is the layer's current state, so only its time changes.</summary>
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            string name;
            if (stateNameHash == 0 && layer >= 0)
            {
                name = layer < playing.Count ? playing[layer].pending ?? playing[layer].state : null;
                if (name == null) return;
            }
            else hashedNames.TryGetValue(stateNameHash, out name);
            if (name == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            Play(name, layer, normalizedTime);
        }

        /// <summary>The state starts at the next animator update (after this frame's Update); with no time given, a state already playing goes on.</summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            if (layer < 0)
            {
                layer = 0;
                for (int i = 0; i < layerNames.Count; i++)
                    if (stateName.StartsWith(layerNames[i] + ".")) { layer = i; break; }
            }
            if (!ValidLayer(layer)) return;
            if (stateName.StartsWith(layerNames[layer] + ".")) stateName = stateName.Substring(layerNames[layer].Length + 1);

            LayerPlay p = Layer(layer);
            bool keepGoing = float.IsNegativeInfinity(normalizedTime);
            if (keepGoing && (p.pending ?? p.state) == stateName) return;
            p.pending = stateName;
            p.pendingTime = keepGoing ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (!ValidLayer(layerIndex)) return new AnimatorStateInfo();
            LayerPlay p = Layer(layerIndex);
            if (p.state == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo(layerNames[layerIndex], p.state, p.time, Length(p.state, layerIndex), SpeedMultiplier(p.state, layerIndex));
        }

        LayerPlay Layer(int index)
        {
            while (playing.Count <= index) playing.Add(new LayerPlay());
            return playing[index];
        }

        float Length(string state, int layer)
        {
            string clipName = Setup(state, layer, false)?.clipName ?? state;
            AnimationClip clip = (controller as AnimatorOverrideController)?[clipName];
            return clip != null && clip.length > 0f ? clip.length : 1f;
        }

        float SpeedMultiplier(string state, int layer)
        {
            string parameter = Setup(state, layer, false)?.speedParameter;
            return parameter == null ? 1f : GetFloat(parameter);
        }

        // ---------- the frame ----------

        static void TickAll()
        {
            animators.RemoveAll(a => a.destroyed);
            foreach (Animator a in animators.ToArray())
                if (!a.destroyed && a.isActiveAndEnabled) a.Tick(Time.deltaTime);
        }

        void Tick(float dt)
        {
            WritePose();
            for (int layer = 0; layer < playing.Count; layer++)
            {
                LayerPlay p = playing[layer];
                if (p.pending != null)
                {
                    if (p.state != null) Notify(layer, (b, info) => b.OnStateExit(this, info, layer));
                    p.state = p.pending;
                    p.time = p.pendingTime;
                    p.pending = null;
                    Notify(layer, (b, info) => b.OnStateEnter(this, info, layer));
                }
                else if (p.state != null)
                {
                    float before = p.time;
                    p.time += dt * SpeedMultiplier(p.state, layer) / Length(p.state, layer);
                    Notify(layer, (b, info) => b.OnStateUpdate(this, info, layer));
                    FireEvents(Setup(p.state, layer, false), before, p.time);
                }
            }
        }

        void WritePose()
        {
            if (rig == null)
            {
                rig = new List<(Transform, Vector3, Quaternion)>();
                foreach (Transform t in GetComponentsInChildren<Transform>(true))
                    if (t.name.StartsWith("mixamorig:")) rig.Add((t, t.localPosition, t.localRotation));
            }
            foreach (var (bone, position, rotation) in rig)
            {
                bone.localPosition = position;
                bone.localRotation = rotation;
            }
        }

        void FireEvents(StateSetup s, float from, float to)
        {
            if (s == null) return;
            for (int i = 0; i < s.eventTimes.Count; i++)
                if (from < s.eventTimes[i] && s.eventTimes[i] <= to)
                    foreach (MonoBehaviour script in GetComponents<MonoBehaviour>()) Messages.Send(script, s.eventFunctions[i]);
        }

        void Notify(int layer, Action<StateMachineBehaviour, AnimatorStateInfo> call)
        {
            StateSetup s = Setup(playing[layer].state, layer, false);
            if (s == null) return;
            foreach (StateMachineBehaviour template in s.behaviours.ToArray())
            {
                if (!ownBehaviours.TryGetValue(template, out StateMachineBehaviour own))
                    ownBehaviours[template] = own = Instantiate(template);
                AnimatorStateInfo info = GetCurrentAnimatorStateInfo(layer);
                Messages.Guard(() => call(own, info));
            }
        }
    }

    /// <summary>The state a layer plays, as GetCurrentAnimatorStateInfo returns it.</summary>
    public struct AnimatorStateInfo
    {
        readonly string layerName, stateName;

        internal AnimatorStateInfo(string layerName, string stateName, float normalizedTime, float length, float speedMultiplier)
        {
            this.layerName = layerName;
            this.stateName = stateName;
            this.normalizedTime = normalizedTime;
            this.length = length;
            this.speedMultiplier = speedMultiplier;
        }

        /// <summary>Whole part: loops done; fraction: progress in the current loop. Below 0 for a state played backwards past its start.</summary>
        public float normalizedTime { get; }
        public float length { get; }
        public float speedMultiplier { get; }
        /// <summary>The hash of "Layer.State" (0 while the layer plays nothing), as Animator.StringToHash gives it.</summary>
        public int fullPathHash { get { return stateName == null ? 0 : Animator.StringToHash(layerName + "." + stateName); } }
    }
}
