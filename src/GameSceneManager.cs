/*
 * Loads the Unity scene of a Scene.txt row asynchronously. The caller pumps Update each frame, which
 * reports the progress (0..1) and calls the completion once: when the scene is loaded and active, or,
 * when the activation is held back, as soon as the load is ready to activate (progress 0.9).
 * ActiveScene then lets the held-back scene become active.
 */
using System;
using ClientCore;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameSceneManager
{
    private AsyncOperation _loading;
    private AsyncOperation _toActivate;
    private Action<float> _onProgress;
    private Action _onCompleted;

    public void LoadScene(int sceneTableId, Action<float> onProgress, Action onCompleted, bool activateWhenLoaded)
    {
        if (!TSingleton<TableDB>.Singleton.SceneConfigTable.ContainsRow(sceneTableId))
        {
            Debug.LogErrorFormat("LoadScene: no scene row {0}", sceneTableId);
            return;
        }
        string sceneName = TSingleton<TableDB>.Singleton.SceneConfigTable[sceneTableId].m_SceneName;
        _onProgress = onProgress;
        _onCompleted = onCompleted;
        _loading = SceneManager.LoadSceneAsync(sceneName);
        _loading.allowSceneActivation = activateWhenLoaded;
        _toActivate = activateWhenLoaded ? null : _loading;
    }

    public void ActiveScene()
    {
        if (_toActivate != null)
        {
            _toActivate.allowSceneActivation = true;
            _toActivate = null;
        }
    }

    public void Update()
    {
        if (_loading == null)
            return;

        // A held-back load stops at 0.9 until it may activate.
        float progress = Mathf.Min(_loading.progress / 0.9f, 1f);
        if (_onProgress != null)
            _onProgress(progress);

        if (_loading.isDone || (!_loading.allowSceneActivation && _loading.progress >= 0.9f))
        {
            _loading = null;
            Action onCompleted = _onCompleted;
            _onCompleted = null;
            if (onCompleted != null)
                onCompleted();
        }
    }
}
