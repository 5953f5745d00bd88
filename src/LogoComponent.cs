/*
 * Fades this element's alpha to zero over two seconds, then publishes LogoFadeOut and loads
 * StartScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using SharpCore;
using SharpCore.Messaging;

public class LogoComponent : MonoBehaviour
{
    void Start()
    {
        LeanTween.alpha(GetComponent<RectTransform>(), 0f, 2f).setOnComplete(LoadScene);
    }

    void LoadScene()
    {
        Messenger.Default.Publish<object>("LogoFadeOut", this);
        SceneManager.LoadScene("StartScene");
    }
}
