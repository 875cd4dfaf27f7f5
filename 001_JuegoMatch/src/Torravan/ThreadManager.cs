/*
 * Runs callbacks on one background thread in FIFO order and hands their completion callbacks back
 * to Unity's main thread. AddTask appends a task under the lock and signals the event. The worker
 * takes the head of the list, runs onExec and moves the task to the finished list. Update then
 * pops one finished task per frame and calls its onFinish on the main thread. Create must be used,
 * so that Init builds the lists, lock object and thread before any AddTask call.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Torravan
{
	/// <summary>
	/// スレッド管理クラス
	/// </summary>
	public class ThreadManager : SingletonMono<ThreadManager>
	{
		/// <summary>
		/// 各スレッドでのタスク実行コールバック
		/// </summary>
		/// <param name="param"></param>
		public delegate void Callback(object param);

		/// <summary>
		/// 内部クラス：タスク情報
		/// </summary>
		class Task {
			public Callback onExec = null;
			public Callback onFinish = null;
			public object param = null;

		};

		// 実行中、および実行待ちのタスクリスト
		List<Task> taskList = null;

		// 実行完了のタスクリスト
		List<Task> taskListFinished = null;

		// 処理スレッド
		Thread threadProcess;

		// ウェイクアップ用オブジェクト
		AutoResetEvent wakeupEvent;

		// タスクリストを使用する際の排他機構
		UnityEngine.Object syncObj = null;

		// 実行中のタスク
		Task execTask = null;

		/// <summary>
		/// Creates the manager which doesn't inherited from CriticalSingleton directory.
		/// </summary>
		public static ThreadManager Create(GameObject go)
		{
			ThreadManager instance = go.AddComponent<ThreadManager>();
			instance.Init();
			return instance;
		}

        public static void Log<T>(T item) { }

        public static void LogInfo<T>(T item) { }

        public static void LogWarning<T>(T item) { }
        public static void LogError<T>(T item) { }

        public static void LogFatal<T>(T item) { }

        /// <summary>
        /// タスクを追加
        /// </summary>
        public void AddTask(Callback onExec, Callback onFinish, object param)
		{
			Task task = new Task();
			task.onExec = onExec;
			task.onFinish = onFinish;
			task.param = param;

			// タスクリストに追加、ウェイクアップ
			lock(this.syncObj)
			{
				this.taskList.Add(task);
			}
			// The signal is sent outside the lock; an AutoResetEvent stays set until the worker
			// waits, so a task added while another runs is not slept through.
			this.wakeupEvent.Set();
		}

		/// <summary>
		/// 初期化
		/// </summary>
		void Init()
		{
			this.taskList = new List<Task>();
			this.taskListFinished = new List<Task>();

			// スレッドを作る
			this.syncObj = new UnityEngine.Object();
			this.wakeupEvent = new AutoResetEvent(false);
			this.threadProcess = new Thread(new ThreadStart(this.ThreadProcess));
            // Marked as a background thread so it does not keep the process alive on exit.
            this.threadProcess.IsBackground = true;
			this.threadProcess.Start();
		}

		/// <summary>
		/// スレッドのメイン処理
		/// </summary>
		void ThreadProcess()
		{
			for (;;)
			{
				Thread.Sleep(0);

				if (this.taskList.Count > 0)
				{
					{
						// 実行待ちリストから実行するタスクを決定
						lock(this.syncObj)
						{
							this.execTask = this.taskList[0];
							this.taskList.RemoveAt(0);
						}

						// 実行（コールバック処理）
						try
						{
							this.execTask.onExec(this.execTask.param);
						}
						catch (Exception e)
						{
							// The exception is logged and the task still moves to the finished
							// list, so its onFinish still runs.
							Debug.LogException(e);
						}

						// 完了タスクリストに追加
						lock(this.syncObj)
						{
							this.taskListFinished.Add(this.execTask);
							this.execTask = null;
						}
					}
				}
				else
				{
					// 待機
					this.wakeupEvent.WaitOne();
				}
			}
		}

		/// <summary>
		/// MonoBehaviourのコールバック
		/// 完了のタスクに対して毎フレーム呼ばれる
		/// </summary>
		void Update()
		{
			// Handles one finished task per frame; for example, five completed tasks take five
			// frames to report.
			if (0 < this.taskListFinished.Count)
			{
				Task task;
				lock(this.syncObj)
				{
					task = this.taskListFinished[0];
					this.taskListFinished.RemoveAt(0);
				}
				// メインスレッドから呼び出す
				if (task.onFinish != null)
				{
					task.onFinish(task.param);
				}
			}
		}

		void OnApplicationQuit()
		{
            // Stops the worker thread when the application quits.
            this.threadProcess.Abort();
        }
	}
}
