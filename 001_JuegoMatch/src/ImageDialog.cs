/*
 * Shows a dialog with one picture. InitParam.Create collects the button type, all three labels,
 * callback, body name and a Texture2D, and loads the ImageDialog prefab. ImageDialog.Create
 * attaches the component and runs Init. After base setup, Init puts the texture into the UITexture
 * at Dialog/Image.
 */
using UnityEngine;
using Torravan;

public class ImageDialog : DialogBase
{
	// Image
	public UITexture uiTexture;
	private ImageDialog.InitParam _initParam;
	public static ImageDialog Create(GameObject go, ImageDialog.InitParam initParam)
	{
		ImageDialog dialog = go.AddComponent<ImageDialog>();
		dialog.Init(initParam);
		
		return dialog;
	}
	
	private void Init(ImageDialog.InitParam initParam)
	{
        _initParam = initParam;
		base.Init(initParam);
		
		GameObject parent = dialog.gameObject;
	    Transform imageTransform = parent.transform.Find("Dialog/Image");
		// The child, its UITexture and the image are each checked. A null image leaves the
		// prefab's own texture in place, so the dialog still opens without a picture.
		if (imageTransform != null)
		{
			uiTexture = imageTransform.gameObject.GetComponent<UITexture>();
			if (uiTexture != null && _initParam.image != null)
			{
				uiTexture.mainTexture = _initParam.image;
			}
		}
	}
	
	public override void Start ()
	{
		base.Start();
	}
	
	public override void Update ()
	{
		base.Update();
	}

    public class InitParam : DialogBase.InitParam
    {
        public static readonly Vector2 defaultSize = new Vector2(660.0f, 600.0f);
		/// <summary>
		/// Texture placed into Dialog/Image; may be null.
		/// </summary>
		public Texture2D image;
        public InitParam()
        {
            
        }

		public static ImageDialog.InitParam Create (DialogBase.ButtonType buttonType, Vector2 size, string title, string message, string buttonLeft, string buttonCenter, string buttonRight, Texture2D _image, SimpleButtonBase.buttonCallBack callback, string bodyName = "Normal")
		{
			return new ImageDialog.InitParam ()
			{
				buttonType = buttonType,
				size = size,
				title = title,
				message = message,
				buttonLeft = buttonLeft,
				buttonCenter = buttonCenter,
				buttonRight = buttonRight,
				callback = callback,
				bodyName = bodyName,
				customPrefab = Torravan.BundleResource.Load<GameObject>("Common/Dialog/ImageDialog.prefab"),
				image = _image
			};
		}
    }
}
