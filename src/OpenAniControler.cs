/*
 * Writes aniId into the Animator integer parameter named aniName on every frame.
 */
using UnityEngine;

public class OpenAniControler : MonoBehaviour {

    public int aniId;
    public string aniName;//control id

    bool aniLoop;


    // Update is called once per frame
    void Update()
    {
        GetComponent<Animator>().SetInteger(aniName, aniId);
    }
}
