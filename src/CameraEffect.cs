using UnityEngine;

/// <summary>
/// Yellow (sepia) tint over the map camera's image, added by the CameraEffect cutscene item and
/// removed by it. The tint fades in from none to full at speed tenths per second; the material
/// made from the filter shader carries the colour and the current strength.
/// </summary>
public class CameraEffect : MonoBehaviour
{
    public Shader shader;
    public Material material;
    public float speed = 10f;
    public Color sepiaColor = Color.white;

    private float _blend;

    void Update()
    {
        _blend = Mathf.Min(1f, _blend + Time.deltaTime * speed * 0.1f);
        if (material != null)
        {
            material.SetColor("_SepiaColor", sepiaColor);
            material.SetFloat("_Blend", _blend);
        }
    }
}
