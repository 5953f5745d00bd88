/*
 * Instantiates 3D models from Resources prefabs under Prefabs/Models/. Awake makes the component
 * reachable through the static instance. Start runs a coroutine that creates one model per item id
 * in the player's LargeMapData, waiting a frame between items. The model names come from the items
 * table. setModel leaves the copy at the prefab's world pose without a parent, while BuildModel
 * places it under CoffeeShop and returns it.
 */
using System.Collections;
using System.Collections.Generic;
using ClientCore;
using UnityEngine;
using UnityEngine.UI;

public class ModelControl : MonoBehaviour
{
    public GameObject CoffeeShop;
    private const string modelPath = "Prefabs/Models/";
    /// <summary>
    /// Set to whichever component last ran Awake.
    /// </summary>
    public static ModelControl instance;
    const string aniPath = "Prefabs/Models/";
    private void Awake()
    {
        instance = this;
    }
    // Use this for initialization
    void Start()
    {
        InitItem();
    }

    // Update is called once per frame
    void Update()
    {
    
    }

    //Force refresh level items
    public void InitItem()
    {
        // Each call starts a new pass that creates every model again.
        StartCoroutine(CreateModel());
    }
    IEnumerator CreateModel()
    {
        foreach (var item in GameRecord.User.LargeMapData)
        {
            setModel(TSingleton<TableDB>.Singleton.ItemsTable[item].m_ModleName, item);

            // Spreads the work so only one model is created per frame.
            yield return new WaitForEndOfFrame();
        }
    }
    public void setModel(string name, int itemId)
    {
        TableItems itemT = TSingleton<TableDB>.Singleton.ItemsTable[itemId];
        string path = string.Format("{0}{1}", modelPath, name);
        // The prefab must exist under Resources at this path; if not, Load gives null.
        var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        var goDetail = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
        goDetail.transform.position = prefab.transform.position;
    }
    public GameObject BuildModel(string name,int itemId)
    {
        TableItems itemT = TSingleton<TableDB>.Singleton.ItemsTable[itemId];
        string path = string.Format("{0}{1}", modelPath, name);
        var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        var goDetail = Instantiate(prefab, prefab.transform.position, prefab.transform.rotation) as GameObject;
        // SetParent keeps the world position, so the model stays where the prefab sits.
        goDetail.transform.SetParent(CoffeeShop.transform);
        return goDetail;
    }
    private void CreateItemsAni(string name, Transform parentTra)
    {
        string path = string.Format("{0}{1}", modelPath, name);
        var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        var goDetail = Instantiate(prefab, prefab.transform.localPosition, prefab.transform.localRotation) as GameObject;
        goDetail.transform.SetParent(parentTra);
        // The world pose after parenting equals the prefab's local pose, so copying it into the
        // local fields leaves the clone positioned under parentTra as the prefab is under its own
        // parent.
        goDetail.transform.localPosition = goDetail.transform.position;
        goDetail.transform.localRotation = goDetail.transform.rotation;
    }

    private void SetItems(string name, Transform parentTra)
    {
        string path = string.Format("{0}{1}", modelPath, name);
        var prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
        var goDetail = Instantiate(prefab, prefab.transform.localPosition, prefab.transform.localRotation) as GameObject;
        goDetail.transform.SetParent(parentTra);
        goDetail.transform.localPosition = goDetail.transform.position;
        goDetail.transform.localRotation = goDetail.transform.rotation;
    }
}
