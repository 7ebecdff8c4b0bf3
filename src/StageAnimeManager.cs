using System.Collections.Generic;

/// <summary>
/// The ssaes of the stage that is open, each with the koma it stands in.
/// </summary>
public class StageAnimeManager {
	public List<SsaeData> SsaeDataList = new List<SsaeData>();

	/// <summary>
	/// コマに入った時、そのコマのssaeのアニメを再生する
	/// </summary>
	/// <param name='koma'>
	/// コマ番号(0オリジン)。SsaeSettings.Komaは1オリジン
	/// </param>
	public void StartAtKomaCheck( int koma) {
		foreach( var data in SsaeDataList) {
			if( data.Koma == koma + 1) {
				data.Ssae.AnimationPlay( 0, 1, 0, 1, Script_SpriteStudio_Root.PlayStyle.NO_CHANGE, string.Empty, 0, string.Empty, 0);
			}
		}
	}
}
