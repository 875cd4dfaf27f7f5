/*
 * Shows one item as an icon with an amount label and an optional tap callback, filling both from
 * item data looked up by id unless the caller supplies the text or image. Create instantiates the
 * prefab, adds this component and calls Init. Init caches child references found by path, then
 * uses them for the amount text and textures. The setters skip any child reference that was not
 * found.
 */
using UnityEngine;
using Torravan;

public class WidgetCommonItem : WidgetItem
{
	public delegate void CallbackPressed(object param);

	/// <summary>
	/// A struct, so Init keeps its own copy and later changes to the caller's value do not reach
	/// the widget.
	/// </summary>
	public struct Options
	{
		public int itemId;

		public WidgetCommonItem.CallbackPressed callbackPressed;

		public string amountText;

		public Texture2D image;

		public bool disableCollision;
	}

	private WidgetCommonItem.Options options;

	public bool isItemExist;

	public GameObject itemImageObject;

	public GameObject imageMainObject;

	public UITexture imageTexture;

	public UITexture imageMainTexture;

	public GameObject amountObject;

	public UILabel amountLabel;

	public Vector3 size;

	private ItemProxy.ItemInformation itemInfo;

	public static string CreateAmountText(int amount)
	{
		return string.Format(SingletonMono<LocalizationProxy>.instance.GetKey("Common.Amount"), amount);
	}

	public static WidgetCommonItem Create(GameObject parent, WidgetCommonItem.Options options)
	{
		GameObject original = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonItem.prefab");
		GameObject gameObject = NGUITools.AddChild(parent, original);
		// Example: itemId 42 gives the name WidgetCommonItem:42.
		gameObject.name = "WidgetCommonItem:" + options.itemId;
		WidgetCommonItem widgetCommonItem = gameObject.AddComponent<WidgetCommonItem>();
		// The Vector2 converts to a Vector3 with z = 0.
		widgetCommonItem.size = new Vector2(100f, 140f);
		widgetCommonItem.Init(options);
		return widgetCommonItem;
	}

	public void Init(WidgetCommonItem.Options options)
	{
		this.options = options;
		this.itemInfo = SingletonMono<ItemProxy>.instance.GetInformationById(options.itemId);
		// An unknown id is only logged; the widget is still built, just without text or image
		// taken from item data.
		this.isItemExist = (this.itemInfo != null);
		if (!this.isItemExist)
		{
			DebugUtils.Log("WidgetCommonItem:Not found item information. " + options.itemId, DebugUtils.Hockey.SEND_NEVER);
		}
		// Expected hierarchy: ItemImage/Image/ImageMain for the two textures and
		// ItemImage/AmountLabel for the amount.
		Transform transform = base.transform.FindChild("ItemImage");
		if (transform != null)
		{
			this.itemImageObject = transform.gameObject;
			Transform transform2 = transform.FindChild("Image");
			if (transform2 != null)
			{
				this.imageTexture = transform2.gameObject.GetComponent<UITexture>();
			}
			transform2 = transform2.FindChild("ImageMain");
			if (transform2 != null)
			{
				this.imageMainObject = transform2.gameObject;
				this.imageMainTexture = this.imageMainObject.GetComponent<UITexture>();
			}
			transform2 = transform.FindChild("AmountLabel");
			if (transform2 != null)
			{
				this.amountObject = transform2.gameObject;
				this.amountLabel = this.amountObject.GetComponent<UILabel>();
			}
		}
		// The tap button is created only when a callback exists.
		if (this.itemImageObject != null && options.callbackPressed != null)
		{
			SimpleButtonUtility.GetOrCreate<SimpleSpriteButton>(this.itemImageObject, new SimpleButtonBase.buttonCallBack(this.OnClickPressed), base.gameObject);
		}
		// Amount precedence: explicit amountText, else the configured amount formatted by
		// CreateAmountText, else the label is left unchanged.
		if (options.amountText != null)
		{
			this.SetTextAmount(options.amountText);
		}
		else if (this.itemInfo != null)
		{
			this.SetTextAmount(WidgetCommonItem.CreateAmountText(this.itemInfo.configItem.amount));
		}
		// A supplied image goes to the Image texture, while the pooled image from the item's URL
		// goes to ImageMain, and only if ImagePool returns a texture.
		if (options.image != null)
		{
			this.SetImage(options.image);
		}
		else if (this.itemInfo != null)
		{
			string imageUrl = SingletonMono<ItemProxy>.instance.GetImageUrl(this.itemInfo.configItem);
			Texture2D texture = SingletonMono<ImagePool>.instance.GetTexture(imageUrl, true);
			if (texture)
			{
				this.SetMainImage(texture);
			}
		}
		if (options.disableCollision)
		{
			// Assumes the root carries a BoxCollider; without one this throws.
			BoxCollider component = base.gameObject.GetComponent<BoxCollider>();
			component.enabled = false;
		}
	}

	public void SetMainImage(Texture2D tex)
	{
		if (this.imageMainTexture != null)
		{
			this.imageMainTexture.mainTexture = tex;
		}
	}

	public void SetImage(Texture2D tex)
	{
		if (this.imageTexture != null)
		{
			this.imageTexture.mainTexture = tex;
		}
	}

	public void SetTextAmount(string text)
	{
		if (this.amountLabel != null)
		{
			this.amountLabel.text = text;
		}
	}

	public void SetBlack()
	{
		Transform transform = base.transform.FindChild("ItemImage/Black");
		transform.gameObject.SetActive(true);
	}

	public void SetCheckmark(bool isBig)
	{
		// The checkmark prefab is added once under ItemImage/CheckMark and named CheckMark, so
		// later calls find it by this path and only switch between the big and small variants.
		Transform transform = base.transform.FindChild("ItemImage/CheckMark/CheckMark");
		if (transform == null)
		{
			GameObject original = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/Common/WidgetCommonItemCheckMark.prefab");
			Transform transform2 = base.transform.FindChild("ItemImage/CheckMark");
			GameObject gameObject = NGUITools.AddChild(transform2.gameObject, original);
			gameObject.name = "CheckMark";
			transform = gameObject.transform;
		}
		transform.FindChild("CheckMarkBig").gameObject.SetActive(isBig);
		transform.FindChild("CheckMarkSmall").gameObject.SetActive(!isBig);
	}

	public void OnClickPressed(object param)
	{
		if (this.options.callbackPressed != null)
		{
			this.options.callbackPressed(param);
		}
	}
}
