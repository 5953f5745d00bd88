/*
 * On a press while the map camera is operable and no film is playing, casts a ray from this camera
 * and bounces the first Model-tagged object it hits.
 */
using ClientCore;
using UnityEngine;

public class MouseClick : MonoBehaviour
{
    private Camera camera;

    void Start()
    {
        camera = GetComponent<Camera>();
    }

    void Update()
    {
        if (MapCamera.current != null && MapCamera.current.operable && !TSingleton<GoodsManager>.Singleton.isPlayFilm && Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit) && hit.transform.tag == "Model")
            {
                // Ignores the tap while the object is still tweening, so bounces never overlap or
                // shift its height.
                if (LeanTween.isTweening(hit.transform.gameObject))
                {
                    return;
                }

                // Each step reads the current height when it starts, so +0.05, -0.1 and +0.05
                // bring it back to where it began: 1.0 goes to 1.05, then 0.95, then 1.0, over
                // 0.75 seconds.
                LeanTween.moveLocalY(hit.transform.gameObject, hit.transform.localPosition.y + 0.05f, 0.25f).setOnComplete(() =>
                {
                    LeanTween.moveLocalY(hit.transform.gameObject, hit.transform.localPosition.y - 0.1f, 0.25f).setOnComplete(() =>
                    {
                        LeanTween.moveLocalY(hit.transform.gameObject, hit.transform.localPosition.y + 0.05f, 0.25f).setOnComplete(() =>
                        {
                            return;
                        });

                    });


                });
            }
        }
    }



}
