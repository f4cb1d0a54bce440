using UnityEngine;

public class Singleton<T> : MonoBehaviour
	where T : MonoBehaviour	{

	private static T _instance;

	private static object _lock = new object();

	public static T Instance {
		get {
			if(applicationIsQuitting) {
				return null;
			}

			// Instance is resolved once; later calls return the cached component.
			lock(_lock) {
				if (_instance == null) {
					_instance = (T) FindObjectOfType(typeof(T));
					
					// If several instances exist, one of them is returned and no new object is
					// created.
					if(FindObjectsOfType(typeof(T)).Length > 1) {
						return _instance;
					}

					if (_instance == null) {
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = typeof(T).ToString ();
						DontDestroyOnLoad(singleton);
					}
				}

				return _instance;
			}	
		}
	}

	private static bool applicationIsQuitting = false;
	/// <summary>
	/// When Unity quits, it destroys objects in a random order.
	/// In principle, a Singleton is only destroyed when application quits.
	/// If any script calls Instance after it have been destroyed, 
	///   it will create a buggy ghost object that will stay on the Editor scene
	///   even after stopping playing the Application. Really bad!
	/// So, this was made to be sure we're not creating that buggy ghost object.
	/// </summary>
	public void OnDestroy () {
		// Any instance being destroyed sets this flag, and nothing resets it, so Instance returns
		// null for the rest of the run.
		applicationIsQuitting = true;
	}

	
}
