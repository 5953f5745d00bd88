/*
 * Shows a speech box at a fixed pixel offset from the hero's screen position and moves it there
 * every frame. Start finds the box, its text and the camera by scene path, so Update relies on
 * Start having run first. The first Update starts a coroutine that shows the box for 2.5 seconds
 * and then hides it. A hero off screen hides the box sooner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpeakDialogBox : MonoBehaviour
{ 
    public Transform myHero;
    public static SpeakDialogBox instance;
    public int speakID;

    GameObject speakBox;
    Text speakText;
    Camera myCamera;

    float xOffset = 400;
    float yOffset = 200;
    /// <summary>
    /// Set to false on the first Update, so each component starts the show-and-hide coroutine only
    /// once.
    /// </summary>
    bool isBool = true;

    void Awake() {
        instance = this;
    }

    void Start() {
        speakBox = GameObject.Find("Canvas").GetComponent<RectTransform>().Find("SpeakBox").GetComponent<Image>().gameObject;
        myCamera = GameObject.Find("CameraTransform").GetComponent<Transform>().Find("IsoCamera").GetComponent<Camera>();
        speakText = speakBox.transform.Find("SpeakText").GetComponent<Text>();
  
    }

    void Update() {
        // The Vector2 conversion drops the depth from WorldToScreenPoint, leaving x and y in
        // pixels.
        Vector2 point = myCamera.WorldToScreenPoint(myHero.position);
        speakBox.GetComponent<RectTransform>().position = point + new Vector2(xOffset, yOffset);

        if (point.x > Screen.width || point.x < 0 || point.y > Screen.height || point.y < 0)
        {
            speakBox.GetComponent<RectTransform>().gameObject.SetActive(false);
        }
        if (isBool ) {
            isBool = false;
            StartCoroutine(CharaDialog());
        }

    }

    private IEnumerator CharaDialog()
    {
        speakBox.GetComponent<RectTransform>().gameObject.SetActive(true);

        yield return new WaitForSeconds(2.5f);
        speakBox.GetComponent<RectTransform>().gameObject.SetActive(false);

    }

}
