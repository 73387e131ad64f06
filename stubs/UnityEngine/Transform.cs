// Stand-in for the game engine's transforms: parent and children in sibling order, positions
// (translation only composes with the parent; rotation and scale are kept as set).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		private Transform _parent;
		internal readonly List<Transform> Children = new List<Transform>();
		private Vector3 _localPosition;
		private Quaternion _localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set { SetParent(value); }
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t._parent != null) t = t._parent;
				return t;
			}
		}

		public int childCount { get { return Children.Count; } }

		public Transform GetChild(int index)
		{
			return Children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return new List<Transform>(Children).GetEnumerator();
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Vector3 position
		{
			// World position is the parent's world position plus the local one, with neither the
			// parent's rotation nor its scale applied, unlike Unity, which transforms the local
			// position by both.
			get { return _parent == null ? _localPosition : _parent.position + _localPosition; }
			set { _localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public void Translate(Vector3 translation)
		{
			// Adds the translation to the local position as it is, whereas Unity's default
			// Space.Self moves along the transform's own rotated axes.
			_localPosition += translation;
		}

		public void Rotate(float x, float y, float z)
		{
			_localRotation = _localRotation * Quaternion.Euler(x, y, z);
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == _parent) return;
			Vector3 world = position;
			Quaternion worldRotation = rotation;
			bool wasActive = gameObject.activeInHierarchy;
			AttachRaw(p);
			if (worldPositionStays)
			{
				position = world;
				rotation = worldRotation;
			}
			Engine.ParentChanged(gameObject, wasActive);
		}

		/// <summary>Moves this transform under p (null: a root of the scene) without life-cycle calls.</summary>
		internal void AttachRaw(Transform p)
		{
			if (_parent != null) _parent.Children.Remove(this);
			else Engine.RemoveRoot(gameObject);
			_parent = p;
			if (p != null) p.Children.Add(this);
			else Engine.AddRoot(gameObject);
		}

		public void DetachChildren()
		{
			foreach (Transform child in new List<Transform>(Children)) child.SetParent(null);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public void SetSiblingIndex(int index)
		{
			List<Transform> list = _parent != null ? _parent.Children : null;
			// A root transform is left where it is here, and GetSiblingIndex gives 0 for any root,
			// where Unity reorders and numbers the scene's root objects.
			if (list == null) return;
			list.Remove(this);
			list.Insert(Mathf.Clamp(index, 0, list.Count), this);
		}

		public int GetSiblingIndex()
		{
			return _parent != null ? _parent.Children.IndexOf(this) : 0;
		}

		/// <summary>Finds a descendant by name or relative path ("A/B"), inactive ones included.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform found = null;
				foreach (Transform child in t.Children)
				{
					if (child.name == part && !child._destroyed)
					{
						found = child;
						break;
					}
				}
				if (found == null) return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string n)
		{
			return Find(n);
		}

		internal virtual void CopyTo(Transform target)
		{
			target._localPosition = _localPosition;
			target._localRotation = _localRotation;
			target.localScale = localScale;
		}

		/// <summary>Hands place, children and values over to a transform that replaces this one.</summary>
		internal void MoveTo(Transform replacement)
		{
			CopyTo(replacement);
			replacement._parent = _parent;
			if (_parent != null) _parent.Children[_parent.Children.IndexOf(this)] = replacement;
			foreach (Transform child in Children)
			{
				child._parent = replacement;
				replacement.Children.Add(child);
			}
			Children.Clear();
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		private Vector2 _sizeDelta = new Vector2(100f, 100f);

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set
			{
				if (_sizeDelta == value) return;
				_sizeDelta = value;
				if (gameObject != null && gameObject.activeInHierarchy)
					SendMessage("OnRectTransformDimensionsChange", null, SendMessageOptions.DontRequireReceiver);
			}
		}

		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect { get { return new Rect(-_sizeDelta.x * pivot.x, -_sizeDelta.y * pivot.y, _sizeDelta.x, _sizeDelta.y); } }

		internal override void CopyTo(Transform target)
		{
			base.CopyTo(target);
			if (target is RectTransform r)
			{
				r.anchorMin = anchorMin;
				r.anchorMax = anchorMax;
				r.pivot = pivot;
				r._sizeDelta = _sizeDelta;
			}
		}
	}
}
