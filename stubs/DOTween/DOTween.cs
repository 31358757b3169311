// Stand-in for DOTween (DG.Tweening): a tween moves a Transform's local position to its end value (a point, or
// along a path of points) over its duration of game time, and reaches the end value when its time is up.
// Called members only.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear }
	public enum PathType { Linear }
	public enum PathMode { Sidescroller2D }

	public class Tweener
	{
		internal readonly Transform m_target;
		readonly List<Vector3> m_points = new List<Vector3>();
		readonly float m_duration;
		float m_elapsed;
		bool m_inited;
		internal bool m_paused;

		internal Tweener(Transform target, Vector3[] points, float duration) {
			m_target = target;
			m_points.AddRange(points);
			m_duration = duration;
		}

		public void ForceInit() {
			if (m_inited) return;
			m_inited = true;
			// like DOTween, the path starts where the target stands
			m_points.Insert(0, m_target.localPosition);
		}

		public void Pause() { m_paused = true; }

		public Vector3 PathGetPoint(float pathPercentage) {
			ForceInit();
			float t = Mathf.Clamp01(pathPercentage);
			float length = 0f;
			for (int i = 1; i < m_points.Count; i++) length += Vector3.Distance(m_points[i - 1], m_points[i]);
			float left = length * t;
			for (int i = 1; i < m_points.Count; i++) {
				float step = Vector3.Distance(m_points[i - 1], m_points[i]);
				if (left <= step && step > 0f) return Vector3.Lerp(m_points[i - 1], m_points[i], left / step);
				left -= step;
			}
			return m_points[m_points.Count - 1];
		}

		internal bool Step(float dt) {
			if (m_target == null) return true;
			if (m_paused) return false;
			ForceInit();
			m_elapsed += dt;
			m_target.localPosition = PathGetPoint(m_duration > 0f ? m_elapsed / m_duration : 1f);
			return m_elapsed >= m_duration;
		}
	}

	/// <summary>Runs the tweens of the object it sits on each frame.</summary>
	public class DOTweenRunner : MonoBehaviour
	{
		internal readonly List<Tweener> m_tweens = new List<Tweener>();

		void Update() {
			for (int i = m_tweens.Count - 1; i >= 0; i--)
				if (m_tweens[i].Step(Time.deltaTime)) m_tweens.RemoveAt(i);
			// as DOTween, which skips a paused tween, the frames let go of a runner left with paused ones only
			if (m_tweens.Count > 0 && m_tweens.TrueForAll(t => t.m_paused)) Destroy(this);
		}
	}

	public static class ShortcutExtensions
	{
		static Tweener Run(Transform target, Vector3[] points, float duration) {
			Tweener t = new Tweener(target, points, duration);
			DOTweenRunner runner = target.GetComponent<DOTweenRunner>() ?? target.gameObject.AddComponent<DOTweenRunner>();
			// a new move of the same object replaces the one running
			runner.m_tweens.Clear();
			runner.m_tweens.Add(t);
			return t;
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration) {
			return Run(target, new[] { endValue }, duration);
		}

		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution, Color? gizmoColor) {
			return Run(target, path, duration);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static Tweener SetEase(this Tweener t, Ease ease) { return t; }
	}
}
