/*
 * Cutscene global event that turns screen effects on the map camera on or off, plus the mask
 * component that animates a black overlay shader. When SwitchOn is set, YellowFilter adds a
 * CameraEffect whose shader is taken from a Filter prefab, and BlueFilter activates the CameraMask
 * child and resets it for the chosen mode. When SwitchOn is clear, both effects are removed or
 * hidden. The mask then steps its shader values in Update.
 */
using UnityEngine;
using CinemaDirector;
[CutsceneItem("Match3", "CameraEffect", CutsceneItemGenre.GlobalItem)]
public class CameraEffectCtrl : CinemaCamearaEvent
{
    public FilterColor filterColor;
    public CameraEffect_balck.EffectType effectType;
    public float yellowspeed = 10;
    public bool SwitchOn = true;
    public override void Trigger()
    {
        base.Trigger();
        if (SwitchOn == true)
        {
            if (filterColor == FilterColor.YellowFilter)
            {
                CameraEffect ce = _mapCamera.gameObject.AddComponent<CameraEffect>();
                // The prefab is spawned only so its material's shader can be read; the instance is
                // destroyed right after.
                GameObject filter = ClientCore.RPrefab.instance.Instantiate("Prefabs/Food/", "Filter", null);
                ce.shader = filter.GetComponent<MeshRenderer>().sharedMaterial.shader;
                GameObject.Destroy(filter);
                ce.speed = yellowspeed;
                if (ce.shader != null) { ce.material = new Material(ce.shader); }
                else { print("shader加载目录无效！"); }
                // 158/255 ≈ 0.62 and 127/255 ≈ 0.50 with zero blue give a yellow-brown tint.
                ce.sepiaColor = new Color(158f/255, 127f/255, 0);
            }
            if (filterColor == FilterColor.BlueFilter)
            {
                CameraEffect_balck cameraCtrl = _mapCamera.gameObject.transform.Find("CameraMask").gameObject.GetComponent<CameraEffect_balck>();
                cameraCtrl.gameObject.SetActive(true);

                switch (effectType)
                {
                    case CameraEffect_balck.EffectType.HalfBlack:
                        cameraCtrl.resetNumToHalfBlack();
                        break;
                    case CameraEffect_balck.EffectType.TotalBlack:
                        cameraCtrl.resetNumToTotalBlack();
                        break;
                    case CameraEffect_balck.EffectType.ReverseBlack:
                        cameraCtrl.resetNumToReverseBlack();
                        break;
                }
                // Assigning effectType after the reset makes the next Update animate from the
                // reset values.
                cameraCtrl.effectType = effectType;
            }
        }
        else
        {
            if (_mapCamera.gameObject.GetComponent<CameraEffect>() != null)
            {
                GameObject.Destroy(_mapCamera.gameObject.GetComponent<CameraEffect>());
            }
            if (_mapCamera.gameObject.transform.Find("CameraMask").gameObject.activeSelf)
            {
                _mapCamera.gameObject.transform.Find("CameraMask").gameObject.SetActive(false);
            }
        }
    }
}
public class CameraEffect_balck : MonoBehaviour
{
    public EffectType effectType;
    /// <summary>
    /// Range limits only the Inspector slider. Update steps the value before it checks again, so it
    /// can overshoot: from 0.99, a 0.016 s frame at speed 0.8 gives about 1.003.
    /// </summary>
    [Range(0, 1)] public float CloseValue;
    public float StartSilder;
    public MeshRenderer shader_black;
    private float speed = 0.8f;
    public float startspeed = 3f;
    public enum EffectType
    {
        HalfBlack,
        TotalBlack,
        ReverseBlack,
    };

    /// <summary>
    /// Values move at a rate that does not depend on frame rate. HalfBlack raises StartSilder until
    /// it passes 3.5, which takes about 1.17 s from 0 at startspeed 3. TotalBlack raises CloseValue
    /// until it passes 1, which takes about 1.25 s.
    /// </summary>
    void Update()
    {
        switch (effectType)
        {
            case EffectType.HalfBlack:
                if (StartSilder <= 3.5f)
                {
                    StartSilder += Time.deltaTime * startspeed;
                    shader_black.material.SetFloat("_startsilder", StartSilder);
                }
                break;
            case EffectType.TotalBlack:
                if (CloseValue <= 1)
                {
                    CloseValue += Time.deltaTime * speed;
                    shader_black.material.SetFloat("_CloseValue", CloseValue);
                }
                break;
            // Starting from the reset values 1 and 5 at startspeed 3, CloseValue reaches 0 in
            // about 0.33 s and StartSilder in about 0.83 s. Either can end slightly negative.
            case EffectType.ReverseBlack:
                if (CloseValue > 0)
                {
                    CloseValue -= Time.deltaTime * startspeed;
                }
                if (StartSilder > 0)
                {
                    StartSilder -= Time.deltaTime * startspeed * 2;
                }
                shader_black.material.SetFloat("_CloseValue", CloseValue);
                shader_black.material.SetFloat("_startsilder", StartSilder);
                break;
                
        }
    }

    public void resetNumToHalfBlack()
    {
        CloseValue = 0;
        StartSilder = 0;
        shader_black.material.SetFloat("_startsilder", StartSilder);
        shader_black.material.SetFloat("_CloseValue", CloseValue);
    }
    /// <summary>
    /// Unlike the other resets, this leaves StartSilder and the shader untouched; the next Update
    /// pushes CloseValue to the shader.
    /// </summary>
    public void resetNumToTotalBlack()
    {
        CloseValue = 0;
    }
    public void resetNumToReverseBlack()
    {
        CloseValue = 1;
        StartSilder = 5;
        shader_black.material.SetFloat("_startsilder", StartSilder);
        shader_black.material.SetFloat("_CloseValue", CloseValue);
    }
}
