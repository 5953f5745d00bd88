/*
 * Loads sets of sound-effect clips from asset bundles and registers them with SoundManager.
 * Effects are played by looking up their name in the sound table, and scene music is played under
 * a key made from the scene type. SwitchScene swaps the scene-specific set and keeps one shared
 * set loaded, and GetAudioClip searches the scene set before the shared one. Start must run first,
 * because both loaders use the bundle manager it fetches. VolumeCtrl and SetMaxVolume lower the
 * music toward BGMMinVolume and raise it back.
 */
using ClientCore;
using DG.Tweening;
using System;
using UnityEngine;

public class GSoundManager : MonoBehaviour
{
    /// <summary>
    /// SoundFile IDs of the loading window's sounds.
    /// </summary>
    public enum GAMESOUND
    {
        TRANS = 68,
        CLOSE = 69,
    }

    #region UnityEngine.AudioSource
    public AudioSource music;
    private string _musicName;

    public AudioSource sound;

    #endregion

    #region AudioClip
    private AudioClipsHolder _commonAudioClips;
    private AudioClipsHolder _sceneAudioClips;
    #endregion


    #region
    private bool _fadeOuting;
    private bool _fadeInning;
    private float _fadeInOutTime;
    private float _fadeInOutTimeMax = 1f;
    #endregion

    #region BGM尾巴
    /// <summary>
    /// Target music volume that VolumeCtrl uses when lowering; it is 0.2 by default and can be set
    /// in the Inspector.
    /// </summary>
    public float BGMMinVolume = 0.2f;
    #endregion

    private AssetBundleManager _bundleManager;
    private int speed = 3;
    private float volumeTo = 1f;

    public static GSoundManager instance
    {
        get
        {
            return Singleton<GSoundManager>.Instance;
        }
    }

    void Awake()
    {
        // The sources come from the scene object; one made by Singleton gets its own.
        if (music == null)
        {
            music = gameObject.AddComponent<AudioSource>();
        }
        if (sound == null)
        {
            sound = gameObject.AddComponent<AudioSource>();
        }
        Init();
    }

    void Start()
    {
        var ctx = Loxodon.Framework.Contexts.Context.GetApplicationContext();
        _bundleManager = ctx.GetService<AssetBundleManager>();
    }

    /// <summary>
    /// The bundle path comes from the lowercased text before the first underscore: "Level_Sounds"
    /// loads bundle "audio/prefabs/level" and asset "07.Audio/Prefabs/Level_Sounds.prefab", which
    /// is instantiated so its AudioClipsHolder can be returned.
    /// </summary>
    private AudioClipsHolder LoadAudioHolder(string name)
    {
        var strs = name.Split('_');
        var bundle = _bundleManager.GetBundle("audio/prefabs/" + strs[0].ToLower());
        var obj = bundle.LoadAsset<GameObject>("07.Audio/Prefabs/" + name + ".prefab");
        var go = Instantiate(obj);

        return go.GetComponent<AudioClipsHolder>();
    }

    public void SwitchScene(SceneType sceneType)
    {
        // Stopping the music, clearing connections and deleting saved effects is skipped when the
        // previous scene is INVALID.
        if (_lastScene != SceneType.INVALID)
        {
            SoundManager.StopMusic();
            SoundManager.Instance.soundConnections.Clear();
            _musicName = null;
            SoundManager.DeleteSFX();
        }
        _lastScene = sceneType;
        //加载场景音效
        string musicName = null;
        if (sceneType == SceneType.GAME)
        {
            musicName = "Level_Sounds";
        }
        else if (sceneType == SceneType.HALL)
        {
            musicName = "Map_Sounds";
        }

        if (musicName != null)
        {
            if (_sceneAudioClips != null)
            {
                if (_sceneAudioClips.name == musicName)
                {
                    return;
                }
                // The old set's clip names are removed from the effect group before its holder is
                // destroyed.
                foreach (var clip in _sceneAudioClips.soundList)
                {
                    SoundManager.RemoveFromSFXGroup(clip.name);
                }
                Destroy(_sceneAudioClips.gameObject);
            }
            _sceneAudioClips = LoadAudioHolder(musicName);
            SoundManager.SaveSFX(_sceneAudioClips.soundList.ToArray());
        }
        // The shared set is loaded once and kept across scene switches; scene types other than
        // GAME and HALL get only this set.
        if (_commonAudioClips == null)
        {
            _commonAudioClips = LoadAudioHolder("Common_Sounds");
            SoundManager.SaveSFX(_commonAudioClips.soundList.ToArray());
        }
    }

