/*
 * Abstract base whose subclasses supply a parameterless Update.
 */
using UnityEngine;
using ClientCore;

abstract class Observer {
	public abstract void Update();
}
