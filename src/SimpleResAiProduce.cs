/*
 * Spawns the scene's story-dependent characters and a small group of path-walking characters.
 * Start loads one path prefab per simpleManages slot, then places characters and food according to
 * GameRecord.User.progressPlot. StartAI waits until progress reaches the plot node in
 * RestaurantProfitTable row 2. It then spawns the group the first time, or reactivates it later,
 * and fires StartAction so each member runs SimpleResAiAction.AiMovement. StopAI hides the group
 * and removes the food. The static instance lets those characters call AppearFood and RemoveFood.
 */
using ClientCore;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class SimpleResAiProduce : FilmInvolvedAI
{
    public static SimpleResAiProduce instance;

    public SWS.PathManager[] simpleManages;
    private List<int> SimpleAiPlayerID = new List<int>() { 21, 26, 27 };
    private List<UnityEngine.GameObject> ais = new List<UnityEngine.GameObject>();
    private int[] AiFoodID = { 19, 20, 21 };
    private Vector3[] AIFoodPos = { new Vector3(-10.96f,0.845f,7), new Vector3 (-11.22f, 1.066f, 7.29f), new Vector3(-5.06f, 0.9f, 7.45f) };
    public event Action StartAction;
    private List<int> AiList;
    private bool isLoadFood;
    protected override void Init()
    {
        // Assigns the static instance that SimpleResAiAction uses to reach the food methods.
        instance = this;
    }
    protected override void Start()
    {
        InitsimpleManages();

        ProduceOtherCharactors();
    }

    private void ProduceOtherCharactors()
    {
        // The progress ranges overlap, so several spawns can apply together. At 173, ProduceSam,
        // ProduceDog, ProduceBruno, the call for 171 and above, and the block for exactly 173 all
        // run. The call for 157 through 162 does not.
        if(GameRecord.User.progressPlot >= 24)
        {
            ProduceSam();
        }

        // Spawns for 120–133 and from 139 on; 134–138 is excluded.
        if ((GameRecord.User.progressPlot >= 120 && GameRecord.User.progressPlot < 134) || GameRecord.User.progressPlot >= 139)
        {
            ProduceDog();
        }

        if(GameRecord.User.progressPlot >= 155)
        {
            ProduceBruno();
        }

        if(GameRecord.User.progressPlot >= 157 && GameRecord.User.progressPlot < 163)
        {
            ProduceCharactor("Nakia", new Vector3(36.824f, 0, 6.9f), new Vector3(0, 270, 0), 6);
        }

        if (GameRecord.User.progressPlot >= 142 && GameRecord.User.progressPlot <= 144)
        {
            ProduceCharactor("Max", new Vector3(-1.85f, 0, 19.6f), Vector3.zero, 13);
        }
        if (GameRecord.User.progressPlot >= 171)
        {
            ProduceCharactor("Lily", new Vector3(24.25f, 0, 7.2f), new Vector3(0, -35, 0), 40);
        }
        if(GameRecord.User.progressPlot == 173)
        {
            ProduceCharactor("Nakia", new Vector3(36.75f, 0, 6.92f), new Vector3(0, 270, 0), 1);
            ProduceCharactor("Gorden", new Vector3(34.08f, 0, 6.44f), new Vector3(0, 90, 0), 0);
            ProduceFood(4, new Vector3(34.77f, 1.01f, 6.68f));
            ProduceFood(9, new Vector3(35.53f, 1.5f, 6.11f));
        }
    }

    void ProduceFood(int foodid , Vector3 pos)
    {
        GameObject obj = RPrefab.instance.Instantiate("Prefabs/Food/", TSingleton<TableDB>.Singleton.FoodsTable[foodid].m_PictureName);
        obj.transform.position = pos;
    }


    void ProduceBruno()
    {
        GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person", "Bruno");
        // Plays the instrument id stored by PlayInstruments.ShowPlayCG.
        obj.GetComponent<BrunoAI>().Play(PlayerData.instance.BrunoInstrumentType);
    }

    
    void ProduceSam()
    {
        GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person", "Sam");
        obj.GetComponent<SamAi>().SetAppearState();
    }
    
    void ProduceDog()
    {
        GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person", "Malamute");
        obj.GetComponent<DogAI>().StartAI();
    }

    void ProduceCharactor(string name, Vector3 pos, Vector3 rot, int AnimInt = 0)
    {
        GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person", name);
        obj.transform.position = pos;
        obj.transform.rotation = Quaternion.Euler(rot);
        // The animator parameter is the prefab name plus "Int", so a prefab named "Max" sets
        // "MaxInt".
        obj.GetComponent<Animator>().SetInteger(name + "Int", AnimInt);
    }

    void InitsimpleManages()
    {
        for (int i = 0; i < simpleManages.Length; i++)
        {
            // Uses the same loading pattern as PlayerMoveAi: SimpleResMove1, SimpleResMove2 and so
            // on.
            string pathname = "SimpleResMove" + (i + 1);
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/PlayerMovePath/", pathname);
            simpleManages[i] = obj.GetComponent<SWS.PathManager>();
        }
    }

    void ActionAi(SWS.PathManager[] pathManages, List<int> AiPlayerID)
    {
        // Later runs reuse the characters spawned the first time. SetActive(true) re-enables them
        // after StopAI hid them, and the existing StartAction subscriptions restart their
        // movement.
        if (ais.Count > 0)
        {
            for (int i = 0; i < ais.Count; i++)
            {
                ais[i].SetActive(true);
            }
        }
        else
        {
            // The group size is fixed at 3, and the end-of-path handlers count this value down.
            TSingleton<GoodsManager>.Singleton.SimpleResCount = 3;

            AiList = new List<int>();
            // With the three ids in SimpleAiPlayerID the count is not exceeded, so all three are
            // used. A longer list would get three distinct random picks instead.
            if (AiPlayerID.Count > TSingleton<GoodsManager>.Singleton.SimpleResCount)
            {
                List<int> Counts = new List<int>();
                while (Counts.Count != TSingleton<GoodsManager>.Singleton.SimpleResCount)
                {
                    int n = Global.Srand.Next(0, AiPlayerID.Count);
                    while (Counts.Contains(n))
                    {
                        n = Global.Srand.Next(0, AiPlayerID.Count);
                    }
                    Counts.Add(n);
                }
                foreach (int i in Counts)
                {
                    AiList.Add(AiPlayerID[i]);
                }
            }
            else
            {
                AiList = AiPlayerID;
            }
            
            for (int i = 0; i < AiList.Count; i++)
            {
                GameObject obj = RPrefab.instance.Instantiate("Prefabs/Person", TSingleton<TableDB>.Singleton.Characters[AiList[i]].m_CharacterName);
                ais.Add(obj);
                SimpleResAiAction sa = obj.GetComponent<SimpleResAiAction>();

                // Character i takes path i, so simpleManages needs at least as many entries as
                // AiList.
                sa.Smove.pathContainer = pathManages[i];

                // Subscribed only on first spawn, so each character's AiMovement runs once per
                // StartAction.
                StartAction += sa.AiMovement;
            }
        }        
        StartAction();
    }

    public override void StopAI()
    {
        // Acts only while the group is running. Deactivating each character triggers its
        // OnDisable, which clears that character's waypoint listeners and coroutines.
        if(TSingleton<GoodsManager>.Singleton.isInSimplePlayerActionAi)
        {
            TSingleton<GoodsManager>.Singleton.isInSimplePlayerActionAi = false;
            for (int i = 0; i < ais.Count; i++)
            {
                ais[i].SetActive(false);
            }
            RemoveFood();   
        }
    }

    public override void StartAI()
    {        
        // Both the plot threshold and the idle flag must hold, so a group that is already running
        // is not restarted.
        if (GameRecord.User.progressPlot >= TSingleton<TableDB>.Singleton.RestaurantProfitTable[2].m_PlotNode && TSingleton<GoodsManager>.Singleton.isInSimplePlayerActionAi == false)
        {
            TSingleton<GoodsManager>.Singleton.isInSimplePlayerActionAi = true;
            ActionAi(simpleManages, SimpleAiPlayerID);
        }
    }

    public void AppearFood()
    {
        // AiFoodID and AIFoodPos are read in parallel: food i appears at position i.
        for(int i = 0; i < AiFoodID.Length; i++)
        {
            GameObject obj = RPrefab.instance.Instantiate("Prefabs/Food/", TSingleton<TableDB>.Singleton.FoodsTable[AiFoodID[i]].m_PictureName);
            obj.transform.position = AIFoodPos[i];
        }
        isLoadFood = true;
    }

    public void RemoveFood()
    {
        if (isLoadFood)
        {
            for (int i = 0; i < AiFoodID.Length; i++)
            {
                // Each food is looked up as map object 10000 plus its food id, so food 19 becomes
                // 10019. Because of isLoadFood, repeated calls do nothing until AppearFood runs
                // again.
                MapObjectManager.instance.RemoveObject(MapObjectManager.instance.GetMapObject(10000 + AiFoodID[i]), false);
            }
            isLoadFood = false;
        }
    }
}
