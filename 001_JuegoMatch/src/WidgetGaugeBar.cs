/*
 * Gauge bar that maps a value out of Max onto a slider and writes it into a localized label.
 * Setting Current or calling Setup raises the update flag. Update then calls CalcSlider, which
 * clamps the value and refreshes the slider and label.
 */
using UnityEngine;
using Torravan;

/// <summary>
/// ゲージバー
/// </summary>
public class WidgetGaugeBar : MonoBehaviour {

    public enum LabelType
    {
        Normal,//"99"
        Ratio,//"99/100"
    }

    public UISlider uiSlider;
    public UILabel uiLabelValue;
    public UILabel uiLabelTitle;

    public LabelType labelType;



    public string LocalizeValueKey = "Match.Challenge.TrainingSelect.StaminaValue";


    // スライダーの最低割合
    private const float STAMINA_MIN_RATE = 0.0111f;
    /// <summary>
    /// Smallest slider value, shown for a current value of 0, so the bar never reads fully empty.
    /// </summary>
    public float Min_rate = STAMINA_MIN_RATE;

    // スタミナ最大値
    public int Max = 100;
    private int _current = 0;


    // ステータスが変更されたか
    private bool bUpdate = false;

    public int Current
    {
        get { return _current; } 
        set {
            // Negative values are ignored and leave the flag unchanged.
            if ( value >= 0 ){
                this._current = value;
                this.bUpdate = true;
            }
        }

    }

    public void Setup( int _current ){
        this.Current = _current;
        // Raises the flag even when a negative value was rejected, so the old value is
        // recalculated.
        this.bUpdate = true;
    }

    void Update()
    {
        if (bUpdate == true)
        {
            this.CalcSlider();
        }
    }

    /// <summary>
    /// 現在のスタミナからスライダーの値を算出して設定
    /// </summary>
    public void CalcSlider()
    {
        // A Max of 0 or less would divide by zero, so nothing is updated.
        if ( this.Max <= 0 )
            return;

        if( Current > Max ){
            Current = Max;
        }

        float current_rate = (float)Current / (float)Max;
        float RangeBase =  (1.0f - Min_rate);
        // Maps 0..Max onto Min_rate..1: Current 50 of 100 gives 0.5 * 0.9889 + 0.0111 = 0.50555.
        float slider_val = current_rate*RangeBase + Min_rate;

        if (this.uiSlider != null)
        {
            this.uiSlider.value = slider_val;
        }

        if (this.uiLabelValue != null)
        {
        switch(labelType){
        case LabelType.Normal:
        default:
            this.uiLabelValue.text = SingletonMono<LocalizationProxy>.instance.GetKey( this.LocalizeValueKey , Current.ToString() );
            break;
        case LabelType.Ratio:
                // Passes a whole percentage, truncated: 1 of 3 gives 33.
                this.uiLabelValue.text = SingletonMono<LocalizationProxy>.instance.GetKey(this.LocalizeValueKey, ((int)(current_rate * 100)).ToString());
                break;
            }
    }
}

    public void SetLabelText(string text)
    {
        this.uiLabelTitle.text = text;
    }
}
