/*
 * Base class for views held in a parent/child tree. Each subclass's static Instance is set by
 * Awake to its latest object. AddSubview reparents a child and records it, and RemoveFromSuperView
 * asks the parent to forget and destroy the view.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ALRITRA
{
	public class TPView<T>: MonoBehaviour, ITPView where T : class
	{
		static T _instance;

		public bool canRemoveByEscape = false;

		protected ITPView parentView;

		public List<ITPView> subViews = new List<ITPView>();
		public static T Instance { get { return _instance; } }

		protected void Awake()
		{
			_instance = this as T;
		}

		public virtual bool Dismiss()
		{
			if (canRemoveByEscape)
			{
				RemoveFromSuperView();
				return true;
			}
			return false;
		}

		public void RemoveSubview(ITPView view)
		{
			subViews.Remove(view);
			UnityEngine.Object.Destroy(view.GetGameObject());
		}

		public void AddSubview(ITPView view)
		{
			// Views whose ToString contains "Toast" are parented but not listed in subViews.
			if(!view.ToString().Contains("Toast"))
			{
				subViews.Add(view);
			}
			view.SetParent(this);
			view.GetGameObject().transform.SetParent(this.transform, false);
		}

		public void RemoveFromSuperView()
		{
			parentView.RemoveSubview(this);
		}

		public GameObject GetGameObject()
		{
			return this.gameObject;
		}

		public void SetParent(ITPView view)
		{
			this.parentView = view;
		}

		public ITPView GetParetn()
		{
			return parentView;
		}
	}
}
