/*
 * Lazily-absent static singleton for plain classes: Create builds and stores the one instance, and
 * ReleaseInstance clears it so Create can run again.
 */
using UnityEngine;


namespace Torravan
{
	public abstract class Singleton<T> where T : class, new()
	{
		public static T instance
		{
			get;
			private set;
		}
		protected Singleton() {}

		// 静的メソッド内でTのコンストラクタの呼び出しを許可
		public static T Create()
		{
			// Asserts that no instance exists, then still replaces it with a new one.
			DebugUtils.Assert( Singleton<T>.instance==null, (typeof(T))+" instance is not null.", DebugUtils.Hockey.SEND_ALWAYS );
			Singleton<T>.instance = new T();
			return Singleton<T>.instance;
		}

        /// <summary>
        /// instanceを解放します
        /// </summary>
        public static void ReleaseInstance()
        {
            instance = null;
        }
	}
}
