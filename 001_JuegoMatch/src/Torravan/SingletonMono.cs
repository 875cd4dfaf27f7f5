/*
 * Singleton base for components: each Awake publishes itself as the static instance, and the two
 * release methods drop either the component or its whole GameObject.
 */
using UnityEngine;

namespace Torravan {
    public abstract class SingletonMono< T > : MonoBehaviour where T : Component
	{
		public static T	instance { get; private set; }

		protected SingletonMono(){}

		// awake時にinstanceにthisを代入する
		virtual public void Awake() {
			// A later Awake overwrites the earlier instance, and a component that is not a T
			// stores null.
			SingletonMono<T>.instance = this as T;
		}
        //暗黙的にスクリプト内で呼んではいけないメソッドのためprivateにしておく
        //Sceneのスクリプトにaddcomponentしても多重生成されるのでやめましょう
        private static T _Create( GameObject go) {
            T ret= go.AddComponent<T>();
            return ret;
		}

		public static void ReleaseInstance()
		{
			if( SingletonMono<T>.instance != null ) {
				// Destroys only the component, leaving its GameObject alive.
				GameObject.Destroy( SingletonMono<T>.instance );
				SingletonMono<T>.instance = null;
			}
		}

		public void DestroyObject() {
			if (SingletonMono<T>.instance != null) {
				// Destroys the instance's GameObject, not necessarily the one this method is
				// called on.
				GameObject.Destroy (SingletonMono<T>.instance.gameObject);
				SingletonMono<T>.instance = null;
			}
		}
    }
}
