/*
 * Drives one AudioSource for an audio event and registers itself as an observer in the shared
 * AudioSubject list, so other managers can find it, reuse its source, fade it out or shift its bus
 * volume. audioSet runs once the properties are filled in: it drops the request if the same file
 * is still inside its limit window, then picks or reuses a source, loads the clip and applies
 * loop, volume, pitch, the action and any bus group change. Each Update then counts down the
 * limit, steps music fades and bus volume ramps, advances music playlists, reapplies global volume
 * and destroys finished instances. The rule string and the type codes that run parallel to the
 * file list decide looping, delays and lifetime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

/// <summary>
/// Guarantees that GetComponent&lt;AudioSource&gt;() in createAudioSourceByAction finds a source on
/// this GameObject.
/// </summary>
[RequireComponent (typeof (AudioSource))]
class AudioManager : MonoBehaviour {
	private int action;
	private AudioSource audioSource;
	private AudioSubject audioSubject;
	private int bus;
	private float bus_delay_last_now;
	private float bus_delay_last_past;
	private float bus_delay_now;
	private float bus_delay_past;
	private bool bus_resume_flag;
	private float bus_resume_now;
	private float bus_resume_past;
	private float bus_resume_volume_now;
	private float bus_resume_volume_past;
	private bool bus_start_flag;
	/// <summary>
	/// Per-bus target volumes copied from AudioBusGroups in mBusStart and indexed by bus.
	/// </summary>
	private float[] bus_volume_group_now;
	private float[] bus_volume_group_past;
	private AudioClip clip;
	private int define;
	private float delay;
	private AudioObserver destroyObserver;
	private string[,] fileList1;
	private string[,] fileList2;
	private bool global_music_flag;
	private bool global_sfx_flag;
	/// <summary>
	/// Milliseconds left in which audioSet refuses to start another instance of the same file;
	/// mLimitedUpdate counts it down.
	/// </summary>
	private int limited;
	private bool list_change_flag;
	private bool list_first_flag;
	private bool list_isstop_flag;
	private bool list_stop_flag;
	private int loop;
	private float music_fade_in;
	private bool music_fade_in_flag;
	private float music_fade_in_pirce;
	private bool music_fade_in_start_flag;
	private float music_fade_in_temp;
	private float music_fade_out;
	private bool music_fade_out_flag;
	private float music_fade_out_pirce;
	private bool music_fade_out_start_flag;
	private float music_fade_out_temp;
	private IList<AudioObserver> observers;
	/// <summary>
	/// Seconds since the last multi-entry playlist advance; only that advance resets it.
	/// </summary>
	private float time;
	/// <summary>
	/// Type codes parallel to fileList; many checks read index 0, so the list must hold at least
	/// one entry before audioSet runs.
	/// </summary>
	private List<int> type;

	/// <summary>
	/// Any AUDIO_TYPE other than these four falls through with no effect.
	/// </summary>
	public void AudioAction(AUDIO_TYPE type) {
		switch (type) {
			case AUDIO_TYPE.PLAY:
				audioSource.Play();
				break;
			case AUDIO_TYPE.PAUSE:
				audioSource.Pause();
				break;
			case AUDIO_TYPE.RESUME:
				audioSource.UnPause();
				break;
			case AUDIO_TYPE.STOP:
				audioSource.Stop();
				break;
		}
	}

	/// <summary>
	/// A bus change is pending while bus_group differs from bus_return and bus_group is nonzero.
	/// </summary>
	int bus_group = 1;	
	int bus_return = 1;
	float bus_volume = 1.0f;
	
	/// <summary>
	/// Lets the delayed start of a music entry of type -6 begin only once until it is re-armed.
	/// </summary>
	bool delay_yield_flag = true;
	
	string file = string.Empty;
	List<string> fileList = new List<string>();
	int global = 1;	
	/// <summary>
	/// Index into fileList of the next playlist entry.
	/// </summary>
	int list_num = 1;
	float pitch = 1.0f;
	float pitch_max = 1.0f;
	float pitch_min = 1.0f;
	string rule = string.Empty;
	float volume = 1.0f;
	float volume_max = 1.0f;
	float volume_min = 1.0f;

	public void audioSet() {
		bool flag = true;
		// A matching file whose limit is still above zero blocks the whole request, so a sound
		// retriggered inside its limit window is dropped.
		foreach (AudioObserver observer in observers) {
			if (observer.AudioManager.File == file && observer.AudioManager.limited > 0) {
				flag = false;
			}
		}
		// Re-arms the delayed start for music entries of type -6.
		if (rule == "music" && type[0] == -6) {
			delay_yield_flag = true;
		}
		if (flag) {
			// Must run before mFile, which needs audioSource assigned.
			createAudioSourceByAction();
			mFile();
			mLoop();
			// With a fade-in time the source starts silent, and musicFadeIn raises it to the
			// target volume.
			if (music_fade_in > 0) {
				audioSource.volume = 0;
			}
			else {
				mVolume(1);
			}
			mPitch();
			mAction();
			mBusStartFlag();
		}
	}

	private void Awake() {
		audioSubject = AudioSubject.GetInstance();
		// Later loops read this cached list reference.
		observers = audioSubject.getObservers();
	}

	private AudioSource createAudioSourceByAction() {
		bool flag = true;
		// Action 1 (play) on music evicts every registered music manager: each is faded out and
		// queued for removal, immediately or after delay seconds when the new entry's type is -6.
		if (action == 1)
		{
			foreach (AudioObserver observer in observers)
			{
			    if (rule == "music" && observer.AudioManager.Rule == "music")
				{
					if (type[0] == -6)
                        StartCoroutine(deleteObserverByYield(observer, delay));
                    else
                        deleteObserver(observer);
				}
			}
		}
		else
		{
			// For other actions the source of a registered manager with the same file is reused,
			// so pause, resume or stop reach the sound that is already playing; if several match,
			// the last one wins.
			foreach (AudioObserver observer in observers) {
				if (observer.AudioManager.File == file) {
					audioSource = observer.AudioManager.audioSource;
					flag = false;
				}
			}
		}
		// Only when nothing was reused does this manager use its own source and attach a new
		// observer; music also arms its fade-in.
		if (flag) {
			audioSource = GetComponent<AudioSource>();
			audioSubject.Attach(new AudioObserver(this));
			if (rule == "music") {
				music_fade_in_flag = true;
				music_fade_in_start_flag = true;
			}
			return audioSource;
		}
		// Returns null after reuse; audioSet ignores the return value either way.
		return null;
	}

	private void deleteObserver (AudioObserver observer) {
		// Nothing is destroyed here: the other manager fades out, and its musicFadeOut detaches
		// the recorded observer and destroys its GameObject once the fade time runs out.
		observer.AudioManager.MusicFadeOutFlag = true;	
		observer.AudioManager.MusicFadeOutStartFlag = true;
		observer.AudioManager.mDestroyObserver(observer);
	}

    private IEnumerator deleteObserverByYield (AudioObserver observer, float delay)
    {
        yield return new WaitForSeconds(delay);
        deleteObserver(observer);
    }

	/// <summary>
	/// Action 1 starts playback through the delay logic; 2, 3 and 4 pause, unpause and stop the
	/// current source.
	/// </summary>
	private void mAction() {
		switch (action) {
			case 1:
				mDelayByYield();
				if (list_first_flag && fileList.Count > 0) {
					// On the first play a head entry of type 0 or -3 plays only once: it is
					// removed together with its type, and list_num is lowered so it still points
					// at the same next entry, e.g. [A(0),B(-4)] with list_num 1 becomes [B] with
					// list_num 0.
					if (type[0] == 0 || type[0] == -3) {
						fileList.RemoveAt(0);
						type.RemoveAt(0);
						list_num--;
					}
				}
				list_first_flag = false;
				break;
			case 2:
				audioSource.Pause();
				break;
			case 3:
				audioSource.UnPause();
				break;
			case 4:
				audioSource.Stop();
				break;
		}
	}

	//--sound group
	private void mBusGroupResume() {
		// Runs after another manager set BusResumeFlag; it cancels any pending start ramp and
		// moves bus_volume toward bus_resume_past for bus_delay_past seconds, then restores
		// bus_group to bus_return.
		if (bus_resume_flag && list_change_flag == false) {
			if (bus_delay_now > 0) {
				bus_delay_now = 0f;
			}
			if (bus_delay_past > 0) {
				// Example: group now 0.4, past 1.0, delay 2 s gives a rate of (0.4-1.0)/2 = -0.3,
				// so subtracting it raises bus_volume by 0.3 per second until it reaches 1.0.
				bus_volume -= bus_resume_volume_past * Time.deltaTime;
				// Clamps in the direction of travel: a positive rate lowers the volume and stops
				// at the target from above, a negative rate raises it and stops from below.
				if (bus_resume_volume_past > 0 && bus_volume < bus_resume_past || bus_resume_volume_past < 0 && bus_volume > bus_resume_past) {
                    bus_volume = bus_resume_past;
                    mVolume(1);
                } else {
					mVolume(1);
                }
                bus_delay_past -= Time.deltaTime;
            } else {
                bus_group = bus_return;
                bus_volume = bus_resume_past;
                bus_resume_flag = false;
                mVolume(1);
            }
        }
    }
    /// <summary>
    /// While a group change is pending, mBusStart computes the ramp once, then bus_volume moves
    /// toward bus_resume_now; e.g. 1.0 toward 0.4 over 0.5 s gives (1.0-0.4)/0.5 = 1.2 per second.
    /// </summary>
    private void mBusGroupStart() {
        if (bus_group != bus_return && bus_group != 0 && list_change_flag == false) {
            if (bus_delay_now > 0) {
                mBusStart();
                bus_volume -= bus_resume_volume_now * Time.deltaTime;
                if (bus_resume_volume_now > 0 && bus_volume < bus_resume_now || bus_resume_volume_now < 0 && bus_volume > bus_resume_now)
                {
                    bus_volume = bus_resume_now;
                    mVolume(1);
                }
                else
                {
                    mVolume(1);
                }
                bus_delay_now -= Time.deltaTime;
            }
        }
    }
	/// <summary>
	/// Returns the observer that wraps this manager, or the passed placeholder if none does, and
	/// flags every other manager to ramp back when this one's group change has a nonzero return
	/// group.
	/// </summary>
	private AudioObserver mBusResume (AudioSubject audioSubject, AudioObserver tmp_observer) {
		foreach (AudioObserver observer in observers) {
			if (observer.AudioManager == this) {
                tmp_observer = observer;
			}
			else {
				if (bus_group != bus_return && bus_group != 0 && bus_return != 0) {
					observer.AudioManager.BusResumeFlag = true;
				}
			}
		}
		return tmp_observer;
	}

	private void mBusStart() {
		// Runs once per BusStartFlag; copying the singleton arrays element by element keeps later
		// changes on AudioBusGroups from shifting a ramp that has already started.
		if (bus_start_flag) {
            AudioBusGroups audioBusGroups = TSingleton<AudioBusGroups>.Singleton;
			bus_volume_group_now = new float[audioBusGroups.BusVolumeGroupNow.Length];
			bus_volume_group_past = new float[audioBusGroups.BusVolumeGroupPast.Length];
			for (int i = 0; i < audioBusGroups.BusVolumeGroupNow.Length; i++) {
				bus_volume_group_now[i] = audioBusGroups.BusVolumeGroupNow[i];
				bus_volume_group_past[i] = audioBusGroups.BusVolumeGroupPast[i];
			}
			bus_resume_volume_now = (bus_volume - bus_volume_group_now[bus]) / bus_delay_now;
			bus_resume_volume_past = (bus_volume_group_now[bus] - bus_volume_group_past[bus]) / bus_delay_past;
			bus_resume_now = bus_volume_group_now[bus];
			bus_resume_past = bus_volume_group_past[bus];
			bus_start_flag = false;
		}
	}

	private void mBusStartFlag() {
		// Sends the change to every registered observer, this one included once attached, so each
		// recomputes its own ramp on its next Update.
		if (bus_group != bus_return && bus_group != 0) {
            AudioBusGroups audioBusGroups = TSingleton<AudioBusGroups>.Singleton;
			foreach (AudioObserver observer in observers) {
				observer.AudioManager.BusStartFlag = true;
				observer.AudioManager.BusGroup = bus_group;
				observer.AudioManager.BusReturn = bus_return;
				observer.AudioManager.BusDelayPast = audioBusGroups.BusDelayPast;
				observer.AudioManager.BusDelayNow = audioBusGroups.BusDelayNow;
			}
		}
	}

	private void mDelay() {
		// A zero delay plays at once, and so does type -6, whose wait already happened in the
		// coroutine; otherwise the absolute value makes a negative table delay act like a positive
		// one.
		if (delay == 0 || type[0] == -6) {
			audioSource.Play();
		}
		else {
			audioSource.PlayDelayed(Math.Abs(delay));
		}
	}

	private void mDelayByYield() {
		// The flag flips at once, so repeated calls during the wait start no second coroutine;
		// entries of type -6 whose rule is not music are not started from this path.
		if (rule == "music" && type[0] == -6) {
			if (delay_yield_flag) {
				StartCoroutine(mDelayByYield(delay));
				delay_yield_flag = !delay_yield_flag;
			}
		}
		else {
			if (type[0] != -6) {
				mDelay();
			}
		}
	}

	private IEnumerator mDelayByYield (float delay) {
		yield return new WaitForSeconds(delay);
		mDelay();
		// Clears the flag again after playing, so only an explicit re-arm in audioSet allows
		// another delayed start.
		delay_yield_flag = false;
	}

	/// <summary>
	/// Order matters: other managers are told to ramp back first, AudioBusGroups is set back to the
	/// return group, and only then is this observer detached and the GameObject destroyed.
	/// </summary>
	private void mDestroy () {
		AudioObserver tmp_observer = new AudioObserver();
		tmp_observer = mBusResume(audioSubject, tmp_observer);
		//--sound bus group wait until effected
		if (bus_return != 0) {
            AudioBusGroups audioBusGroups = TSingleton<AudioBusGroups>.Singleton;
            audioBusGroups.BusGroup = bus_return;
            audioBusGroups.busGroupTableNow(audioBusGroups.BusGroup);
        }
		audioSubject.Detach(tmp_observer);

		Destroy(gameObject);
	}

	public void mDestroyisNotPlaying() {
		// Sound effects are destroyed as soon as they stop; music is destroyed that way only when
		// loop is -1, whose source loops and so stops only by an explicit stop.
		if (!audioSource.isPlaying && rule == "sfx" || !audioSource.isPlaying && rule == "music" && loop == -1) {
			mDestroy();
		}
	}
	
	private void mDestroyObserver(AudioObserver audioObserver) {
		// Remembered so musicFadeOut can detach this observer when the fade ends.
		destroyObserver = audioObserver;
	}

	private void mDetoryList() {
		// list_isstop_flag is set by mMusicListLoop once a single one-shot entry has already
		// played.
		if (!audioSource.isPlaying && list_isstop_flag) {
			mDestroy();
		}
	}

	private void mFile() {
        // An empty path means the clip is looked up directly under RAudio's base folder; the null
        // check only logs, and the assignment that follows still needs a source.
        clip = TSingleton<RAudio>.Singleton.Load(string.Empty, file);
        if (audioSource == null)
        {
            Debug.Log("audioSource is null " + file);
        }
        audioSource.clip = clip;
	}

	private void mGlobalVolume() {
		// The global flags are set from outside; volume is reapplied once and the flags cleared,
		// which for sound effects also draws a new random volume.
		if (global_music_flag || global_sfx_flag) {
			mVolume(1);
			global_music_flag = false;
			global_sfx_flag = false;
		}
	}
	
	private void mLimitedUpdate() {
		if (limited > 0) {
			// Counts down in whole milliseconds: at 60 fps, deltaTime of about 0.0167 s subtracts
			// 16 per frame, so a 100 ms limit lasts 7 frames.
			limited -= (int)(Time.deltaTime * 1000);
		}
	}

	private void mLoop() {
		// Loop -1 or above 0 loops the source; with loop 0 a single-entry music list loops unless
		// its type is 0 or -3, which instead marks it one-shot through list_stop_flag.
		if (loop == -1) {
			audioSource.loop = true; 
		}
		if (loop == 0) {
			if (rule == "music" && fileList.Count == 1) {
				if (type[0] == 0 || type[0] == -3) {
					list_stop_flag = true;
					audioSource.loop = false; 
				}
				else {
					audioSource.loop = true; 
				}
			}
			else {
				audioSource.loop = false; 
			}
		}
		if (loop > 0) {
			audioSource.loop = true; 
		}
	}

	private void mMusicListLoop() {
		// Runs only when music has stopped and loop is not -1; single entries either replay once
		// or restart from index 0, while longer lists step through their entries.
		if (!audioSource.isPlaying && rule == "music" && loop != -1) {
			if (fileList.Count == 1) {
				if (type[0] == 0 || type[0] == -3) {
				    // A single one-shot entry that has already played is marked for mDetoryList;
				    // otherwise it is replayed once and list_stop_flag set.
				    if (list_stop_flag) {
						list_isstop_flag = true;
				    }	
				    else {
				   		// A pending list change reapplies pitch, sends the bus change again and
				   		// re-arms fade-in for the next entry, and clears the flag that was holding
				   		// fades and bus ramps.
				   		if (list_change_flag) {
				     		mPitch();
				      		mBusStartFlag();
				      		list_change_flag = false;
						   	music_fade_in_flag = true;
						   	music_fade_in_start_flag = true;
				   		}
						file = fileList[0];
                        mFile();
                        if (audioSource.isActiveAndEnabled) {
                            mDelayByYield();
                        }
                        list_stop_flag = true;
				    }
				}
				else {
					list_num = 0;
					file = fileList[list_num];
					// Types -4 and -5 turn looping on for the restarted entry.
					if (type[list_num] == -5 || type[list_num] == -4) {
				    	audioSource.loop = true; 
                    }
					if (list_change_flag) {
						mPitch();
                        mBusStartFlag();
                        list_change_flag = false;
						music_fade_in_flag = true;
						music_fade_in_start_flag = true;
					}
					mFile();
					if (audioSource.isActiveAndEnabled) {
						mDelayByYield();
					}
				}
			}
			else if (fileList.Count > 1 && time > 0.1f) {
				file = fileList[list_num];
				// Example: [A(0),B(-4),C(-4)] with list_num 1 plays B and moves to 2, then C and
				// wraps to 0, then A, which is removed, giving [B,C] with list_num 0.
				if (type[list_num] == 0 || type[list_num] == -3) {
					fileList.RemoveAt(list_num);
					type.RemoveAt(list_num);
					list_num--;
				}
				list_num++;
				if (list_num >= fileList.Count) {
					list_num = 0;
				}
				if (list_change_flag) {
					mPitch();
					mBusStartFlag();
					list_change_flag = false;
					music_fade_in_flag = true;
					music_fade_in_start_flag = true;
				}
				mFile();
                if (audioSource.isActiveAndEnabled)
                {
                    mDelayByYield();
				}
				// The next advance now needs at least 0.1 s more.
				time = 0;
			}
		}
	}

	private void mPitch() {
        // Only sound effects get a pitch; equal bounds avoid the random draw.
        if (rule == "sfx") {
            if (pitch_min == pitch_max) {
                pitch = pitch_max;
            }
            else {
                pitch = ClientCore.ToolsFunctions.GetRandom(pitch_min, pitch_max);
            }
            audioSource.pitch = pitch;
        }
	}
	
	public void mSetLoopAndListNum() {
		// Turns looping off and rewinds the index, so the list starts over from its first entry
		// when playback next stops.
		audioSource.loop = false;
		list_num = 0;
	}

	private void musicFadeIn() {
		// On the first frame the per-second step is fixed, e.g. from 0 to volume 0.8 over 2 s
		// gives 0.4; music_fade_in itself is counted down to zero, and the exact volume is then
		// set.
		if (music_fade_in_flag && rule == "music" && list_change_flag == false) {
            if (music_fade_in_start_flag) {
                music_fade_in_pirce = (volume - audioSource.volume) / music_fade_in;
                music_fade_in_temp = audioSource.volume;
                music_fade_in_start_flag = false;
            }
           if (music_fade_in > 0) {
                music_fade_in_temp += music_fade_in_pirce * Time.deltaTime;
                mVolume(2);
                music_fade_in -= Time.deltaTime;
           }
           else {
                mVolume(1);
                music_fade_in_flag = false;
           }
        }
	}

	private void musicFadeOut() {
		// The step is the current volume divided by the fade time, so the volume reaches 0 when
		// time runs out; then the observer recorded by mDestroyObserver is detached and this
		// GameObject destroyed.
		if (music_fade_out_flag && rule == "music" && list_change_flag == false) {
            if (music_fade_out_start_flag) {
                music_fade_out_pirce = audioSource.volume / music_fade_out;
                music_fade_out_temp = audioSource.volume;
                music_fade_out_start_flag = false;
            }
           if (music_fade_out > 0) {
                music_fade_out_temp -= music_fade_out_pirce * Time.deltaTime;
                mVolume(3);
                music_fade_out -= Time.deltaTime;
            } 
            else {
                mVolume(1);
                audioSubject.Detach(destroyObserver);
                music_fade_out_flag = false;
                Destroy(gameObject);
            }
        }
	}
	
	/// <summary>
	/// num 1 uses volume, 2 the fade-in value and 3 the fade-out value; each is multiplied by 0 or
	/// 1 from the music or effects setting and by bus_volume, e.g. 1 × 0.8 × 0.5 = 0.4. A rule
	/// other than music or sfx keeps the factor at 1.
	/// </summary>
	private void mVolume(int num) {
		float tmp_global = 1;
		switch (rule) {
			case "music":
                if (ClientCore.GameRecord.System.IsMusicOn())
                {
                    tmp_global = 1;
                }
                else
                {
                    tmp_global = 0;
                }
				break;
			case "sfx":
                if (ClientCore.GameRecord.System.IsEffectMusicOn())
                {
                    tmp_global = 1;
                }
                else
                {
                    tmp_global = 0;
                }
                // Sound effects draw a new random volume in [volume_min, volume_max] on every
                // call, fades and bus ramps included.
                if (volume_min == volume_max)
                {
                    volume = volume_max;
                }
                else
                {
                    volume = ClientCore.ToolsFunctions.GetRandom(volume_min, volume_max);
                }
				break;
		}
		switch (num) {
			case 1:
				audioSource.volume = tmp_global * volume * bus_volume;
				break;
			case 2:
                audioSource.volume = tmp_global * music_fade_in_temp * bus_volume;
                break;
            case 3:
                audioSource.volume = tmp_global * music_fade_out_temp * bus_volume;
                break;
		}
	}
	
	private void Update() {
		// Destroy takes effect after the frame, so the steps after a destroying call still run
		// this frame.
		time += Time.deltaTime;
		mLimitedUpdate();
		musicFadeOut();
		musicFadeIn();
		mBusGroupStart();
		mBusGroupResume();
		mDetoryList();
		mMusicListLoop();
		mGlobalVolume();
		mDestroyisNotPlaying();
	}

	//action
	public int Action {
		get {
			return action; 
		}
		set {
			action = value;
		}
	}
	/// <summary>
	/// After reuse in createAudioSourceByAction this can be another manager's source.
	/// </summary>
	public AudioSource AudioSource {
		get {
			return audioSource;
		}
	}
	//bus group
	public int Bus {
		get {
			return bus;
		}
		set {
			bus = value;
		}
	}
	public float BusDelayLastNow {
		get {
			return bus_delay_last_now;
		}
		set {
			bus_delay_last_now = value;
		}
	}
	public float BusDelayLastPast {
		get {
			return bus_delay_last_past;
		}
		set {
			bus_delay_last_past = value;
		}
	}
	public float BusDelayNow {
		get {
			return bus_delay_now;
		}
		set {
			bus_delay_now = value;
		}
	}
	public float BusDelayPast {
		get {
			return bus_delay_past;
		}
		set {
			bus_delay_past = value;
		}
	}
	public int BusGroup {
		get {
			return bus_group;
		}
		set {
			bus_group = value;
		}
	}
	public bool BusResumeFlag {
		get {
			return bus_resume_flag;
		}
		set {
			bus_resume_flag = value;
		}
	}
	public float BusResumeNow {
		get {
			return bus_resume_now;
		}
		set {
			bus_resume_now = value;
		}
	}
	public float BusResumePast {
		get {
			return bus_resume_past;
		}
		set {
			bus_resume_past = value;
		}
	}
	public float BusResumeVolumeNow {
		get {
			return bus_resume_volume_now;
		}
		set {
			bus_resume_volume_now = value;
		}
	}
	public float BusResumeVolumePast {
		get {
			return bus_resume_volume_past;
		}
		set {
			bus_resume_volume_past = value;
		}
	}
	public int BusReturn {
		get {
			return bus_return;
		}
		set {
			bus_return = value;
		}
	}
	public bool BusStartFlag {
		get {
			return bus_start_flag;
		}
		set {
			bus_start_flag = value;
		}
	}
	public float BusVolume {
		get {
			return bus_volume;
		}
		set {
			bus_volume = value;
		}
	}
	public float[] BusVolumeGroupNow {
		get {
			return bus_volume_group_now;
		}
		set {
			bus_volume_group_now = value;
		}
	}
	public float[] BusVolumeGroupPast {
		get {
			return bus_volume_group_past;
		}
		set {
			bus_volume_group_past = value;
		}
	}
	//define
	public int Define {
		get {
			return define;
		}
		set {
			define = value;
		}
	}
	public float Delay {
		get {
			return delay;
		}
		set {
			delay = value;
		}
	}

	//file
	public string File {
		get {
			return file;
		}
		set {
			file = value;
		}
	}
	public List<string> FileList {
		get {
			return fileList;
		}
		set {
			fileList = value;
		}
	}
	public string[,] FileList1 {
		get {
			return fileList1;
		}
		set {
			fileList1 = value;
		}
	}
	public string[,] FileList2 {
		get {
			return fileList2;
		}
		set {
			fileList2 = value;
		}
	}
	//global
	public int Global {
		get {
			return global;
		}
		set {
			global = value;
		}
	}
	public bool GlobalMusicFlag {
		get {
			return global_music_flag;
		}
		set {
			global_music_flag = value;
		}
	}
	public bool GlobalSfxflag {
		get {
			return global_sfx_flag;
		}
		set {
			global_sfx_flag = value;
		}
	}
	//limited
	public int Limited {
		get {
			return limited;
		}
		set {
			limited = value;
		}
	}
	public int Loop {
		get {
			return loop;
		}
		set {
			loop = value;
		}
	}
	//list
	public bool ListChangeFlag {
		get {
			return list_change_flag;
		}
		set {
			list_change_flag = value;
		}
	}
	public bool ListFirstFlag {
		get {
			return list_first_flag;
		}
		set {
			list_first_flag = value;
		}
	}
	public bool ListStopFlag {
		get {
			return list_stop_flag;
		}
		set {
			list_stop_flag = value;
		}
	}
	//music
	public float MusicFadeIn {
		get {
			return music_fade_in;
		}
		set {
			music_fade_in = value;
		}
	}
	public bool MusicFadeInFlag { 
		get {
			return music_fade_in_flag;
		}
		set {
			music_fade_in_flag = value;
		}
	}
	public bool MusicFadeInStartFlag {
		get {
			return music_fade_in_start_flag;
		}
		set {
			music_fade_in_start_flag = value;
		}
	}
	public float MusicFadeOut {
		get {
			return music_fade_out;
		}
		set {
			music_fade_out = value;
		}
	}
	public bool MusicFadeOutFlag {
		get {
			return music_fade_out_flag;
		}
		set {
			music_fade_out_flag = value; 
		}
	}
	public bool MusicFadeOutStartFlag {
		get {
			return music_fade_out_start_flag;
		}
		set {
			music_fade_out_start_flag = value;
		}
	}
	//pitch
	public float PitchMax {
		get {
			return pitch_max;
		}
		set {
			pitch_max = value;
		}
	}
	public float PitchMin {
		get {
			return pitch_min;
		}
		set {
			pitch_min = value;
		}
	}
	//rule
	public string Rule {
		get {
			return rule;
		}
		set {
			rule = value;
		}
	}
	//type
	public List<int> Type {
		get {
			return type;
		}
		set {
			type = value;
		}
	}
	//volume
	public float Volume {
		get {
			return volume;
		}
		set {
			volume = value;
		}
	}
	public float VolumeMax {
		get {
			return volume_max;
		}
		set {
			volume_max = value;
		}
	}
	public float VolumeMin {
		get {
			return volume_min;
		}
		set {
			volume_min = value;
		}
	}
}
