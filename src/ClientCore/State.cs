/*
 * Base state for the generic state machine. Enter, Exit and Update each run the subclass hook
 * first, then the optional delegate of the same name, so a state can be built by subclassing or by
 * assigning actions.
 */
using System;
using UnityEngine;

namespace ClientCore
{
	public class State<T>
	{
		public T Target;
	    public Action<T> onEnter;
	    public Action<T> onExit;
	    public Action<T> onUpdate;

		public State ()
		{
		}
		
		public void Enter(T entityType)
	    {
	        OnEnter(entityType);
	        if(null != onEnter)
	            onEnter(entityType);
	    }
	    
	    public void Exit(T entityType)
	    {
	        OnExit(entityType);
	        if(null != onExit)
	            onExit(entityType);
	    }
	    
	    public void Update(T entityType)
	    {
	        OnUpdate(entityType);
	        if(null != onUpdate)
	            onUpdate(entityType);
	    }

		protected virtual void OnEnter (T entityType)
		{
		}
		protected virtual void OnUpdate (T entityType)
		{
		}
		protected virtual void OnExit (T entityType)
		{
		}


		/// <summary>
		/// Shortcut to the shared GridManager.
		/// </summary>
		protected GridManager gridManager { get { return GridManager.Instance(); } }
	}
}
