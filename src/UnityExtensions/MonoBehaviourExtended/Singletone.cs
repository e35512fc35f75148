/*
 * Generic single-instance base for MonoBehaviours. The first Awake registers itself, later ones
 * log an error and destroy their component, and reading instance with none registered creates a
 * GameObject holding a new T.
 */
using UnityEngine;
using UnityExtensions;

namespace UnityExtensions.MonoBehaviourExtended
{
	public class Singletone<T> : WithCachedComponents where T : MonoBehaviour
	{
		protected static T _instance;

		protected static T instance
		{
			get
			{
				// Unity's bool test also treats a destroyed instance as missing. A type named
				// A.B.Foo gets the object name Keeper_Foo.
				if (!_instance)
				{
					var typeString = typeof(T).ToString();
					if (typeString.Contains("."))
					{
						typeString = typeString.Substring(typeString.LastIndexOf(".") + 1);
					}

					var newGameObjectInstance = new GameObject("Keeper_" + typeString);
					Debug.Log("singletone " + typeString + " created automatically");
					_instance = newGameObjectInstance.AddComponent<T>();
				}
				return _instance;
			}
		}

		protected virtual void Awake()
		{
			if (_instance != null && _instance != this)
			{
				Debug.LogError(typeof(T) + " is singletone but 1+ instances exists");
                Destroy(this);
                return;
			}

			Debug.Log("singletone instance of " + typeof(T) + " <color=green>registered</color>");
			// The cast goes through object because Singletone<T> has no direct conversion to T. as
			// yields null if this is not a T.
			_instance = (object)this as T;
		}
	}

    public class SingletoneWithPublicInstance<T> : Singletone<T> where T : MonoBehaviour
    {
        public static T Instance
        {
            get { return instance; }
        }
    }
}
