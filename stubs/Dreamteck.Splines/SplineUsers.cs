// Stand-in for Dreamteck.Splines users (1.x API): SplineUser, SplineTracer, SplineFollower, SplinePositioner, MeshGenerator, PathGenerator.
using System;
using UnityEngine;

namespace Dreamteck.Splines
{
	public delegate void SplineReachHandler();

	public class SplineUser : MonoBehaviour
	{
		SplineComputer _computer;

		public SplineComputer computer
		{
			get { return _computer; }
			set { _computer = value; OnComputerSet(); }
		}

		protected virtual void OnComputerSet()
		{
		}
	}

	public class SplineTracer : SplineUser
	{
		SplineResult _result = new SplineResult();

		public SplineResult result { get { return _result; } }

		public float clampedPercent { get { return (float)Math.Max(0.0, Math.Min(1.0, _result.percent)); } }

		public virtual void SetPercent(double percent, bool checkTriggers = false)
		{
			percent = Math.Max(0.0, Math.Min(1.0, percent));
			if (computer == null) {
				_result = new SplineResult { percent = percent, position = transform.position };
				return;
			}
			_result = computer.Evaluate(percent);
			transform.position = _result.position;
			if (_result.direction.x != 0f || _result.direction.y != 0f || _result.direction.z != 0f)
				transform.rotation = Quaternion.LookRotation(_result.direction);
		}
	}

	// Moves its transform along the computer at followSpeed world units per second while autoFollow is on.
	public class SplineFollower : SplineTracer
	{
		public bool autoFollow = true;
		public float followSpeed { get; set; } = 1f;
		bool endReached;

		public event SplineReachHandler onEndReached;

		public void Restart(double startPosition = 0.0)
		{
			SetPercent(startPosition);
		}

		public override void SetPercent(double percent, bool checkTriggers = false)
		{
			base.SetPercent(percent, checkTriggers);
			endReached = result.percent >= 1.0;
		}

		void Update()
		{
			if (!autoFollow || computer == null || followSpeed == 0f) return;
			float length = computer.CalculateLength();
			double percent = length > 0f ? result.percent + followSpeed * Time.deltaTime / length : (followSpeed > 0f ? 1.0 : 0.0);
			bool wasAtEnd = endReached;
			SetPercent(percent);
			// Raised once on arriving at the end; the follower then stays there until moved back.
			if (endReached && !wasAtEnd && onEndReached != null) onEndReached();
		}
	}

	// Places its transform at its percent (SetPercent) on the computer.
	public class SplinePositioner : SplineTracer
	{
		protected override void OnComputerSet()
		{
			if (computer != null) SetPercent(result.percent);
		}

		void Start()
		{
			if (computer != null) SetPercent(result.percent);
		}
	}

	public class MeshGenerator : SplineUser
	{
		public float size { get; set; } = 1f;
	}

	public class PathGenerator : MeshGenerator
	{
	}
}
