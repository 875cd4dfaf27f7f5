using UnityEngine;
/// <summary>
/// サーマレス演出
/// </summary>
public class LightingEffect : MonoBehaviour
{
    private TweenPosition position;
    private TweenAlpha alpha;
    private EventDelegate.Callback callback;
    /// <summary>
    /// Seconds for each leg. The reverse leg takes as long again, so the full effect lasts twice
    /// this.
    /// </summary>
    public float animationDuration = 10.0f;

    private void Awake()
    {
        // Needs a child named "Texture". It stays hidden until AnimateLight fades it in.
        GameObject texture = base.gameObject.transform.FindChild("Texture").gameObject;
        UITexture tex = texture.GetComponent<UITexture>();

        // Start with 0 alpha (hidden)
        tex.alpha = 0;
    }

    // Update is called once per frame
    void Update () 
    {
    
    }
    /// <summary>
    /// テクスチャのサイズ設定
    /// </summary>
    /// <param name="size">Size.</param>
    public void SetTextureSize(Vector2 size)
    {
        UITexture tex = base.gameObject.transform.FindChild("Texture").GetComponent<UITexture>();

        // The casts drop fractions, so 10.7 becomes 10.
        tex.width   = (int)size.x;
        tex.height  = (int)size.y;
    }
    /// <summary>
    /// テクスチャの取得（レイヤー比較で必要）
    /// </summary>
    /// <returns>The texture.</returns>
    public GameObject GetTextureGO()
    {
        return base.gameObject.transform.FindChild("Texture").gameObject;
    }
    /// <summary>
    /// サーマレス演出のアニメーション
    /// </summary>
    public void AnimateLight()
    {
        // Needs children named "Texture" and "Light". For a 100-high texture, the light moves from
        // y=500 to y=-500, then back.
        GameObject texture = base.gameObject.transform.FindChild("Texture").gameObject;
        GameObject light = base.gameObject.transform.FindChild("Light").gameObject;
        UITexture tex = texture.GetComponent<UITexture>();

        // Start with 0 alpha (hidden)
        tex.alpha = 0;

        // Adjust depth so it's shown in the foreground
        tex.depth = NGUITools.CalculateNextDepth(base.gameObject.transform.parent.gameObject);

        // Start above the texture, five times its height
        light.transform.localPosition = new Vector3(0, tex.height * 5, light.transform.localPosition.z);

        // End the same distance below
        Vector3 endPosition = new Vector3(0, -tex.height * 5, light.transform.localPosition.z);

        // Begin a movement tween
        position = TweenPosition.Begin(light, this.animationDuration, endPosition);

        // Set tween on finish events's
        position.SetOnFinished(this.OnPositionFinished);

        // Start alpha transition on texture towards 0.1
        alpha = TweenAlpha.Begin(texture, this.animationDuration, 0.1f);
    }
    /// <summary>
    /// アニメーション終了時
    /// </summary>
    private void OnPositionFinished()
    {
        // Call the finish callback once the reversed tween ends
        position.SetOnFinished(this.callback);

        // Play in reverse
        position.PlayReverse();

        // Play in reverse too
        alpha.PlayReverse();
    }
    /// <summary>
    /// アニメーション終了時のコールバックを設定する
    /// </summary>
    /// <param name="del">Del.</param>
    public void SetOnAnimationFinished(EventDelegate.Callback del)
    {
        // The callback is read only when the forward leg ends, so setting it any time before then
        // still takes effect.
        this.callback = del;
    }
}
