// Stand-in for the Spine runtime (spine-csharp 3.6): Skeleton, the pose of one skeleton instance.
// Skeleton data holds no slots or bones here, so those are blank setup-pose objects made on first lookup.
using System.Collections.Generic;

namespace Spine
{
	public class Skeleton
	{
		internal SkeletonData data;
		internal bool flipX;

		private readonly Dictionary<string, Slot> _slots = new Dictionary<string, Slot>();
		private readonly Dictionary<string, Bone> _bones = new Dictionary<string, Bone>();
		private Skin _skin;

		public Skeleton(SkeletonData data)
		{
			this.data = data;
		}

		public SkeletonData Data
		{
			get { return data; }
		}

		/// <summary>Null until SetSkin is called.</summary>
		public Skin Skin
		{
			get { return _skin; }
		}

		public bool FlipX
		{
			get { return flipX; }
			set { flipX = value; }
		}

		/// <summary>
		/// The same name always gives the same slot, so colours and attachments set on it stay.
		/// </summary>
		public Slot FindSlot(string slotName)
		{
			Slot slot;
			if (!_slots.TryGetValue(slotName, out slot))
			{
				slot = new Slot();
				_slots[slotName] = slot;
			}
			return slot;
		}

		public Bone FindBone(string boneName)
		{
			Bone bone;
			if (!_bones.TryGetValue(boneName, out bone))
			{
				bone = new Bone();
				_bones[boneName] = bone;
			}
			return bone;
		}

		/// <summary>
		/// A null name clears the slot; any other name puts an attachment of that name on it.
		/// </summary>
		public void SetAttachment(string slotName, string attachmentName)
		{
			FindSlot(slotName).attachment = attachmentName == null ? null : new Attachment(attachmentName);
		}

		public void SetSkin(string skinName)
		{
			_skin = new Skin(skinName);
		}

		/// <summary>
		/// Blank setup pose: white slots without attachments, bones unrotated.
		/// </summary>
		public void SetToSetupPose()
		{
			foreach (Slot slot in _slots.Values)
			{
				slot.r = slot.g = slot.b = slot.a = 1f;
				slot.attachment = null;
			}
			foreach (Bone bone in _bones.Values)
			{
				bone.rotation = 0f;
			}
		}
	}
}
