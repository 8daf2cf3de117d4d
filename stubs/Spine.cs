// Stand-in for the Spine runtime's SkeletonAnimation: it only remembers which animation each track
// plays (there is no renderer).
using System.Collections.Generic;
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    public Spine.AnimationState state = new Spine.AnimationState();

    /// <summary>Track 0's current animation, null before any.</summary>
    public string AnimationName { get { return state.Current(0); } }
}

namespace Spine
{
    public class AnimationState
    {
        private readonly Dictionary<int, string> tracks = new Dictionary<int, string>();

        public void SetAnimation(int trackIndex, string animationName, bool loop) { tracks[trackIndex] = animationName; }

        internal string Current(int trackIndex) { return tracks.TryGetValue(trackIndex, out string n) ? n : null; }
    }
}
