// Stand-in for the Spine runtime (namespace Spine): animation state with timed events, no art and no bones.
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton { }

    public class EventData
    {
        public string Name { get; }
        public EventData(string name) { Name = name; }
    }

    public class Event
    {
        public EventData Data { get; }
        public Event(EventData data) { Data = data; }
    }

    public class TrackEntry
    {
        internal float duration, time;
        internal (float time, string eventName)[] events;
        internal bool loop, done;
    }

    public class AnimationState
    {
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryEventDelegate Event;

        readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();

        // An animation the skeleton data does not define has no length and no events.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            // Spine's SetAnimation throws for a name its skeleton data lacks; this stub goes on
            // with an empty entry instead.
            Unity.SkeletonAnimation.animations.TryGetValue(animationName, out var a);
            return tracks[trackIndex] = new TrackEntry { duration = a.duration, events = a.events ?? new (float, string)[0], loop = loop };
        }

        internal void Update(float delta)
        {
            foreach (TrackEntry entry in new List<TrackEntry>(tracks.Values))
            {
                float t = entry.time + delta;
                while (!entry.done)
                {
                    bool end = t >= entry.duration;
                    foreach (var ev in entry.events)
                        if (ev.time >= entry.time && (ev.time < t || end && ev.time <= entry.duration))
                            Event?.Invoke(entry, new Event(new EventData(ev.eventName)));
                    if (!end)
                    {
                        entry.time = t;
                        break;
                    }
                    if (!entry.loop || entry.duration <= 0)
                    {
                        entry.time = entry.duration;
                        entry.done = true;
                        break;
                    }
                    t -= entry.duration;
                    entry.time = 0;
                }
            }
        }
    }
}
