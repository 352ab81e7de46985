// Stand-in for the Spine runtime: animation tracks that keep what is set on them and report each completed run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Spine
{
    public class Animation
    {
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public string Name { get; }

        public float Duration { get; }
    }

    public class ExposedList<T> : List<T>
    {
        public ExposedList()
        {
        }

        public ExposedList(IEnumerable<T> items) : base(items)
        {
        }

        public new ExposedList<TOutput> ConvertAll<TOutput>(Converter<T, TOutput> converter)
        {
            return new ExposedList<TOutput>(this.Select(x => converter(x)));
        }
    }

    public class SkeletonData
    {
        public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

        /// <summary>
        /// There is no skeleton art here: an animation not in the data lasts one second.
        /// </summary>
        internal Animation FindAnimation(string name)
        {
            return Animations.FirstOrDefault(x => x.Name == name) ?? new Animation(name, 1);
        }
    }

    public class TrackEntry
    {
        internal TrackEntry(Animation animation, bool loop, float delay)
        {
            Animation = animation;
            Loop = loop;
            Delay = delay;
        }

        public Animation Animation { get; }

        internal bool Loop { get; }

        internal float Delay { get; set; }

        public float AnimationTime { get; internal set; }
    }

    public delegate void TrackEntryDelegate(TrackEntry trackEntry);

    /// <summary>
    /// Each track plays its current entry, then the ones queued after it; Complete is raised each
    /// time an entry's animation has run its whole duration.
    /// </summary>
    public class AnimationState
    {
        private readonly SkeletonData _data;
        private readonly Dictionary<int, List<TrackEntry>> _tracks = new Dictionary<int, List<TrackEntry>>();

        public event TrackEntryDelegate Complete;

        public AnimationState(SkeletonData data)
        {
            _data = data;
        }

        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var entry = new TrackEntry(_data.FindAnimation(animationName), loop, 0);
            _tracks[trackIndex] = new List<TrackEntry> { entry };
            return entry;
        }

        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var entry = new TrackEntry(_data.FindAnimation(animationName), loop, delay);
            if (!_tracks.TryGetValue(trackIndex, out var track))
                _tracks[trackIndex] = track = new List<TrackEntry>();
            track.Add(entry);
            return entry;
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return _tracks.TryGetValue(trackIndex, out var track) ? track.FirstOrDefault() : null;
        }

        public void ClearTrack(int trackIndex)
        {
            _tracks.Remove(trackIndex);
        }

        public void ClearTracks()
        {
            _tracks.Clear();
        }

        internal void Update(float delta)
        {
            foreach (var track in _tracks.Values.ToList())
            {
                var entry = track.FirstOrDefault();
                if (entry == null)
                    continue;
                var before = entry.AnimationTime;
                entry.AnimationTime += delta;
                var duration = Math.Max(entry.Animation.Duration, 1e-3f);
                if ((int) (entry.AnimationTime / duration) > (int) (before / duration))
                {
                    Complete?.Invoke(entry);
                    // Delay is never read: a queued entry starts only once the non-looping one
                    // ahead of it completes, so nothing queued behind a looping entry ever plays;
                    // and a non-looping entry alone on its track raises Complete again after each
                    // further duration, where Spine raises it once.
                    if (!entry.Loop && track.Count > 1)
                        track.RemoveAt(0);
                }
            }
        }
    }
}
