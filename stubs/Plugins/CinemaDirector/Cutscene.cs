// Stand-in for CinemaDirector's Cutscene, TrackGroup, ActorTrackGroup and TimelineTrack. A cutscene object holds
// track groups, which hold tracks, which hold the items; Play runs the cutscene's clock with the frames and fires
// each item once when the running time reaches its fire time; Pause freezes the clock until Play is called again.
using System.Collections.Generic;
using UnityEngine;

namespace CinemaDirector
{
    public enum CutsceneState
    {
        Inactive,
        Playing,
        Paused
    }

    public class Cutscene : MonoBehaviour
    {
        [SerializeField]
        private float duration = 30f;

        private float runningTime;
        private CutsceneState state = CutsceneState.Inactive;
        private bool initialized;
        private readonly List<TimelineItem> pending = new List<TimelineItem>();
        private readonly List<TimelineItem> fired = new List<TimelineItem>();

        public float Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public float RunningTime
        {
            get { return runningTime; }
        }

        public CutsceneState State
        {
            get { return state; }
        }

        public void Play()
        {
            if (state == CutsceneState.Paused)
            {
                state = CutsceneState.Playing;
                return;
            }
            if (state == CutsceneState.Playing)
            {
                return;
            }
            TimelineItem[] items = GetComponentsInChildren<TimelineItem>(true);
            if (!initialized)
            {
                initialized = true;
                foreach (TimelineItem item in items)
                {
                    item.Initialize();
                }
            }
            pending.Clear();
            fired.Clear();
            for (int i = 0; i < items.Length; i++)
            {
                // stable order: by fire time, then by place in the hierarchy
                int at = pending.Count;
                while (at > 0 && pending[at - 1].Firetime > items[i].Firetime) at--;
                pending.Insert(at, items[i]);
            }
            runningTime = 0f;
            state = CutsceneState.Playing;
        }

        public void Pause()
        {
            if (state == CutsceneState.Playing)
            {
                state = CutsceneState.Paused;
            }
        }

        public void Stop()
        {
            if (state == CutsceneState.Inactive)
            {
                return;
            }
            state = CutsceneState.Inactive;
            runningTime = 0f;
            pending.Clear();
            foreach (TimelineItem item in fired)
            {
                if (item != null) item.Finish();
            }
            fired.Clear();
        }

        private void Update()
        {
            if (state != CutsceneState.Playing)
            {
                return;
            }
            runningTime += Time.deltaTime;
            while (pending.Count > 0 && state == CutsceneState.Playing && pending[0].Firetime <= runningTime)
            {
                TimelineItem item = pending[0];
                pending.RemoveAt(0);
                if (item == null) continue;
                fired.Add(item);
                item.Fire();
            }
            if (state == CutsceneState.Playing && pending.Count == 0 && runningTime >= duration)
            {
                Stop();
            }
        }
    }

    public class TrackGroup : MonoBehaviour
    {
    }

    // A group whose items act on one actor. In this game the actor is a map object found by its id when an
    // item fires (story characters are spawned at run time); the id is also published in the static ActorID,
    // which the game's items read while they trigger.
    public class ActorTrackGroup : TrackGroup
    {
        public static int ActorID;

        public int actorId;

        private Transform actor;

        public Transform Actor
        {
            get
            {
                GameObject go = GetActor();
                return go != null ? go.transform : null;
            }
            set { actor = value; }
        }

        internal GameObject GetActor()
        {
            if (actor != null)
            {
                return actor.gameObject;
            }
            if (actorId == 0 || MapObjectManager.instance == null)
            {
                return null;
            }
            MapObject mapObject = MapObjectManager.instance.GetMapObject(actorId);
            return mapObject != null ? mapObject.gameObject : null;
        }
    }

    public class TimelineTrack : MonoBehaviour
    {
    }
}
