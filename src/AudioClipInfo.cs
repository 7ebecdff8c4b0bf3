using System.Collections.Generic;
using UnityEngine;

namespace LocalSystem {
	/// <summary>
	/// A clip that may play several times at once, up to maxPlayingNum: the SEInfo of each free
	/// slot waits in stockList, those that play are in playingList.
	/// </summary>
	public class AudioClipInfo {
		public AudioClip clip;
		public float initVolume;
		public SortedList<int, SEInfo> stockList = new SortedList<int, SEInfo>();
		public List<SEInfo> playingList = new List<SEInfo>();

		public AudioClipInfo( int maxPlayingNum, float initVolume) {
			this.initVolume = initVolume;
			for( int i = 0; i < maxPlayingNum; i++) {
				stockList.Add( i, new SEInfo( i, 0f, initVolume));
			}
		}
	}

	public class SEInfo {
		public int index;
		/// <summary>
		/// 再生の残り時間(秒)
		/// </summary>
		public float curTime;
		public float volume;

		public SEInfo( int index, float curTime, float volume) {
			this.index = index;
			this.curTime = curTime;
			this.volume = volume;
		}
	}
}
