// Stand-in for the Spine runtime (Spine.Unity.SkeletonAnimation, Spine.AnimationState, Spine.TrackEntry):
// a component that records which animation is set on each track; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
    public class TrackEntry
    {
        public int TrackIndex { get; internal set; }
        public string AnimationName { get; internal set; }
        public bool Loop { get; set; }
    }

    public class AnimationState
    {
        private readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        /// <summary>
        /// Any animation name is stored on the track as given, where the Spine runtime throws for
        /// an animation that is not in the skeleton data.
        /// </summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            TrackEntry entry = new TrackEntry { TrackIndex = trackIndex, AnimationName = animationName, Loop = loop };
            tracks[trackIndex] = entry;
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            TrackEntry entry;
            return tracks.TryGetValue(trackIndex, out entry) ? entry : null;
        }
    }
}

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer))]
    public class SkeletonAnimation : MonoBehaviour
    {
        private Spine.AnimationState _state;

        public Spine.AnimationState state
        {
            get
            {
                if (_state == null) _state = new Spine.AnimationState();
                return _state;
            }
        }
    }
}
