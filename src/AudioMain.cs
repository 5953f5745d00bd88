/*
 * Singleton that holds the current audio table rows, resolves file and global rows by ID from
 * TableDB, and sends pause, resume or stop to every manager registered in the AudioSubject
 * observer list. fileInit and globalInit each overwrite their table property, so only the most
 * recent lookup is kept.
 */
using System.Collections.Generic;
using UnityEngine;
using ClientCore;

public class AudioMain : TSingleton<AudioMain> {
    private ClientCore.TableAudioAction ActionTable
    {
        get;
        set;
    }

    private ClientCore.TableAudioBus BusTable
    {
        get;
        set;
    }

    private ClientCore.TableAudioDefine DefineTable
    {
        get;
        set;
    }

    private ClientCore.TableAudioEvent EventTable
    {
        get;
        set;
    }

    private ClientCore.TableAudioFile FileTable
    {
        get;
        set;
    }

    private ClientCore.TableAudioGlobal GlobalTable
    {
        get;
        set;
    }

	AudioMain() {

	}

    public void eventInit (int eventID)
    {
    }

	/// <summary>
	/// On an unknown ID this logs an error and adds nothing to the name list; FileTable is then
	/// null because it is cleared before the lookup.
	/// </summary>
	void fileInit (int fileID) {
		FileTable = null;
		string file = string.Empty;
        if (!ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioFileTable.ContainsRow(fileID))
        {
		    ClientCore.ToolsFunctions.LogError("Init Scene Error! AudioFileTable id error! AudioFileTable id is["+fileID+"]");
		}
		else {
			FileTable = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioFileTable[fileID];
			file = FileTable.m_audioName;
			fileList.Add(file);
		}
	}

	void globalInit (int globalID) {
		// Managers whose rule is music skip this completely and keep whatever limit they already
		// have.
		if (audioManager.Rule != "music") {	
			GlobalTable = null;
			// An ID of -999 skips the table lookup and sets both limits to 0; any other ID must
			// exist in AudioGlobalTable, or only an error is logged.
			if (globalID != -999) {
                if (!ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioGlobalTable.ContainsRow(globalID))
                {
                    ClientCore.ToolsFunctions.LogError("Init Scene Error! AudioGlobalTable id error! AudioGlobalTable id is["+globalID+"]");
                }
                else
                {
                    GlobalTable = ClientCore.TSingleton<ClientCore.TableDB>.Singleton.AudioGlobalTable[globalID];
                    // The same millisecond value goes to the manager and to the AudioGlobal
                    // singleton.
                    audioManager.Limited = GlobalTable.m_Millisecond;
                    ClientCore.TSingleton<AudioGlobal>.Singleton.Limited = GlobalTable.m_Millisecond;
				}
			}
			else {
				audioManager.Limited = 0;
				ClientCore.TSingleton<AudioGlobal>.Singleton.Limited = 0;
            }
        }
    }

    public void Init (GameObject obj)
    {
        audio = obj;
    }

    public void PauseAllAudio()
    {
        // The three broadcast methods differ only in the AUDIO_TYPE they pass; each manager turns
        // it into Pause, UnPause or Stop on its AudioSource.
        IList<AudioObserver> observers = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < observers.Count; i++)
        {
            observers[i].AudioManager.AudioAction(ClientCore.AUDIO_TYPE.PAUSE);
        }
    }

    public void ResumeAllAudio()
    {
        IList<AudioObserver> observers = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < observers.Count; i++)
        {
            observers[i].AudioManager.AudioAction(ClientCore.AUDIO_TYPE.RESUME);
        }
    }

    public void StopAllAudio()
    {
        IList<AudioObserver> observers = AudioSubject.GetInstance().getObservers();
        for (int i = 0; i < observers.Count; i++)
        {
            observers[i].AudioManager.AudioAction(ClientCore.AUDIO_TYPE.STOP);
        }
    }

	int action;
	float mesc = 0.001f;
	GameObject audio;
    AudioManager audioManager;
    AudioBusGroups audioBusGroups;
	int define;
	int delay;
	List <string> fileList;
    float volumeUnit = 0.1f;
}
