/*
 * Clones a game object or component while the source is briefly deactivated, so the clone is
 * created inactive and its Awake waits until the caller's setup delegate has run. The source's own
 * active state is restored, and the clone is then activated with that same state.
 */
using System;
using UnityEngine;
namespace Rennotra.Misc {
	/// <summary>
	/// GameObject Utilities
	/// </summary>
	public static class GO {

		/// <summary>
		/// Same as UnityEngine.Object.Instantiate, but allows for a pre-awake
		/// callback that occurs before the object is awake. Using this can be
		/// good to eliminate dual Awake() cycles where objects need to set up
		/// variables before awake runs.
		/// </summary>
		/// <typeparam name="T">UnityEngine.Object derived type</typeparam>
		/// <param name="unityObject">The object to clone</param>
		/// <param name="beforeAwake">A delegate to set up the object before Awake runs</param>
		/// <returns>The cloned object.</returns>
		public static T Instantiate<T>(T unityObject, Action<T> beforeAwake = null) where T : UnityEngine.Object {

			GameObject unityGameObject = unityObject as GameObject;
			Component unityComponent = unityObject as Component;
			// A component is handled through its owning game object, because only game objects can
			// be deactivated.
			if (unityGameObject == null && unityComponent != null) {
				unityGameObject = unityComponent.gameObject;
			}

			// Disables the object - causing its Awake to not run when it is instantiated
			bool wasActive = false;
			if (unityGameObject != null) {
				wasActive = unityGameObject.activeSelf;
				// Instantiate copies this inactive state, so the clone's components do not wake
				// during cloning.
				unityGameObject.SetActive(false);
			}

			// Clone the unity object
			T unityObjectClone = UnityEngine.Object.Instantiate(unityObject);

			// Null check
			if (unityObjectClone == null) {
				throw new Exception("Failed to instantiate Object " + unityObject);
			}


			if (beforeAwake != null) {
				// Invoke the passed action, allowing caller to set up the object before
				// it's awake. Notably, this means that the awake method will generally
				// run only once.
				beforeAwake(unityObjectClone);
			}

			if (unityGameObject != null) {
				// Restore the active state of our prefab
				unityGameObject.SetActive(wasActive);
			}

			// Cast the ultimate output to check for a game object
			unityGameObject = unityObjectClone as GameObject;
			unityComponent = unityObjectClone as Component;
			if (unityGameObject == null && unityComponent != null) {
				unityGameObject = unityComponent.gameObject;
			}

			if (unityGameObject != null) {
				// Finally, activate the instantiated object, causing it to run its Awake
				unityGameObject.SetActive(wasActive);
			}

			return unityObjectClone;
		}
	}
}
