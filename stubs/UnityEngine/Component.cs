// Stand-in for Unity's Component and Behaviour: what every part of a GameObject shares.

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		/// <summary>
		/// Any string is taken as a tag here, while Unity throws when setting a tag that is not
		/// defined in the Tag Manager.
		/// </summary>
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public Rigidbody2D rigidbody2D { get { return owner.rigidbody2D; } }
		public AudioSource audio { get { return owner.audio; } }
		public Renderer renderer { get { return owner.renderer; } }
		public Collider2D collider2D { get { return owner.collider2D; } }

		internal override void DestroyNow()
		{
			if (destroyed) return;
			destroyed = true;
			if (this is MonoBehaviour) EngineHost.Refresh((MonoBehaviour)this);
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledSelf = true;
		public bool enabled
		{
			get { return enabledSelf; }
			set
			{
				if (enabledSelf == value) return;
				enabledSelf = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null) EngineHost.Refresh(b);
			}
		}
	}
}
