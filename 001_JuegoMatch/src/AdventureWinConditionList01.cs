/*
 * Shows one win-condition row in two states: SetNotClear shows the name with the animator and
 * color animation off, SetClear jumps straight to the finished "On" pose, and PlayClearAnimation
 * replays that pose from its start with the color animation running.
 */
using UnityEngine;
using Torravan;

public class AdventureWinConditionList01 : MonoBehaviour
{
    public Animator      animator;
    public UILabel       conditionNameLabel;
    public AnimatedColor conditionNameAnimColor;
    
    public void SetNotClear(string name)
    {
        conditionNameAnimColor.enabled = false;
        conditionNameLabel.text = name;

        animator.enabled = false;
    }

    public void SetClear(string name)
    {
        conditionNameLabel.text = name;

        // 演出してる途中の状態も、演出後の状態も保存するのが特殊なので「巻き戻り」が起きないように先に処理しておく.
        animator.enabled = true;
        animator.Play("AdventureWinConditionOn", 0, 1.0F); // 演出後の状態として状態を保存させる.
        animator.Update(0);                                // いきなり1F送る.
    }
    
    // 視覚演出に使ったアニメーターコンポーネントなどを有効にする.
    // Update関数を走らせる木を書く場合、如何ともしがたいので手動でだましだまし走らせる.
    public void PlayClearAnimation()
    {
        conditionNameAnimColor.enabled = true;
        animator.enabled = true;
        // Normalized time 0 starts the clip from its beginning, unlike SetClear's 1.0, and
        // Update(0) applies that first frame at once.
        animator.Play("AdventureWinConditionOn", 0, 0.0F);
        animator.Update(0);
    }
}
