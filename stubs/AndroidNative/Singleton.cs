// Stand-in for Stan's Android Native SA.Common.Pattern.Singleton: the one component of its type,
// found in the scene or made on a kept object.
using UnityEngine;

namespace SA.Common.Pattern
{
	public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		static T instance;

		public static T Instance
		{
			get
			{
				if (instance == null)
				{
					instance = (T)FindObjectOfType(typeof(T));
					if (instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						instance = go.AddComponent<T>();
						DontDestroyOnLoad(go);
					}
				}
				return instance;
			}
		}
	}
}
