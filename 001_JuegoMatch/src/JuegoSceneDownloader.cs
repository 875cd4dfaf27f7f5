/*
 * Downloads the animation bundles named in the scenarios' focus scenes and waits until every one
 * has been reported. It collects the scene ids, starts an asynchronous request for each, and
 * counts down as each completion callback runs. If asked, it shows a progress bar while it polls
 * once per frame. The method must be run as a coroutine; IsFinishDownload becomes true only after
 * it ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Torravan;
using FOX3api;

/**
* Juego match sceneのダウンロードはこのクラスを使う
**/
public class JuegoSceneDownloader
{
	/// <summary>
	/// Set to the number of requested scenes and decreased by each completion callback.
	/// </summary>
	int downloadRemains;
	bool isFinishDownload = false;

	public JuegoSceneDownloader()
	{

	}

	public IEnumerator DownloadRequiredScene(List<SimulationScenario> scenarios, bool dispProgressBar)
	{
		isFinishDownload = false;

		List<string> sceneList = new List<string>();
		for (int i = 0; i < scenarios.Count; i++)
		{
			SimulationScenario ss = scenarios[i];

			if (ss.focusSequence != null)
			{
				for (int j = 0; j < ss.focusSequence.focusScenes.Count; j++)
				{
					FocusScene fs = ss.focusSequence.focusScenes[j];
					// Ids are not deduplicated, so an id that appears twice is requested and
					// counted twice.
					sceneList.Add(fs.id.ToString());
				}
			}
		}

		// The count is set before any request starts, so a callback that runs immediately still
		// decreases the correct total.
		this.downloadRemains = sceneList.Count;
		for (int i = 0; i < sceneList.Count; i++)
		{
			string id = sceneList[i];
			string assetBundleName = "init/matchbundles/juegoanimations/" + id;

			BundleResource.EnsureAssetBundleExistsAsync(
				assetBundleName,
				() =>
				{
					this.downloadRemains--;
				}
			);
		}

		GameObject progressGameObject = null;
		UILabel messageLabel = null;
		UILabel labelDownloadInfo = null;
		UISlider progressBar = null;

		// The bar appears only if some requests are still pending after all of them have been
		// started.
		if (dispProgressBar && this.downloadRemains > 0)
		{
			GameObject prf = BundleResource.Load<GameObject>("Init/Prefabs/SceneObject/SceneJuegoMatch/ProgressBarBeforeMatch.prefab");
			Vector3 localPos = prf.transform.localPosition;
			progressGameObject = NGUITools.AddChild(SingletonMono<UIManager>.instance.topCamera.gameObject, prf);
			progressGameObject.transform.localPosition = localPos;

			{
				GameObject go = progressGameObject.transform.FindChild("Label").gameObject;
				labelDownloadInfo = go.GetComponent<UILabel>();
				labelDownloadInfo.text = null;
			}
			{ 
				GameObject go = progressGameObject.transform.FindChild("loading").gameObject;
	     		progressBar = go.GetComponent<UISlider>();
			}
			{
				GameObject go = progressGameObject.transform.FindChild("Message").gameObject;
				messageLabel = go.GetComponent<UILabel>();
			}
		}

		while (this.downloadRemains > 0)
		{
			if (progressGameObject != null)
			{
				messageLabel.text = SingletonMono<LocalizationProxy>.instance.GetKey("Download.DownloadingData", new string[0]);

				// For example, with 3 scenes and 2 still pending, progress is 1 - 2/3 = 0.333, and
				// the label rounds it up to 34%.
				float progress = 1.0f - (float)this.downloadRemains / (float)sceneList.Count;
				progressBar.value = progress;
				labelDownloadInfo.text = (int)System.Math.Ceiling(progress * 100f) + "%";
			}
			yield return null;
		}

		if (progressGameObject)
		{
			GameObject.Destroy(progressGameObject.gameObject);
		}

		// With no focus scenes the loop is skipped and the flag is set at once.
		this.isFinishDownload = true;

		yield return null;
	}

	public bool IsFinishDownload()
	{
		return this.isFinishDownload;
	}
}
