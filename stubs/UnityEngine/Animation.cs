// Stand-in for UnityEngine.Animator (Unity is not present): it keeps its parameters and, per layer, the state last played or cross-faded,
// whose normalized time runs from when it started (1 s long, at the animator's speed); there is no controller, so nothing else moves it.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum HumanBodyBones { Hips, LeftFoot, Head, RightHand }
	public enum AvatarIKGoal { LeftHand, RightHand }

	public struct AnimatorStateInfo {
		public int nameHash { get; internal set; }
		public float normalizedTime { get; internal set; }
	}

	public class AnimationClip : Object {
		public float length = 1f;
	}

	public sealed class Animator : Behaviour {
		class State { public string name; public float start, offset; }

		public int layerCount = 1;
		public float playbackTime;
		// The recorder's take, in seconds from StartRecording; -1 until a recording has stopped.
		public float recorderStartTime { get; private set; } = -1f;
		public float recorderStopTime { get; private set; } = -1f;
		float speedField = 1f;
		[NonSerialized] Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] Dictionary<string, int> ints = new Dictionary<string, int>();
		[NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] Dictionary<int, float> layerWeights = new Dictionary<int, float>();
		[NonSerialized] Dictionary<int, State> states = new Dictionary<int, State>();
		[NonSerialized] Dictionary<AvatarIKGoal, Vector3> ikPositions = new Dictionary<AvatarIKGoal, Vector3>();
		[NonSerialized] Dictionary<AvatarIKGoal, float> ikWeights = new Dictionary<AvatarIKGoal, float>();
		[NonSerialized] Vector3 lookAtPosition;
		[NonSerialized] float lookAtWeight;
		[NonSerialized] bool playback;
		[NonSerialized] float recordingSince = -1f;
		[NonSerialized] int recordFrames;

		// FNV-1a: a stable hash of a state or parameter name.
		public static int StringToHash(string name) {
			uint h = 2166136261;
			foreach (char c in name) h = (h ^ c) * 16777619;
			return (int)h;
		}

		public float speed {
			get { return speedField; }
			set {
				foreach (State s in states.Values) { s.offset = Normalized(s); s.start = Time.time; }
				speedField = value;
			}
		}
		float Normalized(State s) { return s.offset + (Time.time - s.start) * speedField; }

		public void SetFloat(string name, float value) { floats[name] = value; }
		public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
		public void SetInteger(string name, int value) { ints[name] = value; }
		public int GetInteger(string name) { int v; return ints.TryGetValue(name, out v) ? v : 0; }
		public void SetBool(string name, bool value) { bools[name] = value; }
		public void SetTrigger(string name) { bools[name] = true; }
		public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

		// A state named without its layer is in "Base Layer" on layer 0, as Unity names that layer; -1 means layer 0.
		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) {
			if (layer < 0) layer = 0;
			if (layer == 0 && !stateName.Contains(".")) stateName = "Base Layer." + stateName;
			states[layer] = new State { name = stateName, start = Time.time, offset = float.IsInfinity(normalizedTime) ? 0f : normalizedTime };
		}
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName, -1, 0f); }
		public void CrossFade(string stateName, float transitionDuration, int layer) { Play(stateName, layer, 0f); }
		public void CrossFade(string stateName, float transitionDuration, int layer, float normalizedTime) { Play(stateName, layer, normalizedTime); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
			State s;
			if (!states.TryGetValue(layerIndex, out s)) return new AnimatorStateInfo();
			return new AnimatorStateInfo { nameHash = StringToHash(s.name), normalizedTime = Normalized(s) };
		}
		// Cross-fades finish at once here, so no layer is ever between two states.
		public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
		public bool IsInTransition(int layerIndex) { return false; }

		// With no avatar, a bone is the transform under the animator named after it ("Head", "Hips"...).
		public Transform GetBoneTransform(HumanBodyBones humanBoneId) {
			foreach (Transform t in transform.Subtree()) if (t.name == humanBoneId.ToString()) return t;
			return null;
		}

		public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition) { ikPositions[goal] = goalPosition; }
		public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ikWeights[goal] = value; }
		public void SetLookAtPosition(Vector3 lookAtPosition) { this.lookAtPosition = lookAtPosition; }
		public void SetLookAtWeight(float weight) { lookAtWeight = weight; }
		// frameCount 0 keeps every frame until StopRecording; otherwise only the last frameCount frames are kept.
		public void StartRecording(int frameCount) { recordingSince = Time.time; recordFrames = frameCount; recorderStartTime = recorderStopTime = -1f; }
		public void StopRecording() {
			if (recordingSince < 0f) return;
			recorderStopTime = Time.time - recordingSince;
			recorderStartTime = recordFrames > 0 ? Mathf.Max(0f, recorderStopTime - recordFrames * Engine.FrameStep) : 0f;
			recordingSince = -1f;
		}
		public void StartPlayback() { playback = true; }
		public void StopPlayback() { playback = false; }
	}
}
