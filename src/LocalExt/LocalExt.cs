/*
 * Extension methods that drive per-frame animations on Unity objects. Each start method launches a
 * coroutine on the given MonoBehaviour. That coroutine registers a finish callback on an
 * AnimationNumber, then every frame calls Frame and copies Current into an alpha, a position or a
 * scale. It stops right after the pass in which the callback has cleared its running flag.
 * Position and scale values are absolute, not offsets. GameObjectHelper keeps one static start
 * position shared by all its move animations and snaps the object to it plus a range when a move
 * finishes.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

namespace LocalExt
{
	public static class AnimationNumberExt
	{
		public static void StartCoroutine(this AnimationNumber an, MonoBehaviour mb)
		{
			mb.StartCoroutine (procStartCoroutine (an));
		}
		/// <summary>
		/// Advances the number with no target to write to, one Frame per rendered frame, until the
		/// finish callback has run.
		/// </summary>
		private static IEnumerator procStartCoroutine(AnimationNumber an)
		{
			// Captured by the finish lambda and checked after Frame, so the loop ends in the same
			// pass the callback clears it, without yielding once more.
			bool running = true;
			an.AddOnFinish (() => {
				running = false;
			});
			while (true) {
				an.Frame ();
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}
	}

	public static class SimplePolygonHelper
	{
		public static void StartAlphaFading(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber alpha) {
			StartAlphaFading (sp, mono, alpha, null);
		}
		public static void StartAlphaFading(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber alpha, Action onFinish) {
			mono.StartCoroutine (alphaFadingProc (sp, alpha, onFinish));
		}
		/// <summary>
		/// Unlike the other procs here, onFinish is called from the coroutine after the last
		/// SetAlpha, so the final alpha is already applied when it runs.
		/// </summary>
		private static IEnumerator alphaFadingProc(SimplePolygon sp, AnimationNumber alpha, Action onFinish)
		{
			bool running = true;
			alpha.AddOnFinish (() => {
				running = false;
			});
			while (true) {
				alpha.Frame ();
				sp.SetAlpha (alpha.Current);
				if (!running) {
					if (onFinish != null) {
						onFinish ();
					}
					yield break;
				}
				yield return null;
			}
		}


		public static void StartAlphaFading(this SimplePolygon3 sp, MonoBehaviour mono, AnimationNumber alpha) {
			StartAlphaFading (sp, mono, alpha, null);
		}
		public static void StartAlphaFading(this SimplePolygon3 sp, MonoBehaviour mono, AnimationNumber alpha, Action onFinish) {
			mono.StartCoroutine (alphaFadingProc (sp, alpha, onFinish));
		}
		/// <summary>
		/// onFinish runs inside the finish callback itself, so if Frame raises finish it is called
		/// before that pass's SetAlpha.
		/// </summary>
		private static IEnumerator alphaFadingProc(SimplePolygon3 sp, AnimationNumber alpha, Action onFinish)
		{
			bool running = true;
			alpha.AddOnFinish (() => {
				running = false;
				if (onFinish != null) {
					onFinish ();
				}
			});
			while (true) {
				alpha.Frame ();
				sp.SetAlpha (alpha.Current);
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}


		public enum LocalXYFlag
		{
			X,
			Y
		}
		/// <summary>
		/// The X variant forwards onFinish, while the Y variant always passes null.
		/// </summary>
		public static void startMoveAnimationX(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber move, Action onFinish)
		{
			sp.startMoveAnimation (mono, move, onFinish, LocalXYFlag.X);
		}
		public static void startMoveAnimationY(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber move)
		{
			sp.startMoveAnimation (mono, move, null, LocalXYFlag.Y);
		}
		public static void startMoveAnimation(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber move, Action onFinish, LocalXYFlag xyFlag)
		{
			mono.StartCoroutine (moveProc (sp, move, onFinish, xyFlag));
		}

		/// <summary>
		/// tmp is read once before the loop and written back whole each frame, so the other axes
		/// stay at their starting values even if other code moves them meanwhile. Current is an
		/// absolute local coordinate: Current 120 sets x to 120 wherever the object began.
		/// </summary>
		private static IEnumerator moveProc(SimplePolygon sp, AnimationNumber pos, Action onFinish, LocalXYFlag xyFlag)
		{
			bool running = true;
			pos.AddOnFinish (() => {
				running = false;
				if (onFinish != null) {
					onFinish ();
				}
			});
			Vector3 tmp = sp.transform.localPosition;
			while (true) {
				pos.Frame ();
				// Any flag other than X moves Y.
				if (xyFlag == LocalXYFlag.X) {
					tmp.x = pos.Current;
				} else {
					tmp.y = pos.Current;
				}
				sp.transform.localPosition = tmp;
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}


		public static void startScaleAnimationX(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber scale)
		{
			sp.startScaleAnimation (mono, scale, null, LocalXYFlag.X);
		}
		public static void startScaleAnimationY(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber scale)
		{
			sp.startScaleAnimation (mono, scale, null, LocalXYFlag.Y);
		}
		public static void startScaleAnimation(this SimplePolygon sp, MonoBehaviour mono, AnimationNumber scale, Action onFinish, LocalXYFlag xyFlag)
		{
			mono.StartCoroutine (scaleProc (sp, scale, onFinish, xyFlag));
		}

		/// <summary>
		/// z always keeps the value captured at start; only x or y follows Current.
		/// </summary>
		private static IEnumerator scaleProc(SimplePolygon sp, AnimationNumber scale, Action onFinish, LocalXYFlag xyFlag)
		{
			bool running = true;
			scale.AddOnFinish (() => {
				running = false;
				if (onFinish != null) {
					onFinish ();
				}
			});
			Vector3 tmp = sp.transform.localScale;
			while (true) {
				scale.Frame ();
				if (xyFlag == LocalXYFlag.X) {
					tmp.x = scale.Current;
				} else if (xyFlag == LocalXYFlag.Y) {
					tmp.y = scale.Current;
				} else {
					tmp.x = scale.Current;
					tmp.y = scale.Current;
				}
				sp.transform.localScale = tmp;
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}
	}



	/// <summary>
	/// Same animations as SimplePolygonHelper but for SpriteRenderer, with onFinish called from the
	/// finish callback in every proc.
	/// </summary>
	public static class SpriteRendererHelper
	{
		public static void StartAlphaFading(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber alpha) {
			StartAlphaFading (sp, mono, alpha, null);
		}
		public static void StartAlphaFading(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber alpha, Action onFinish) {
			mono.StartCoroutine (alphaFadingProc (sp, alpha, onFinish));
		}
		private static IEnumerator alphaFadingProc(SpriteRenderer sp, AnimationNumber alpha, Action onFinish)
		{
			bool running = true;
			alpha.AddOnFinish (() => {
				running = false;
				if (onFinish != null) {
					onFinish ();
				}
			});
			while (true) {
				alpha.Frame ();
				// Color is re-read every frame and only its alpha replaced, so rgb changes made by
				// other code are kept, unlike the position and scale procs, which reuse one
				// captured vector.
				Color c = sp.color;
				c.a = alpha.Current;
				sp.color = c;
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}


		public enum LocalXYFlag
		{
			X,
			Y
		}
		public static void startMoveAnimationX(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber move, Action onFinish)
		{
			sp.startMoveAnimation (mono, move, onFinish, LocalXYFlag.X);
		}
		public static void startMoveAnimationY(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber move)
		{
			sp.startMoveAnimation (mono, move, null, LocalXYFlag.Y);
		}
		public static void startMoveAnimation(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber move, Action onFinish, LocalXYFlag xyFlag)
		{
			mono.StartCoroutine (moveProc (sp, move, onFinish, xyFlag));
		}

		private static IEnumerator moveProc(SpriteRenderer sp, AnimationNumber pos, Action onFinish, LocalXYFlag xyFlag)
		{
			bool running = true;
			pos.AddOnFinish (() => {
				running = false;
				if (onFinish != null) {
					onFinish ();
				}
			});
			Vector3 tmp = sp.transform.localPosition;
			while (true) {
				pos.Frame ();
				if (xyFlag == LocalXYFlag.X) {
					tmp.x = pos.Current;
				} else {
					tmp.y = pos.Current;
				}
				sp.transform.localPosition = tmp;
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}


		public static void startScaleAnimationX(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber scale)
		{
			sp.startScaleAnimation (mono, scale, null, LocalXYFlag.X);
		}
		public static void startScaleAnimationY(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber scale)
		{
			sp.startScaleAnimation (mono, scale, null, LocalXYFlag.Y);
		}
		public static void startScaleAnimation(this SpriteRenderer sp, MonoBehaviour mono, AnimationNumber scale, Action onFinish, LocalXYFlag xyFlag)
		{
			mono.StartCoroutine (scaleProc (sp, scale, onFinish, xyFlag));
		}

		private static IEnumerator scaleProc(SpriteRenderer sp, AnimationNumber scale, Action onFinish, LocalXYFlag xyFlag)
		{
			bool running = true;
			scale.AddOnFinish (() => {
				running = false;
				if (onFinish != null) {
					onFinish ();
				}
			});
			Vector3 tmp = sp.transform.localScale;
			while (true) {
				scale.Frame ();
				if (xyFlag == LocalXYFlag.X) {
					tmp.x = scale.Current;
				} else if (xyFlag == LocalXYFlag.Y) {
					tmp.y = scale.Current;
				} else {
					tmp.x = scale.Current;
					tmp.y = scale.Current;
				}
				sp.transform.localScale = tmp;
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}
	}

	public static class GameObjectHelper
	{
		public enum LocalXYFlag
		{
			X,
			Y,
			Both
		};
		/// <summary>
		/// One start position shared by every move animation of this class and set by each
		/// startMoveAnimation call. A later start, on any object, replaces the value an earlier
		/// running move will snap from when it finishes.
		/// </summary>
		static Vector3 defaultPos;
		public static void startMoveAnimationX(this GameObject gm, MonoBehaviour mono, float range, AnimationNumber move, Action onFinish)
		{
			gm.startMoveAnimation (mono, range, move, onFinish, LocalXYFlag.X);
		}
		public static void startMoveAnimationY(this GameObject gm, MonoBehaviour mono, float range, AnimationNumber move, Action onFinish)
		{
			gm.startMoveAnimation (mono, range, move, onFinish, LocalXYFlag.Y);
		}
		public static void startMoveAnimationXY(this GameObject gm, MonoBehaviour mono, float rangeX, float rangeY, AnimationNumber moveX, AnimationNumber moveY, Action onFinish)
		{
			gm.startMoveAnimation (mono, rangeX, rangeY, moveX, moveY, onFinish, LocalXYFlag.Both);
		}
		public static void startMoveAnimation(this GameObject gm, MonoBehaviour mono, float range, AnimationNumber move, Action onFinish, LocalXYFlag xyFlag)
		{
			defaultPos = gm.transform.localPosition;
			mono.StartCoroutine (moveProc (gm, range, move, onFinish, xyFlag));
		}
		public static void startMoveAnimation(this GameObject gm, MonoBehaviour mono, float rangeX, float rangeY, AnimationNumber moveX, AnimationNumber moveY, Action onFinish, LocalXYFlag xyFlag)
		{
			defaultPos = gm.transform.localPosition;
			mono.StartCoroutine (moveProc (gm, rangeX, rangeY, moveX, moveY, onFinish, xyFlag));
		}

		private static IEnumerator moveProc(GameObject gm, float range, AnimationNumber pos, Action onFinish, LocalXYFlag xyFlag)
		{
			bool running = true;
			// On finish, the object is placed at defaultPos plus range on the moved axis, whatever
			// the last Current was; start (10, 5, 0), X and range 20 give (30, 5, 0).
			pos.AddOnFinish (() => {
				running = false;
				Vector3 newPos = defaultPos;
				if (xyFlag == LocalXYFlag.X) {
					newPos.x += range;
				} else {
					newPos.y += range;
				}
				gm.transform.localPosition = newPos;
				if (onFinish != null) {
					onFinish ();
				}
			});
			// If gm is null the origin is used, and the loop then writes nothing.
			Vector3 tmp = new Vector3 (0, 0, 0);
			if (gm != null) {
				tmp = gm.transform.localPosition;
			}
			while (true) {
				pos.Frame ();
				if (xyFlag == LocalXYFlag.X) {
					tmp.x = pos.Current;
				} else {
					tmp.y = pos.Current;	// LocalXYFlag.Y & LocalXYFlag.Both
				}
				// Skipped once finished, so this pass's Current cannot overwrite the snapped
				// position.
				if (gm != null && running) {
					gm.transform.localPosition = tmp;
				}
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}
		private static IEnumerator moveProc(GameObject gm, float rangeX, float rangeY, AnimationNumber posX, AnimationNumber posY, Action onFinish, LocalXYFlag xyFlag)
		{
			bool running = true;
			// Only posX's finish ends the move and triggers the snap to defaultPos plus (rangeX,
			// rangeY). posY is advanced alongside it, but its own finish is not watched.
			posX.AddOnFinish (() => {
				running = false;
				Vector3 newPos = defaultPos;
				newPos.x += rangeX;
				newPos.y += rangeY;
				gm.transform.localPosition = newPos;
				if (onFinish != null) {
					onFinish ();
				}
			});
			Vector3 tmp = new Vector3 (0, 0, 0);
			if (gm != null) {
				tmp = gm.transform.localPosition;
			}
			while (true) {
				posX.Frame ();
				posY.Frame ();
				tmp.x = posX.Current;
				tmp.y = posY.Current;
				if (gm != null && running) {
					gm.transform.localPosition = tmp;
				}
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}

		public static void startScaleAnimationX(this GameObject go, MonoBehaviour mono, AnimationNumber scale)
		{
			go.startScaleAnimation (mono, scale, null, LocalXYFlag.X);
		}
		public static void startScaleAnimationY(this GameObject go, MonoBehaviour mono, AnimationNumber scale)
		{
			go.startScaleAnimation (mono, scale, null, LocalXYFlag.Y);
		}
		public static void startScaleAnimation(this GameObject go, MonoBehaviour mono, AnimationNumber scale)
		{
			go.startScaleAnimation (mono, scale, null, LocalXYFlag.Both);
		}
		public static void startScaleAnimation(this GameObject go, MonoBehaviour mono, AnimationNumber scale, Action onFinish, LocalXYFlag xyFlag)
		{
			mono.StartCoroutine (scaleProc (go, scale, onFinish, xyFlag));
		}

		/// <summary>
		/// Both sets x and y to the same Current, while z keeps its starting value.
		/// </summary>
		private static IEnumerator scaleProc(GameObject go, AnimationNumber scale, Action onFinish, LocalXYFlag xyFlag)
		{
			bool running = true;
			scale.AddOnFinish (() => {
				running = false;
				if (onFinish != null) {
					onFinish ();
				}
			});
			Vector3 tmp = go.transform.localScale;
			while (true) {
				scale.Frame ();
				if (xyFlag == LocalXYFlag.X) {
					tmp.x = scale.Current;
				} else if (xyFlag == LocalXYFlag.Y) {
					tmp.y = scale.Current;
				} else {
					tmp.x = scale.Current;
					tmp.y = scale.Current;
				}
				go.transform.localScale = tmp;
				if (!running) {
					yield break;
				}
				yield return null;
			}
		}

		/// <summary>
		/// Renderer.materials returns a new array, so every slot is replaced in that copy and the
		/// whole array is assigned back. The object must have a Renderer, and every slot gets the
		/// same mat.
		/// </summary>
		public static void ChangeAllMaterials(this GameObject go, Material mat)
		{
			Material[] mats = go.GetComponent<Renderer> ().materials;

			if (mats == null) {
				return;
			}

			for (int j = 0; j < mats.Length; j++) {
				mats [j] = mat;
			}
		
			go.GetComponent<Renderer> ().materials = mats;
		}
	}
}