    public void StopAudio()
    {
        SoundManager.StopSFX();
    }

    public void PlayAudio(int soundId,float delay = 0,bool isLoop = false)
    {
        // The table row maps the numeric ID to a clip name, and SoundManager plays the effect by
        // that name.
        var table = TSingleton<TableDB>.Singleton.SoundFileTable[soundId];
        var aName = table.m_SoundName;
        SoundManager.PlaySFX(aName,isLoop,delay);
    }

    public AudioClip GetAudioClip(int soundid)
    {
        var table = TSingleton<TableDB>.Singleton.SoundFileTable[soundid];
        var name = table.m_SoundName;
        // Returns null before any scene set is loaded, even if the shared set holds the clip.
        if (_sceneAudioClips == null)
        {
            return null;
        }
        if (name == null)
        {
            Debug.Log("Sound Name null: " + name);
            return null;
        }
        var clip = _sceneAudioClips.TryGetAudioClip(name);
        if (clip == null)
        {
            clip = _commonAudioClips.TryGetAudioClip(name);
        }
        if (clip == null)
        {
            Debug.LogErrorFormat("clip {0} is null", name);
            return null;
        }
        return clip;
    }

    public void StopMusic()
    {
        SoundManager.StopMusic();
    }

    public void Init()
    {
        // The player's on flags are stored inverted, as off flags.
        SoundManager.Instance.offTheBGM = !PlayerData.instance.IsMusicOpen;
        SoundManager.Instance.offTheSFX = !PlayerData.instance.isSoundOpen;
    }

    public void RePlayMusic()
    {
        var sceneType = TSingleton<Scene>.Singleton.SceneType;
        string name = null;
        if (sceneType == SceneType.HALL)
        {
            name = "bgm_main";
        }
        else if (sceneType == SceneType.GAME)
        {
            name = "bgm_game";
        }
        if (name == null)
        {
            return;
        }
        PlayMusic(sceneType, name);
    }

    public void PlayMusic(SceneType sceneType, string name, bool loop = true)
    {
        string key = sceneType.ToString();

        // The clip is loaded and a connection added only when the name differs from the last one
        // played; otherwise the connection already stored under this scene's key is replayed. For
        // "bgm_main" in HALL the bundle is "audio/music/main", the asset is
        // "07.Audio/Music/bgm_main.mp3" and the key is "HALL".
        if (_musicName != name)
        {
            string searchName = name.Split('_')[1];
            var bundle = _bundleManager.GetBundle("audio/music/" + searchName);
            AudioClip musicClip = bundle.LoadAsset<AudioClip>("07.Audio/Music/" + name + ".mp3");

            SoundManager.AddSoundConnection(new SoundConnection(key, new AudioClip[] { musicClip }));
        }

        SoundManager.PlayConnection(key, false);
        _musicName = name;
    }

    private SceneType _lastScene;

    bool isChange;
    //场景添加地图动物后,对BGM进行处理
    [HideInInspector]
    public bool MapAIInScreen;
    /// <summary>
    /// Raising always sets the target to 1, while lowering happens only when MapAIInScreen is set
    /// and sets the target to BGMMinVolume.
    /// </summary>
    public void VolumeCtrl(bool add)
    {
        isChange = true;
        if (add)
        {
            volumeTo = 1;
            speed = 3;
        }
        else
        {
            if (!MapAIInScreen) return;
            volumeTo = BGMMinVolume;
            speed = -3;
        }
        Debug.Log("SetVolume:" + volumeTo);
        SoundManager.SetVolumeMusic(volumeTo);
    }
    //设定为最大音量
    public void SetMaxVolume()
    {
        // Sets both the music AudioSource and SoundManager's music volume to full.
        isChange = false;
        music.volume = 1f;
        Debug.Log("SetVolumeMax");
        SoundManager.SetVolumeMusic(1f);
    }
}
