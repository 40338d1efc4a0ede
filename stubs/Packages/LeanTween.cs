// Replaces the LeanTween tweening package (Dented Pixel): the calls the game makes.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutQuad, easeInSine, easeSpring, once, clamp, pingPong }

/// <summary>One tween; the setters return it for chaining.</summary>
public class LTDescr {
	internal GameObject target;
	internal Action<float, bool> apply;   // (eased ratio, first step after the delay)
	internal float time, delay, passed, direction = 1f;
	internal int loopCount;
	internal LeanTweenType ease = LeanTweenType.linear, loopType = LeanTweenType.once;
	bool started;

	public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
	public LTDescr setDelay(float delay) { this.delay = delay; return this; }
	public LTDescr setLoopCount(int loopCount) { this.loopCount = loopCount; return this; }

	public LTDescr setRepeat(int repeat) {
		loopCount = repeat;
		if (repeat != 0 && repeat != 1 && loopType == LeanTweenType.once) loopType = LeanTweenType.clamp;
		return this;
	}

	public LTDescr setLoopPingPong() {
		loopType = LeanTweenType.pingPong;
		loopCount = loopCount == 0 ? -1 : loopCount;
		return this;
	}

	/// <summary>Counts one way each, so loops*2; 0 stays 0, which never ends.</summary>
	public LTDescr setLoopPingPong(int loops) {
		loopType = LeanTweenType.pingPong;
		loopCount = loops == -1 ? loops : loops * 2;
		return this;
	}

	/// <summary>Advances by dt; false once the tween has finished.</summary>
	internal bool Update(float dt) {
		if (delay > 0f) {
			delay -= dt;
			if (delay > 0f) return true;
			dt = -delay;
		}
		passed += dt * direction;
		bool turn = direction > 0f ? passed >= time : passed <= 0f;
		float ratio = time > 0f ? Mathf.Clamp01(passed / time) : (direction > 0f ? 1f : 0f);
		apply(Ease(ease, ratio), !started);
		started = true;
		if (!turn) return true;
		if (loopType == LeanTweenType.once || loopCount == 1) return false;
		if (loopCount >= 1) loopCount--;
		if (loopType == LeanTweenType.pingPong) direction = -direction;
		else passed = 0f;
		return true;
	}

	static float Ease(LeanTweenType type, float t) {
		switch (type) {
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
			case LeanTweenType.easeInSine:
				return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
			case LeanTweenType.easeSpring:
				return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
			default:
				return t;
		}
	}
}

/// <summary>Starts tweens; they advance on scaled Time.deltaTime in a hidden "~LeanTween" object's Update.</summary>
public static class LeanTween {
	static LeanTweenRunner runner;

	static LTDescr Add(GameObject target, float time, Action<float, bool> apply) {
		if (runner == null) {
			GameObject go = new GameObject("~LeanTween");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<LeanTweenRunner>();
		}
		LTDescr d = new LTDescr { target = target, time = time, apply = apply };
		runner.tweens.Add(d);
		return d;
	}

	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time) {
		return Add(gameObject, time, (t, first) => callOnUpdate(from + (to - from) * t));
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time) {
		Transform tr = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Add(gameObject, time, (t, first) => {
			if (first) from = tr.position;
			tr.position = from + (to - from) * t;
		});
	}

	/// <summary>Moves the anchoredPosition.</summary>
	public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) {
		// The z of to is dropped here. LeanTween's own RectTransform move tweens
		// anchoredPosition3D, z included.
		Vector2 from = Vector2.zero, dest = to;
		return Add(rectTrans.gameObject, time, (t, first) => {
			if (first) from = rectTrans.anchoredPosition;
			rectTrans.anchoredPosition = from + (dest - from) * t;
		});
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time) {
		Transform tr = gameObject.transform;
		Vector3 from = Vector3.zero;
		return Add(gameObject, time, (t, first) => {
			if (first) from = tr.localScale;
			tr.localScale = from + (to - from) * t;
		});
	}

	/// <summary>Turns the object by add degrees about the world axis through its own position.</summary>
	public static LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time) {
		Transform tr = gameObject.transform;
		Quaternion from = Quaternion.identity;
		return Add(gameObject, time, (t, first) => {
			if (first) from = tr.rotation;
			tr.rotation = Quaternion.AngleAxis(add * t, axis) * from;
		});
	}
}

class LeanTweenRunner : MonoBehaviour {
	internal readonly List<LTDescr> tweens = new List<LTDescr>();

	void Update() {
		float dt = Time.deltaTime;
		for (int i = 0; i < tweens.Count; i++) {
			LTDescr d = tweens[i];
			if (d.target == null || !d.Update(dt)) tweens.RemoveAt(i--);
		}
	}
}
