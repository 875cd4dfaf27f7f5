/*
 * Shows or hides the left and right flick arrows of a paged view: Create takes the component
 * already on the GameObject and stores the page count, and ModifyFlickIcons is then called with
 * each new page index.
 */
using UnityEngine;

/// <summary>
/// フリックアイコンの制御
/// </summary>
public class FlickIconControl : MonoBehaviour
{
   
   // フリックアイコンのPrefabを入れる
   [SerializeField]
   private Transform m_LeftIcon;

   [SerializeField]
   private Transform m_RightIcon;
   
   private int m_MaxCount;
	
	/// <summary>
	/// Inspectorの値をセットするときに呼ばれる
	/// </summary> 
	void Reset()
	{
	   Transform tr = base.transform;
	   m_LeftIcon = tr.FindChild("LeftFlick");
	   m_RightIcon = tr.FindChild("RightFlick");
	}

   // 生成
   public static FlickIconControl Create(GameObject go, int maxCount)
   {
      FlickIconControl c;

		c = go.GetComponent<FlickIconControl>();
		c.Init(maxCount);

		return c;
   } 

   // 初期化
   void Init(int maxCount)
   {
      m_MaxCount = maxCount;
   } 
   
   // フリックアイコンの表示を変える
   public void ModifyFlickIcons(int index)
   {
      bool isLeft  = true;
      bool isRight = true;
      
      // Only one arrow is hidden per call: at index 0 the left one, at index m_MaxCount - 1 the
      // right one. For example, with m_MaxCount 5, index 4 hides the right arrow and index 2 shows
      // both.
      if(index == 0)
      {
         isLeft = false;
      }
      else if(index == (m_MaxCount - 1))
      {
         isRight = false;
      }

		// 表示/非表示
		m_LeftIcon.gameObject.SetActive(isLeft);
		m_RightIcon.gameObject.SetActive(isRight);
   } 
} 
