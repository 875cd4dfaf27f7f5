/*
 * Shows page-indicator dots under this GameObject and marks the current page with its own sprite.
 * Init collects the named child dots, clones the previous dot for pages past them, hides dots past
 * the page count and resizes the base sprite before applying the start page; SetPage then moves
 * the highlight between dots.
 */
using UnityEngine;
using System.Collections.Generic;

public class ButtonInPager : MonoBehaviour {

	public class Param
	{
		public string[] dotNameTbl;		// ドット?のオブジェ名
		public string baseName;			// ベースオブジェ
		public int startPage;			// 開始時のページ位置
		public int num;
		public string defaultSpriteName;
		public string selectSpriteName;
	}

	private List<UISprite>	pageDotSprList;
	private Param	param;

	public int	nowPage;

	public static ButtonInPager Create(GameObject go, Param _param)
	{
	    ButtonInPager e = go.AddComponent<ButtonInPager>();
		e.Init(_param);
		return e;
	}

	public void Init (Param _param)
	{
		param = _param;
		// A page count of zero or less falls back to one page per named dot.
		if (param.num <= 0) {
			param.num = param.dotNameTbl.Length;
		}
		pageDotSprList = new List<UISprite>();
		Transform tr = this.gameObject.transform;
		GameObject obj = null;
		int max = Mathf.Max(param.num, param.dotNameTbl.Length);
		float scrollH = 0f;
		for (int i = 0; i < max; i++) {
			Transform tr2 = null;
			if (i < param.dotNameTbl.Length) {
				tr2 = tr.FindChild(param.dotNameTbl[i]);
			}
			else if (pageDotSprList[0].gameObject != null) {
				// Each clone copies the previous dot and sits one spacing to its right, e.g.
				// spacing 20 puts the fourth dot at the third's x plus 20.
				GameObject go2 = Instantiate(obj) as GameObject;
				tr2 = go2.transform;
				tr2.parent = tr;
				tr2.localPosition = new Vector3(obj.transform.localPosition.x + scrollH, obj.transform.localPosition.y, obj.transform.localPosition.z);
				tr2.localScale = Vector3.one;
			}
			
			if (tr2 != null) {
				obj = tr2.gameObject;
				if (i >= param.num) {
					tr2.gameObject.SetActive(false);
				}
				else {
					tr2.gameObject.SetActive(true);
				}
				UISprite sp = tr2.gameObject.GetComponent<UISprite>();
				if (sp != null) {
					if (i == param.startPage) {
						sp.spriteName = param.selectSpriteName;
					}
					else {
						sp.spriteName = param.defaultSpriteName;
					}
					pageDotSprList.Add(sp);
				}
				
				if (i == 1) {
					// Spacing is measured once, between the first two sprites, so cloning needs at
					// least two dots found.
					scrollH = pageDotSprList[1].transform.localPosition.x - pageDotSprList[0].transform.localPosition.x;
				}
			}
		}

		// Example: 3 named dots, 5 pages, spacing 20 gives cutNum 2, so the base widens by 40.
		// Fewer pages than dots narrows it.
		int cutNum = param.num - param.dotNameTbl.Length;
		Transform trBase = tr.FindChild(param.baseName);
		if (trBase != null) {
			UISprite spBase = trBase.gameObject.GetComponent<UISprite>();
			spBase.width += (int)(scrollH * cutNum);
		}

		SetPage(param.startPage);
	}
	
	public void SetPage(int page)
	{
		if (pageDotSprList == null) {
			return;
		}

		if (page >= pageDotSprList.Count) {
			return;
		}

		// Init reaches here when the start page equals the default nowPage of 0, so the highlight
		// is still applied.
		if (nowPage == page) {
			pageDotSprList[nowPage].spriteName = param.selectSpriteName;
			return;
		}

		pageDotSprList[nowPage].spriteName = param.defaultSpriteName;
		nowPage = page;
		pageDotSprList[nowPage].spriteName = param.selectSpriteName;
	}
}
