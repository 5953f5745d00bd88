// Stand-in for CinemaDirector's timeline items: TimelineItem (an item at a fire time under a track of a
// cutscene), CinemaGlobalEvent (fires Trigger()) and CinemaActorEvent (fires Trigger(actor) for the actor of
// its ActorTrackGroup).
using UnityEngine;

namespace CinemaDirector
{
    public abstract class TimelineItem : MonoBehaviour
    {
        [SerializeField]
        protected float firetime = 0f;

        public float Firetime
        {
            get { return firetime; }
            set { firetime = value; }
        }

        // The cutscene this item belongs to (the nearest Cutscene above it).
        public Cutscene Cutscene
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Cutscene c = t.GetComponent<Cutscene>();
                    if (c != null) return c;
                }
                return null;
            }
        }

        // Called once by the cutscene before it first plays.
        public virtual void Initialize()
        {
        }

        public virtual void SetDefaults()
        {
        }

        internal abstract void Fire();

        internal virtual void Finish()
        {
        }
    }

    public abstract class CinemaGlobalEvent : TimelineItem
    {
        public abstract void Trigger();

        public virtual void Reverse()
        {
        }

        internal override void Fire()
        {
            Trigger();
        }
    }

    public abstract class CinemaActorEvent : TimelineItem
    {
        public abstract void Trigger(GameObject actor);

        public virtual void Reverse(GameObject actor)
        {
        }

        public virtual void Stop(GameObject actor)
        {
        }

        private ActorTrackGroup Group
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    ActorTrackGroup g = t.GetComponent<ActorTrackGroup>();
                    if (g != null) return g;
                }
                return null;
            }
        }

        internal override void Fire()
        {
            ActorTrackGroup group = Group;
            GameObject actor = null;
            if (group != null)
            {
                ActorTrackGroup.ActorID = group.actorId;
                actor = group.GetActor();
            }
            Trigger(actor);
        }

        internal override void Finish()
        {
            ActorTrackGroup group = Group;
            Stop(group != null ? group.GetActor() : null);
        }
    }
}
