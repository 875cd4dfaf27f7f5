/*
 * Instantiates a challenge special icon prefab under a parent and points its sprite at the effect
 * type of the special looked up by id. When the parent has a UIWidget, Create copies that parent's
 * depth. Init caches the sprite, so it must run before any other setter.
 */
using UnityEngine;

using Torravan;

public class WidgetChallengeSpecialIcon : MonoBehaviour
{
	public struct Options
	{
		public int id;
		public int width;
		public int height;
	}

	[SerializeField]
	private GameObject iconObj;
	[SerializeField]
	private int specialId;

	private UISprite iconSprite;

    private Options options;
	
	private ChallengeProxy.ChallengeSpecialInfo challengeSpecialInfo;

    public static WidgetChallengeSpecialIcon Create(GameObject parent, Options options)
	{
		GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetChallengeSpecialIcon.prefab");
		GameObject inst = NGUITools.AddChild(parent, prefab);
		
		WidgetChallengeSpecialIcon script = inst.GetComponent<WidgetChallengeSpecialIcon>();
		script.Init(options);

        UIWidget parentWidget = parent.GetComponent<UIWidget>();
		if (parentWidget != null)
		{
            script.SetDepth(parentWidget.depth);
        }

        return script;
	}

    public void Init(Options options)
	{
		iconSprite = iconObj.GetComponent<UISprite>();
        this.options = options;

        SetDimension(this.options.width, this.options.height);
        SetSprcialId(this.options.id);
	}

    public void SetDimension(int width, int height)
	{
        // A zero width or height leaves the prefab's own sprite size in place.
        if (width == 0 || height == 0)
            return;
        
        iconSprite.width = width;
		iconSprite.height = height;
	}

	public void SetDepth(int depth)
	{
		iconSprite.depth = depth;
	}
	
	public void SetSprcialId(int id)
	{
		challengeSpecialInfo = SingletonMono<ChallengeProxy>.instance.GetChallengeSpecialInfo(id);
		iconSprite.spriteName = GetIconSpriteName();
	}
	
	public void SetColor(Color color)
	{
		iconSprite.color = color;
	}

	private string GetIconSpriteName()
	{
        // An id with no special info gives an empty sprite name, so the sprite shows nothing.
        if (challengeSpecialInfo == null)
            return string.Empty;

        // The sprite name is "ChallengeSpecialIcon_" followed by the effect type's text.
        string spriteName = string.Format("ChallengeSpecialIcon_"+ challengeSpecialInfo.effect.effectType);
		
		return spriteName;
	}
}
