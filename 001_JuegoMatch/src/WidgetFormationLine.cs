/*
 * Draws one connector between two formation points. Create loads the prefab, and Init orders the
 * points, sets the box pivot and moves two corner widgets so the box spans both points. On the
 * first Update, each line texture is rotated to the box's slope and stretched to its diagonal.
 * SetLineState shows one of three line variants, chosen by which ends are limited; in the one-end
 * variant it also marks that end.
 */
using System;
using UnityEngine;
using Torravan;

public class WidgetFormationLine : MonoBehaviour {

    /// <summary>
    /// NO_LIMITED shows lines[0], LIMITED_1P and LIMITED_2P show lines[1], and BOTH_LIMITED shows
    /// lines[2]. DISABLED hides the whole object.
    /// </summary>
    public enum LINE_STATE {
        DISABLED,
        NO_LIMITED,
        LIMITED_1P,
        LIMITED_2P,
        BOTH_LIMITED
    }

    public struct Options{
        public string name;
        public Vector2 p1;
        public Vector2 p2;
	}

	[SerializeField] UIWidget box;
	[SerializeField] UIWidget topLeft;
	[SerializeField] UIWidget bottomRight;
	[SerializeField] Transform[] lines;

	private bool linePositionUpdated = false;

	private Vector2 p1;
	private Vector2 p2;

	public static WidgetFormationLine Create(Transform parent, Options options) {
        ProfilerUtility.BeginSample("WidgetFormationLine.Spawn");
		var p = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/SceneTeamDeck/WidgetFormationLine.prefab");
		var go = NGUITools.AddChild(parent.gameObject, p);
		var widgetObj = go.GetComponent<WidgetFormationLine>();
		widgetObj.Init(options);
        ProfilerUtility.EndSample();
		return widgetObj;
	}

	private void Init(Options options) {
		//y座標の小さい方がp1になるように入れ替える
		p1 = (options.p2.y < options.p1.y) ? options.p2 : options.p1;
		p2 = (options.p2.y < options.p1.y) ? options.p1 : options.p2;

		name = options.name;

		//ピボットを線の向きに合わせる
		bool isP2AboveP1 = p2.x > p1.x;
		box.pivot = (isP2AboveP1) ? UIWidget.Pivot.BottomLeft : UIWidget.Pivot.BottomRight;

		//箱の角を線の両端に合わせる
		float left = Mathf.Min(p1.x , p2.x);
		float right = Mathf.Max(p1.x , p2.x);
		float top = Mathf.Max(p1.y , p2.y);
		float bottom = Mathf.Min(p1.y , p2.y);
		this.topLeft.transform.localPosition = new Vector2(left, top);
		this.bottomRight.transform.localPosition = new Vector2(right, bottom);
	}

	private LINE_STATE GetLineState(bool isP1Limited , bool isP2Limited) {
		if(isP1Limited && isP2Limited) { return LINE_STATE.BOTH_LIMITED; }
		if(isP1Limited) { return LINE_STATE.LIMITED_1P; }
		if(isP2Limited) { return LINE_STATE.LIMITED_2P; }
		return LINE_STATE.NO_LIMITED;
	}

    private void SetLineState(LINE_STATE lineState) {
        gameObject.SetActive( lineState != LINE_STATE.DISABLED );
        if( lineState == LINE_STATE.DISABLED ) { return; }

        switch(lineState) {
            case LINE_STATE.NO_LIMITED:
                lines[0].gameObject.SetActive(true);
                lines[1].gameObject.SetActive(false);
                lines[2].gameObject.SetActive(false);
                break;

            case LINE_STATE.LIMITED_1P:
            case LINE_STATE.LIMITED_2P:
                lines[0].gameObject.SetActive(false);
                lines[1].gameObject.SetActive(true);
                lines[2].gameObject.SetActive(false);

                // These strokes mark which end is limited: p1 for LIMITED_1P and p2 for
                // LIMITED_2P.
                var p1stroke = lines[1].FindChild("line1/p1").gameObject;
                var p2stroke = lines[1].FindChild("line1/p2").gameObject;
                p1stroke.SetActive( lineState == LINE_STATE.LIMITED_1P );
                p2stroke.SetActive( lineState == LINE_STATE.LIMITED_2P );
                break;
            
            case LINE_STATE.BOTH_LIMITED:
                lines[0].gameObject.SetActive(false);
                lines[1].gameObject.SetActive(false);
                lines[2].gameObject.SetActive(true);
                break;
        } 
		
    }

    public void SetLineState(bool isP1Limited , bool isP2Limited, string widgetName) {
        // ウィジェット1-2と21-18は名前の順序が逆であると仕様に書いてあるので特別変換
        string[] map12 = new string[]{ "1-2" , "21-18" , "21-17" };
        var isHid = Array.IndexOf( map12, widgetName ) > -1;
        if( isHid ) {
            var tmp = isP1Limited;
            isP1Limited = isP2Limited;
            isP2Limited = tmp;
        }

        // While the tutorial chemistry lock is on, the line is hidden whatever the flags say.
        if (TutorialProxy.IsChemistryLocked()) {
            SetLineState( LINE_STATE.DISABLED );
        } else {
            SetLineState(GetLineState(isP1Limited, isP2Limited));
        }
    }

    private void Update() {
        //BoxColliderの移動後にすぐ描画しようとすると座標が更新されていないので、一度だけUpdateで処理する
        if ( !linePositionUpdated ) {
            //線の傾きにあわせて回転
            var isP2AboveP1 = p2.x > p1.x;
            // A line that rises to the right uses atan2(h,w); otherwise the angle is mirrored to
            // 180° minus that. For example, a square box gives 45° or 135°.
            var rad = (isP2AboveP1) ? Mathf.Atan2((float)box.height , (float)box.width) : Mathf.Atan2((float)box.width , (float)box.height) + Mathf.PI / 2f;
            var deg = rad * 180 / Mathf.PI;
            for(int i = 1; i <= lines.Length; i++) {
                var line = lines[i - 1];
                var texture = line.FindChild("line1").GetComponent<UITexture>();
                texture.transform.localRotation = Quaternion.identity;
                // The rotation is reset first, so the angle is absolute rather than added to an
                // earlier one.
                texture.transform.RotateAround(Vector3.zero , Vector3.forward , deg);
                texture.transform.localPosition = box.transform.localPosition;
                // The width is the box diagonal; for example, a 30×40 box gives 50.
                texture.width = (int)Mathf.Sqrt(box.width * box.width + box.height * box.height);
            }

            // From here on the lines are never recomputed, even if the box changes later.
            linePositionUpdated = true;
        }
	}
}
