// Stand-in for Dreamteck.Splines SplineComputer (1.x API): points local to its transform, evaluated as a polyline by arc length.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
	public struct SplinePoint
	{
		public Vector3 position;

		public SplinePoint(Vector3 position)
		{
			this.position = position;
		}
	}

	[Serializable]
	public class SplineResult
	{
		public Vector3 position;
		public Vector3 direction;
		public double percent;
	}

	public class SplineComputer : MonoBehaviour
	{
		public enum Space { World, Local }

		SplinePoint[] points = new SplinePoint[0];

		public int pointCount { get { return points.Length; } }

		public void SetPoints(SplinePoint[] newPoints, Space space = Space.World)
		{
			points = new SplinePoint[newPoints.Length];
			for (int i = 0; i < newPoints.Length; i++) {
				points[i] = newPoints[i];
				if (space == Space.World) points[i].position = transform.InverseTransformPoint(newPoints[i].position);
			}
		}

		public SplinePoint GetPoint(int index, Space space = Space.World)
		{
			SplinePoint p = points[index];
			if (space == Space.World) p.position = transform.TransformPoint(p.position);
			return p;
		}

		// Points are read through the transform on every call, so there is nothing to rebuild or resample.
		public void RebuildImmediate(bool calculateSamples = true, bool forceUpdateAll = false)
		{
		}

		public void ResampleTransform()
		{
		}

		public SplineResult Evaluate(double percent)
		{
			Vector3[] world = WorldPoints();
			var result = new SplineResult { percent = Clamp01(percent), position = transform.position };
			if (world.Length == 0) return result;
			result.position = world[0];
			if (world.Length == 1) return result;

			double target = result.percent * Length(world);
			for (int i = 0; i < world.Length - 1; i++) {
				Vector3 delta = world[i + 1] - world[i];
				float segment = Magnitude(delta);
				if (segment > 0f) result.direction = delta * (1f / segment);
				if (target <= segment || i == world.Length - 2) {
					float f = segment > 0f ? (float)Math.Min(1.0, target / segment) : 1f;
					result.position = world[i] + delta * f;
					return result;
				}
				target -= segment;
			}
			return result;
		}

		// World length of the part between two percents.
		public float CalculateLength(double from = 0.0, double to = 1.0, double resolution = 1.0)
		{
			// The resolution argument is ignored in this stub; the length of the polyline is
			// exact, and a span's length is its percent span times the whole length.
			return (float)(Math.Abs(Clamp01(to) - Clamp01(from)) * Length(WorldPoints()));
		}

		Vector3[] WorldPoints()
		{
			var world = new Vector3[points.Length];
			for (int i = 0; i < points.Length; i++) world[i] = transform.TransformPoint(points[i].position);
			return world;
		}

		static double Length(Vector3[] world)
		{
			double length = 0.0;
			for (int i = 0; i < world.Length - 1; i++) length += Magnitude(world[i + 1] - world[i]);
			return length;
		}

		static float Magnitude(Vector3 v)
		{
			return (float)Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
		}

		static double Clamp01(double v)
		{
			return v < 0.0 ? 0.0 : (v > 1.0 ? 1.0 : v);
		}
	}
}
