/*
 * Toggles background music and sound effects globally. Each call flips the saved setting through
 * GameRecord.System, then raises a flag on the AudioManager of every observer registered with
 * AudioSubject. The class also stores a numeric limit, 150 by default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using ClientCore;

public class AudioGlobal : TSingleton<AudioGlobal> {
    private AudioGlobal() {

    }

    public void mSetMusicOnOff() {
        ClientCore.GameRecord.System.SetMusicToggle(!ClientCore.GameRecord.System.IsMusicOn());
         
        IList<AudioObserver> tempObs = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < tempObs.Count; i++) {
            // The flag is set to true on every toggle, whichever way the setting flipped; each
            // observer must have an AudioManager or this throws.
            tempObs[i].AudioManager.GlobalMusicFlag = true;
        }
    }

    public void mSetSfxOnOff() {

        ClientCore.GameRecord.System.SetEffectMusicToggle(!ClientCore.GameRecord.System.IsEffectMusicOn());

        IList<AudioObserver> tempObs = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < tempObs.Count; i++) {
            tempObs[i].AudioManager.GlobalSfxflag = true;
        }
    }

    // 背景最大个数限制
    private int limited = 150;
	public int Limited
	{
		get { return limited; }
		set { limited = value; }
	}
}
