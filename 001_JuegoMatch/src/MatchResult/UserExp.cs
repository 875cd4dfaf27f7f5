/*
 * Shows the experience gained after a match and the club level gauge. Init splits the gain into
 * one GaugeData per level passed through. Animate counts the gained total up and plays the gauge
 * segments one after another, each starting when the previous one finishes. When the last segment
 * ends, OnComplete sets IsFinished, or first shows a level up dialog if the level changed.
 * SkipAnimation sets m_IsSkip, which stops further animated steps, and after a frame writes the
 * final values and calls OnComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using FOX3api;
using Torravan;

namespace MatchResult
{
  public class UserExp : MonoBehaviour
  {
    /// <summary>
    /// One gauge pass within a single level: the value runs from StartExp to EndExp, and
    /// RequirementExp is that level's full bar.
    /// </summary>
    public struct GaugeData
    {
      public int StartExp;
      public int EndExp;
      public int RequirementExp;
    }

    private const float                  AnimationDuration = 1.0f;
    [SerializeField] UISlider            m_Slider;
    [SerializeField] UISprite            m_Gaugelight;

    [SerializeField] UILabel             m_CurrentExp;
    [SerializeField] UILabel             m_RequirementExp;
    [SerializeField] UILabel             m_RemainingExp;

    [SerializeField] UILabel             m_AcquirementExp;

    /// <summary>
    /// Once this is set, every animated step in this class becomes a no-op and Animate does
    /// nothing.
    /// </summary>
    private bool                         m_IsSkip;
    private List<GaugeData>              m_GaugeInformation = new List<GaugeData>();
    private int                          m_Acquirement;
    private bool                         m_IsShowingDialog;
    private FoxUser                      m_BeforeUser;
    private FoxUser                      m_AfterUser;

    public bool                          IsFinished { get; private set; }
    public bool                          IsShowingDialog { get { return m_IsShowingDialog; } }

    public static UserExp Create(GameObject go, int acquirement, FoxUser beforeUser, FoxUser afterUser)
    {
      UserExp component     = go.GetComponent<UserExp>();
      component.Init(acquirement, beforeUser, afterUser);

      return component;
    }

    // MEMO. 獲得EXPと最終レベル(現在のレベルでの)はイコールじゃないぜー
    private void Init(int acquirement, FoxUser beforeUser, FoxUser afterUser)
    {
      IsFinished = false;
      m_Acquirement = acquirement;
      m_BeforeUser = beforeUser;
      m_AfterUser = afterUser;
      // For example, going from level 3 to level 5 gives 2 and three segments: level 3 from its
      // current exp to full, level 4 from 0 to full, and level 5 from 0 to its current exp.
      int levelGainCount = m_AfterUser.level - m_BeforeUser.level;

      if(levelGainCount == 0)
      {
        GaugeData data = new GaugeData
        {
          StartExp = SingletonMono<UserProxy>.instance.CalcCurrentExpOnTheLevel(m_BeforeUser.level, m_BeforeUser.experience), // 開始経験値
          EndExp = SingletonMono<UserProxy>.instance.CalcCurrentExpOnTheLevel(m_AfterUser.level, m_AfterUser.experience), // 終了経験値
          RequirementExp = SingletonMono<UserProxy>.instance.CalcRequirementExp(m_AfterUser.level), // レベルアップに必要な経験値
        };
        m_GaugeInformation.Add(data);
      }
      else
      {
        // The loop runs levelGainCount + 1 times: one segment for the starting level and one for
        // each level reached.
        for(int i = 0; i <= levelGainCount; ++i)
        {
          int requirementExp = SingletonMono<UserProxy>.instance.CalcRequirementExp(m_BeforeUser.level + i); // レベルアップに必要な経験値
          GaugeData data = new GaugeData { RequirementExp = requirementExp };
          if (i == 0)
          {
            data.StartExp = SingletonMono<UserProxy>.instance.CalcCurrentExpOnTheLevel(m_BeforeUser.level + i, m_BeforeUser.experience); // 開始経験値
            data.EndExp = requirementExp;
          }
          // 最終レベル
          else if (i == levelGainCount)
          {
            data.StartExp = 0;
            // The last segment's RequirementExp comes from the before level plus levelGainCount,
            // which equals the after level.
            data.EndExp = SingletonMono<UserProxy>.instance.CalcCurrentExpOnTheLevel(m_AfterUser.level, m_AfterUser.experience); // 終了経験値
          }
          else
          {
            data.StartExp = 0;
            data.EndExp = requirementExp;
          }
          m_GaugeInformation.Add(data);
        }
      }
      gameObject.SetActive(false);
    }

    void Reset()
    {
      Transform trans    = transform;

      Transform gauge    = trans.FindChild("Gauge");
      m_Slider 		       = gauge.FindChild("Slider").GetComponent<UISlider>();
      m_Gaugelight       = m_Slider.thumb.FindChild("Gaugelight").GetComponent<UISprite>();

      Transform number	   = gauge.FindChild("Number");
      m_CurrentExp       = number.FindChild("Current").GetComponent<UILabel>();
      m_RequirementExp   = number.FindChild("Requirement").GetComponent<UILabel>();

      Transform remaining= trans.FindChild("Remaining");
      m_RemainingExp     = remaining.FindChild("Exp").GetComponent<UILabel>();

      Transform acquire  = trans.FindChild("Acquirement");
      m_AcquirementExp	 = acquire.FindChild("Exp").GetComponent<UILabel>();
    }

    public void Animate()
    {
      if (!m_IsSkip)
      {
        gameObject.SetActive(true);
        // 獲得Exp
        SetAcquirementExp(m_Acquirement);

        // ゲージアニメーション
        AnimateExpGaugeHandler(m_GaugeInformation, 0, OnComplete);
      }
    }

    private void SetAcquirementExp(int acquirement, bool animated = true)
    {
      if (animated)
      {
        if (!m_IsSkip)
        {
          NumberChangingAnimation scoreChange = NumberChangingAnimation.Create(m_AcquirementExp.gameObject);
          scoreChange.UseThousands = false;
          scoreChange.UsePlusMarkPrefix = true;
          scoreChange.RunAnimationWithDuration(AnimationDuration, 0, acquirement, null);
        }
      }
      else
      {
        // Removes a running count-up so it cannot overwrite the final text set below.
        NumberChangingAnimation animChange = m_AcquirementExp.GetComponent<NumberChangingAnimation>();
        if(animChange != null){
          DestroyImmediate(animChange);
        }
        string mark = acquirement < 0 ? "-" : "+";
        m_AcquirementExp.text = mark + acquirement.ToString();
      }
    }

    private void AnimateExpGaugeHandler(List<GaugeData> gaugeData, int index, System.Action onFinishedCallback)
    {
      // Checking m_IsSkip at each step means a skip during playback stops the chain before the
      // next segment starts.
      if (!m_IsSkip)
      {
        // The last segment receives the caller's callback; earlier segments get a lambda that
        // starts the next index.
        if(gaugeData.Count - 1 == index) // idx=0,count=1で最終
        {
          SetExpGauge(gaugeData[index], onFinishedCallback);
        }
        else
        {
          SetExpGauge(gaugeData[index],
            () =>
          {
            AnimateExpGaugeHandler(gaugeData, index + 1, onFinishedCallback);
          });
        }
      }
    }

    private void SetExpGauge(GaugeData data, System.Action completeCallback = null)
    {
      // A null callback selects the immediate path, which SkipAnimationCoroutine uses to jump to
      // the final segment.
      if (completeCallback != null)
      {
        if (!m_IsSkip)
        {
          NumberChangingAnimation scoreChange = NumberChangingAnimation.Create(m_CurrentExp.gameObject);
          scoreChange.UseThousands = false;
          // Each tick moves the slider and the remaining label along with the counted value.
          scoreChange.ValueChanged = (value) =>
          {
            int valInt = (int) value;
            SetSlider(valInt, data.RequirementExp);
            SetRemainingExp(data.RequirementExp - valInt);
          };
          scoreChange.RunAnimationWithDuration(AnimationDuration, data.StartExp, data.EndExp, completeCallback);
        }
      }
      else
      {
        NumberChangingAnimation animChange = m_CurrentExp.GetComponent<NumberChangingAnimation>();
        if(animChange != null){
          DestroyImmediate(animChange);
        }
        m_CurrentExp.text = data.EndExp.ToString();
        SetSlider(data.EndExp, data.RequirementExp);
        SetRemainingExp(data.RequirementExp - data.EndExp);
      }
      // Both paths show the segment's requirement.
      SetRequirementExp(data.RequirementExp);
    }

    private void OnComplete()
    {
      // With no level change the page finishes at once; otherwise IsFinished waits until the
      // dialog is closed.
      if(m_BeforeUser.level == m_AfterUser.level)
      {
        IsFinished = true;
      }
      else
      {
        ShowLevelUpDialog(m_AfterUser.level,
                          m_BeforeUser.status.stamina.maxValue,
                          m_AfterUser.status.stamina.maxValue,
                          () =>
                        {
                          IsFinished = true;
                        });
      }
    }

    private void SetRequirementExp(int value)
    {
      m_RequirementExp.text = value.ToString();
    }

    private void SetSlider(int current, int requirement)
    {
      // For example, 250 of 1000 gives 0.25.
      float rate = (float) current / requirement;
      SetSliderValue(rate);
      SetGaugeLight(rate);
    }

    private void SetSliderValue(float value)
    {
      m_Slider.value = value;
    }

    private void SetGaugeLight(float value)
    {
      // Fills below 0.001 hide the light, so an empty bar shows no glow.
      bool isActive = value < 0.001 ? false : true;
      m_Gaugelight.gameObject.SetActive(isActive);
    }

    private void SetRemainingExp(int value)
    {
      m_RemainingExp.text = value.ToString();
    }

    private void ShowLevelUpDialog(int level, int fromStamina, int toStamina, System.Action callback)
    {
      // The flag keeps a second call from opening another dialog while one is open; it is cleared
      // when the dialog's callback runs.
      if(!m_IsShowingDialog)
      {
        m_IsShowingDialog = true;
        ClubLevelUpDialog dialog = ClubLevelUpDialog.Create(level, fromStamina, toStamina, (p) => {
          m_IsShowingDialog = false;
          if(callback != null)
          {
            callback();
          }
        });
        dialog.Show();
      }
    }

    public void SkipAnimation()
    {
      m_IsSkip = true;
      gameObject.SetActive(true);
      StartCoroutine(SkipAnimationCoroutine());
    }

    private IEnumerator SkipAnimationCoroutine()
    {
      // The final values are written at the end of the frame in which the object was activated.
      yield return new WaitForEndOfFrame();
      SetAcquirementExp(m_Acquirement, false);

      int lastIndex = m_GaugeInformation.Count-1;
      // Only the final segment is drawn, so the gauge jumps straight to the after level.
      SetExpGauge(m_GaugeInformation[lastIndex], null);

      OnComplete();
    }
  }
}
