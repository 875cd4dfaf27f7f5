/*
 * Brings the locally cached master data up to date with the server. Init clears version records
 * that must be fetched again and requests the server's list of master data tables; its reply fills
 * the version manager's list of tables that need updating. Update then requests one table at a
 * time as protobuf bytes, and OnHttpSuccess deserializes each into the server master database,
 * saves it and marks it done, until the list is empty. The step property records the previous
 * step, so each reply is matched to the request that produced it.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// ダウンロードシーケンス：リストア
/// </summary>
public class MTXRestoreSequence : SequenceBase
{
	private enum Step
	{
		Init = 0,
		Wait,
		CheckCompleted,
		Finish,
	}
	private Step _step;
	private Step step {
		get {
			return _step;
		}
		set {
			_step = value;
		}
	}


	public MTXRestoreSequence(GameObject gameObject) : base(gameObject, 1)
	{
		step = Step.Init;
	}

	public override void Update()
	{
        switch(step) {
        case Step.Init:
			// 取引復元データが存在しているか.
			if(ShopProxy.instance.isRecoverdTransactionsExists()) {
                DebugUtils.Log("recover transaction exists.");
				ShopProxy.instance.SetCompleteCallback(OnRequestComplete);

				if(ShopProxy.instance.items.ContainsKey(ShopProxy.Mode.Coin)) {
					ShopProxy.instance.RetryRecoverdTransactions();
				} else {
					ShopProxy.instance.GetNimbleMTXCatalog();
				}

				this.message = LocalizationProxy.instance.GetKey("Download.MTXRecovery");
				// From here only OnRequestComplete or the pending transactions running out moves
				// the sequence on.
				this.step = Step.Wait;
			} else {
                DebugUtils.Log("recover transaction doesn't exists.");
				this.step = Step.Finish;
			}
            break;

		case Step.Wait:
			// カタログデータ取得やアイテム購入には結構時間がかかるので
			// アプリ終了時にチェックしてループをぬけるようにしておく.
			if(!ShopProxy.instance.isRecoverdTransactionsExists()) {
				this.message = LocalizationProxy.instance.GetKey("Download.MTXRecoveryFinished");
				this.step = Step.Finish;
			}
			break;

		case Step.CheckCompleted:
			if(ShopProxy.instance.isRecoverdTransactionsExists()) {
				ShopProxy.instance.RetryRecoverdTransactions();
				this.step = Step.Wait;
			} else {
				this.message = LocalizationProxy.instance.GetKey("Download.MTXRecoveryFinished");
				this.step = Step.Finish;
			}
			break;

		case Step.Finish:
			isReady = true;
			isFinish = true;
			isSuccess = true;
			// Unregistering stops later shop results from reaching this sequence.
			ShopProxy.instance.SetCompleteCallback(null);
			break;
        }
	}

	private void OnRequestComplete(ShopProxy.Task task, object param) {
		DebugUtils.Log("OnRequestComplete!");

		switch(task) {
		case ShopProxy.Task.GetCatalog:
			// カタログ取得完了.

			// カタログIDがまちがっていたりして、0件の場合リストアをあきらめる.
			if(ShopProxy.instance.items[ShopProxy.Mode.Coin].Count == 0) {
				ShopProxy.instance.ResetCatalog();
				this.step = Step.Finish;
			} else {
				// Coin items exist, so CheckCompleted retries the pending transactions on the next
				// Update.
				this.step = Step.CheckCompleted;
			}
			break;

		case ShopProxy.Task.PurchaseItem:
			// 購入終了.
			this.step = Step.CheckCompleted;
			break;

		default:
			break;
		}
	}
}
