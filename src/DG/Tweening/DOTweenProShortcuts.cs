using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using DG.Tweening.CustomPlugins;
using DG.Tweening.Plugins;

namespace DG.Tweening
{
	/// <summary>
	/// Shortcuts and utilities for DOTweenPro
	/// </summary>
	public static class DOTweenProShortcuts {
		/// <summary>
		/// Creating a SpiralPlugin here runs before any shortcut in this class is used.
		/// </summary>
		static DOTweenProShortcuts()
		{
			SpiralPlugin plugin = new SpiralPlugin();
		}

		#region Shortcuts

		#region Transforms

		/// <summary>Tweens a Transform's localPosition in a spiral</summary>
		/// <param name="target">
		/// Target transform
		/// </param>
		/// <param name="duration">The duration of the tween</param>
		/// <param name="axis">
		/// Axis around which the spiral rotates.
		/// [Optional, default: <code>Vector3.forward</code>]
		/// </param>
		/// <param name="mode">
		/// The type of spiral movement
		/// [Optional, default: <code>Expand</code>]
		/// </param>
		/// <param name="speed">The speed of the spiral [Optional, default: 1]. Zero is treated as 1.</param>
		/// <param name="frequency">The frequency of the spiral's rotation [Optional, default: 10]</param>
		/// <param name="depth">
		/// The spiral distance over the axis of rotation [Optional, default: 0]
		/// </param>
		/// <param name="snapping">If TRUE it will snap the target's value to whole numbers [Optional, default: FALSE]</param>
		public static Tweener DOSpiral(
			this Transform target, float duration, Vector3? axis = null,
			SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0, bool snapping = false
		) {
			// A speed approximately equal to zero is replaced by 1, as the parameter docs state.
			if (Mathf.Approximately(speed, 0)) speed = 1;
			// A null or zero axis falls back to Vector3.forward. The axis is passed as the tween's
			// end value, and the spiral plugin reads it as the rotation axis, not as a
			// destination.
			if (axis == null || axis.Value == Vector3.zero) axis = Vector3.forward;

			// The tween drives localPosition, so the spiral is relative to the parent. SetTarget
			// lets a DOKill on the transform stop it.
			TweenerCore<Vector3, Vector3, SpiralOptions> t
				= DOTween.To(SpiralPlugin.Get(), () => target.localPosition, x => target.localPosition = x, axis.Value, duration)
					.SetTarget(target);
			// Options are written onto this tween's own plugOptions, so each call keeps its own
			// settings.
			t.plugOptions.mode = mode;
			t.plugOptions.speed = speed;
			t.plugOptions.frequency = frequency;
			t.plugOptions.depth = depth;
			t.plugOptions.snapping = snapping;
			return t;
		}

		/// <summary>Tweens a Rigidbody's position in a spiral</summary>
		/// <param name="target">
		/// Target rigidbody
		/// </param>
		/// <param name="duration">The duration of the tween</param>
		/// <param name="axis">
		/// Axis around which the spiral rotates.
		/// [Optional, default: <code>Vector3.forward</code>]
		/// </param>
		/// <param name="mode">
		/// The type of spiral movement
		/// [Optional, default: <code>Expand</code>]
		/// </param>
		/// <param name="speed">The speed of the spiral [Optional, default: 1]. Zero is treated as 1.</param>
		/// <param name="frequency">The frequency of the spiral's rotation [Optional, default: 10]</param>
		/// <param name="depth">
		/// The spiral distance over the axis of rotation [Optional, default: 0]
		/// </param>
		/// <param name="snapping">If TRUE it will snap the target's value to whole numbers [Optional, default: FALSE]</param>
		public static Tweener DOSpiral(
			this Rigidbody target, float duration, Vector3? axis = null,
			SpiralMode mode = SpiralMode.Expand, float speed = 1, float frequency = 10, float depth = 0, bool snapping = false
		) {
			if (Mathf.Approximately(speed, 0)) speed = 1;
			if (axis == null || axis.Value == Vector3.zero) axis = Vector3.forward;

			// This overload works in world position and moves through MovePosition, so the physics
			// step sees the motion instead of a teleport.
			TweenerCore<Vector3, Vector3, SpiralOptions> t
				= DOTween.To<Vector3, Vector3, SpiralOptions>(SpiralPlugin.Get(), () => target.position,
					target.MovePosition, axis.Value, duration).SetTarget(target);
			t.plugOptions.mode = mode;
			t.plugOptions.speed = speed;
			t.plugOptions.frequency = frequency;
			t.plugOptions.depth = depth;
			t.plugOptions.snapping = snapping;
			return t;
		}

		#endregion


		#endregion

	}
}
