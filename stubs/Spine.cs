// Stand-in for the Spine runtime (skeletal animation). There is no skeleton data here, so every
// animation is 0 s long: an entry that does not loop finishes at the next Update, one that loops
// runs until it is replaced.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonAnimation : MonoBehaviour
{
	public string initialSkinName = "default";
	public Spine.Skeleton skeleton { get; private set; }
	public Spine.AnimationState state { get; private set; }

	void Awake()
	{
		skeleton = new Spine.Skeleton(initialSkinName);
		state = new Spine.AnimationState();
	}

	void Update()
	{
		state.Update(Time.deltaTime);
	}
}

namespace Spine
{
	public class Skin
	{
		public readonly string name;
		public Skin(string name) { this.name = name; }
	}

	public class Skeleton
	{
		public float r = 1, g = 1, b = 1, a = 1;
		public bool flipX;
		public Skin skin;

		public Skeleton(string skinName) { SetSkin(skinName); }

		public float A { get { return a; } set { a = value; } }
		public void SetSkin(string skinName) { skin = new Skin(skinName); }
		public void SetBonesToSetupPose() { }
		public void SetSlotsToSetupPose() { }
		public void SetToSetupPose() { }
	}

	public class TrackEntry
	{
		internal readonly string name;
		internal readonly bool loop;
		internal bool ended;

		internal TrackEntry(string name, bool loop) { this.name = name; this.loop = loop; }
		public override string ToString() { return name; }
	}

	public delegate void TrackDelegate(AnimationState state, int trackIndex);

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> current = new Dictionary<int, TrackEntry>();
		readonly Dictionary<int, Queue<TrackEntry>> queued = new Dictionary<int, Queue<TrackEntry>>();

		// Raised when an entry stops being current; GetCurrent still gives it inside the handler.
		public event TrackDelegate End;

		public TrackEntry GetCurrent(int trackIndex)
		{
			TrackEntry entry;
			return current.TryGetValue(trackIndex, out entry) ? entry : null;
		}

		Queue<TrackEntry> Queued(int trackIndex)
		{
			if (!queued.ContainsKey(trackIndex))
				queued[trackIndex] = new Queue<TrackEntry>();
			return queued[trackIndex];
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
		{
			Queued(trackIndex).Clear();
			Finish(trackIndex);
			return current[trackIndex] = new TrackEntry(animationName, loop);
		}

		public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
		{
			var entry = new TrackEntry(animationName, loop);
			if (GetCurrent(trackIndex) == null)
				current[trackIndex] = entry;
			else
				Queued(trackIndex).Enqueue(entry);
			return entry;
		}

		public void Update(float delta)
		{
			foreach (int track in current.Keys.ToList())
			{
				TrackEntry entry = GetCurrent(track);
				if (entry == null || entry.loop)
					continue;
				Finish(track);
				if (GetCurrent(track) == entry)
					current[track] = Queued(track).Count > 0 ? Queued(track).Dequeue() : null;
			}
		}

		void Finish(int trackIndex)
		{
			TrackEntry entry = GetCurrent(trackIndex);
			if (entry == null || entry.ended)
				return;
			entry.ended = true;
			if (End != null)
				End(this, trackIndex);
		}
	}
}
