/*
 * Loads textures and sprites from local files, asset bundles or prefabs, and switches UI images to
 * a gray material. The prefab-based loaders log and return null when the prefab is missing;
 * otherwise they take the sprite from the prefab's SpriteRenderer.
 */
using Loxodon.Framework.Bundles;
using Loxodon.Framework.Contexts;
using Loxodon.Framework.Views;
using UnityEngine;
using UnityEngine.UI;
using ClientCore;
using System.IO;
using Ionic.Zlib;

namespace ClientCore
{
public class RTexture : RResource<RTexture>
{
    RTexture() { }

    public Texture2D LoadFromUrl(string url, int width, int height)
    {
        if (string.IsNullOrEmpty(url))
        {
            return null;
        }
        // The url is a local file path, checked with File.Exists before reading.
        if(!File.Exists(url))
        {
            return null;
        }
        MemoryStream mem = FileUtils.ReadFileByBytesFromLocal(url);
        if (mem == null)
        {
            return null;
        }
        // LoadImage replaces the width, height and format given here with those of the decoded
        // image data.
        Texture2D t = new Texture2D(width, height, TextureFormat.RGB24, false);
        t.LoadImage(mem.ToArray());
        t.Apply();
        mem.Close();
        return t;
    }

    public Sprite LoadSprite(string name)
    {
        ApplicationContext app = Context.GetApplicationContext();
        AssetBundleManager assetBundleManager = app.GetService<AssetBundleManager>();
        // An icon already held by AssetBundleManager takes precedence; the prefab under
        // Prefabs/Textures/ is loaded only when GetIcon returns null.
        Sprite sp = assetBundleManager.GetIcon(name);
        if (sp != null)
            return sp;

        GameObject go = Load(RResource<RTexture>.Fullname("Prefabs/Textures/", name), typeof(GameObject)) as GameObject;

        if (go == null)
        {
            ToolsFunctions.LogError("load texture error! can not find " + name + "in" + "Prefabs/Textures/");
            return null;
        }

        return go.GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite LoadItemsSprite(string name)
    {
        ApplicationContext app = Context.GetApplicationContext();
        AssetBundleManager assetBundleManager = app.GetService<AssetBundleManager>();

		Sprite sp = assetBundleManager.LoadSprite("ui/sprites/items", "03.UI/Sprites/Items/" + name + ".png");

        return sp;

    }

    public Sprite LoadObjSprite(string name)
    {
        AssetBundleManager assetBundleManager = Context.GetApplicationContext().GetService<AssetBundleManager>();
        IBundle bundle = assetBundleManager.GetBundle("piece/prefabs/element");

        var go = bundle.LoadAsset<GameObject>("02.Piece/Prefabs/Element/" + name + ".prefab");
        if (go == null)
        {
            ToolsFunctions.LogError("Prefab is null! path:" + name);
            return null;
        }

        // GetComponentInChildren also checks the root, so the SpriteRenderer may sit on the prefab
        // itself or on a child.
        return go.GetComponentInChildren<SpriteRenderer>().sprite;
    }

    public Sprite LoadCharacterSprite(string path, string name)
    {
        return UIManager.instance.LoadCharacterSprite(path, name);
    }

    public Sprite LoadSprite(string path, string name)
    {
        GameObject go = Load(RResource<RTexture>.Fullname(path, name), typeof(GameObject)) as GameObject;
        if (go == null)
        {
            ToolsFunctions.LogError("load texture error! can not find " + name + "in" + path);
            return null;
        }
        return go.GetComponent<SpriteRenderer>().sprite;
    }

    public void SetSpriteGray(Image image, bool bGray)
    {
        if (image != null)
        {
            if (bGray)
            {
                image.material = TSingleton<RMaterial>.Singleton.Load("ColoredGray");
            }
            else
            {
                // A null material makes the Image fall back to its default UI material, which
                // removes the gray look.
                image.material = null;
            }
        }
    }
}
}
