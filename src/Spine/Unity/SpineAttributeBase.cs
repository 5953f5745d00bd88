/*
 * Declares an abstract PropertyAttribute base for fields, allowed once per field and inherited by
 * subclasses, holding two strings and one flag.
 */
using UnityEngine;

namespace Spine.Unity
{
	[System.AttributeUsage(System.AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
	public abstract class SpineAttributeBase : PropertyAttribute
	{
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
		public bool includeNone = true;
	}
}
