/*
 * Gives cutscene timeline items a length: an action starts at its inherited firetime and ends
 * duration later, and new items default to 5.
 */
using UnityEngine;
namespace CinemaDirector
{
    public abstract class TimelineAction : TimelineItem
    {
        [SerializeField]
        protected float duration;

        public float Duration { get { return duration; } set { duration = value; } }

        public float EndTime { get { return this.firetime + duration; } }

        /// <summary>
        /// Sets initial parameters of object, such as default length.
        /// </summary>
        public override void SetDefaults()
        {
            duration = 5;
        }
    }
}
