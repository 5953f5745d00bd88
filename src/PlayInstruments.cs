/*
 * On start, finds or spawns the object with a BrunoAI component and has it play the instrument id
 * in InstrumentType. When no film is playing, it also restarts that object's loop first.
 * ShowPlayCG stores an id for later spawns and starts the matching cutscene.
 */
using ClientCore;
using UnityEngine;

public class PlayInstruments : MonoBehaviour
{
    public int InstrumentType;
    BrunoAI Bruno;

    void Start()
    {
        ChangeInstruments(InstrumentType);
    }

    void ChangeInstruments(int id)
    {
        // Map object 38 is looked up; a prefab is instantiated only when that object lacks a
        // BrunoAI.
        Bruno = MapObjectManager.instance.GetMapObject(38).gameObject.GetComponent<BrunoAI>();

        if ( Bruno == null)
        {
            Bruno = RPrefab.instance.Instantiate("Prefabs/Person", "Bruno").GetComponent<BrunoAI>();
        }

        if (!GoodsManager.Singleton.isPlayFilm)
        {
            Bruno.StopAllCoroutines();
            Bruno.StartLoopPlay();
        }

        Bruno.Play(id);
    }


    public void ShowPlayCG(int id)
    {
        // Stored even for ids the switch ignores. SimpleResAiProduce.ProduceBruno reads this value
        // back.
        PlayerData.instance.BrunoInstrumentType = id;

        switch (id)
        {
            case 169:
                CutsceneManager.instance.Play("PlayPiano");
                break;
            case 170:
                CutsceneManager.instance.Play("PlayCello");
                break;
            case 171:
                CutsceneManager.instance.Play("PlayAccordion");
                break;
        }
    }



}
