// Stand-in for Unity's engine: GameObject, Component and Transform.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		internal bool prefab;
		readonly Transform myTransform = new Transform();

		public GameObject(string name)
		{
			this.name = name;
			myTransform.owner = this;
			Engine.objects.Add(this);
		}

		public Transform transform { get { return myTransform; } }

		internal GameObject Root
		{
			get
			{
				Transform t = myTransform;
				while (t.parent is not null)
				{
					t = t.parent;
				}
				return t.gameObject;
			}
		}

		/// <summary>
		/// In the scene: neither destroyed nor part of a prefab the host keeps aside.
		/// </summary>
		internal bool InScene { get { return !destroyed && !Root.prefab; } }

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			Attach(c);
			return c;
		}

		internal void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in components)
			{
				if (c is T found)
				{
					return found;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T found = GetComponent<T>();
			for (int i = 0; found is null && i < myTransform.children.Count; i++)
			{
				found = myTransform.children[i].gameObject.GetComponentInChildren<T>();
			}
			return found;
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			return owner.GetComponentInChildren<T>();
		}
	}

	/// <summary>
	/// Position is in the world; a child keeps its offset from its parent. Rotation and scale are
	/// kept but do not move children.
	/// </summary>
	public class Transform : Component
	{
		internal Transform parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public Vector3 position
		{
			get { return parent is null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent is null ? value : value - parent.position; }
		}

		public Transform Find(string name)
		{
			foreach (Transform child in children)
			{
				if (child.name == name)
				{
					return child;
				}
			}
			return null;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
		}

		/// <summary>
		/// Keeps the world position, as Unity does by default.
		/// </summary>
		public void SetParent(Transform newParent)
		{
			Vector3 world = position;
			parent?.children.Remove(this);
			parent = newParent;
			parent?.children.Add(this);
			position = world;
		}
	}
}
