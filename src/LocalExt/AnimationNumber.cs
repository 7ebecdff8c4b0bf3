using System;
using System.Collections.Generic;

namespace LocalExt
{
	/// <summary>
	/// A number that goes from start to end in a given count of frames, one step each Frame.
	/// </summary>
	public class AnimationNumber
	{
		float start;
		float end;
		int frameNum;
		int frame = 0;
		List<Action> onFinish = new List<Action> ();

		public AnimationNumber(float start, float end, int frameNum)
		{
			this.start = start;
			this.end = end;
			this.frameNum = frameNum;
			Current = frameNum > 0 ? start : end;
		}

		public float Current { get; private set; }

		public void AddOnFinish(Action action)
		{
			onFinish.Add (action);
		}

		/// <summary>
		/// Advances one frame. The frame that reaches the end calls the finish callbacks, once.
		/// </summary>
		public void Frame()
		{
			if (frame >= frameNum && frame > 0) {
				return;
			}
			frame++;
			if (frame >= frameNum) {
				Current = end;
				foreach (var action in onFinish) {
					action ();
				}
				return;
			}
			Current = start + (end - start) * frame / frameNum;
		}
	}
}
