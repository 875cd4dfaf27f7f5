/*
 * Holds inspector-set sizes that WidgetCommonScrollView.Create reads for item size, view height
 * and x offset.
 */
using UnityEngine;

public class WidgetCommonScrollViewHelper : MonoBehaviour {
    [SerializeField]
    public float widgetWidth;		//1Widget横幅
    [SerializeField]
    public float widgetHeight;		//1Widget縦幅
    [SerializeField]
    public float scrollViewHeight;	//ScrollView高さ
    [SerializeField]
    public float xOffset = -20;    //ランキングリスト開始位置

}
