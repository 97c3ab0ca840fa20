// Stand-in for the Simple Waypoint System plug-in (PathManager, minimalMove) and the part of HOTween it drives:
// StartMove moves the object from waypoint to waypoint at `speed` units a simulated second; the tween's
// WaitForCompletion is a coroutine that ends when the object has arrived. Pending for the frame loop while moving.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Holoville.HOTween
{
	[Flags]
	public enum Axis { None = 0, Z = 8 }

	// a run over simulated time: Step() applies the progress (0..1) reached at Time.time
	public class Tweener
	{
		readonly float startTime, duration;
		readonly Action<float> apply;
		bool complete, killed;

		public Tweener(float duration, Action<float> apply)
		{
			startTime = Time.time;
			this.duration = duration;
			this.apply = apply;
		}

		public bool isComplete { get { Step(); return complete; } }

		public void Kill() { killed = complete = true; }

		public void Step()
		{
			if (complete || killed) return;
			float f = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
			apply(f);
			if (f >= 1f) complete = true;
		}

		public IEnumerator WaitForCompletion()
		{
			while (!isComplete) yield return null;
		}
	}
}

namespace SWS
{
	using Holoville.HOTween;

	public class PathManager : MonoBehaviour
	{
		public Transform[] waypoints = new Transform[0];
	}

	public class minimalMove : MonoBehaviour, IPending
	{
		public PathManager pathContainer;
		public float speed = 5f;
		public bool orientToPath;
		public Axis lockAxis = Axis.None;
		public Tweener tween;

		List<Vector3> points = new List<Vector3>();
		float length;

		// from the first waypoint along the path to the last one
		public void StartMove()
		{
			if (tween != null) tween.Kill();
			points.Clear();
			length = 0f;
			if (pathContainer != null)
				foreach (Transform t in pathContainer.waypoints)
					if (t != null)
					{
						if (points.Count > 0) length += Vector3.Distance(points[points.Count - 1], t.position);
						points.Add(t.position);
					}
			if (points.Count == 0) points.Add(transform.position);
			tween = new Tweener(speed > 0f ? length / speed : 0f, Apply);
			tween.Step();
		}

		void Apply(float f)
		{
			float d = f * length;
			for (int i = 1; i < points.Count; i++)
			{
				float seg = Vector3.Distance(points[i - 1], points[i]);
				if (d <= seg && seg > 0f && f < 1f)
				{
					Vector3 dir = points[i] - points[i - 1];
					transform.position = points[i - 1] + dir * (d / seg);
					if (orientToPath) Orient(dir);
					return;
				}
				d -= seg;
			}
			transform.position = points[points.Count - 1];
		}

		// turns the object to face along the path in the screen's plane, unless that axis is locked
		void Orient(Vector3 dir)
		{
			if ((lockAxis & Axis.Z) != 0 || (dir.x == 0f && dir.y == 0f)) return;
			transform.rotation = Quaternion.Euler(0f, 0f, (float)(Math.Atan2(dir.y, dir.x) * 180.0 / Math.PI));
		}

		void Update() { if (tween != null) tween.Step(); }

		bool IPending.IsPending { get { return tween != null && !tween.isComplete; } }
	}
}
