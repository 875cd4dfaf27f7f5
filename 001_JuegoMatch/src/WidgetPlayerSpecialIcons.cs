using UnityEngine;
using System.Collections.Generic;
using Torravan;

/// <summary>
/// Status icon strip for a player card. Icons are pooled children found by name, so each child's
/// name must match a PlayerItemEnums.SpecialIconImages value.
/// </summary>
public class WidgetPlayerSpecialIcons : WidgetItem, ISpawnable
{
    [SerializeField] private List<UIWidget> iconsList;
    [SerializeField] private Color specialIconColorGreyOut = new Color(0.5f, 0.5f, 0.5f, 1);

    #region ISpawnable Implementation

    void ISpawnable.Despawn()
    {
        SpawnPoolUtility.DespawnUI("MainUIPool", this.transform);
    }

    #endregion

    /// <summary>
    /// This method loads the prefab of the widget
    /// </summary>
    /// <returns></returns>
    private static GameObject LoadPrefab()
    {
        GameObject prefab = BundleResource.Load<GameObject>("Init/Prefabs/SceneUI/PlayerItem/WidgetPlayerSpecialIcons.prefab");
        return prefab;
    }

    /// <summary>
    /// Spawn the player item into the parent from the "MainUIPool". The WidgetPlayerSpecialIcons
    /// is a collection of icons like eg: alert, dev, boost, etc. Optional icons are setted by calling the "SetSpecialIconsSetup" method.
    /// </summary>
    /// <param name="parent"></param>
    /// <returns></returns>
    public static WidgetPlayerSpecialIcons Spawn(Transform parent)
    {
        Transform iconSpawned = SpawnPoolUtility.SpawnUI("MainUIPool", LoadPrefab(), parent);
        WidgetPlayerSpecialIcons icons = iconSpawned.GetComponent<WidgetPlayerSpecialIcons>();

        // Pooled instances may come back still greyed out from an earlier use, so every spawn
        // resets all icons to full colour.
        icons.SetEnabledIcons(true);

        return icons;
    }

    /// <summary>
    /// Set if the "specialIconImage" is visible or not
    /// </summary>
    /// <param name="specialIconImage"></param>
    /// <param name="active"></param>
    public void SetSpecialIconsSetup(PlayerItemEnums.SpecialIconImages specialIconImage, bool active)
    {
        // The child is looked up by the enum's name. An enum value with no matching child only
        // logs a warning and changes nothing.
        Transform icon = this.transform.FindChild(specialIconImage.ToString());

        if (icon != null)
        {
            icon.gameObject.SetActive(active);
        }
        else
        {
            DebugUtils.LogWarning("The special icon image: " + specialIconImage.ToString() + " is not valid", DebugUtils.Hockey.SEND_NEVER);
        }
    }

    /// <summary>
    /// Set if all the icons are greyout or not
    /// </summary>
    /// <param name="enabled"></param>
    public void SetEnabledIcons(bool enabled)
    {
        for (int iconIndex = 0; iconIndex < iconsList.Count; iconIndex++)
        {
            // Only the widgets in iconsList are tinted. Icons left out of that list keep their
            // colour when greyed out.
            iconsList[iconIndex].color = enabled ? Color.white : specialIconColorGreyOut;
        }
    }

    public void SetKadaiFullIcon(bool isFull)
    {
        // Unlike SetSpecialIconsSetup, there is no null check here: a prefab without the
        // AlertHaveKadai child throws.
        UISprite kadaiSprite = this.transform.FindChild(PlayerItemEnums.SpecialIconImages.AlertHaveKadai.ToString()).GetComponent<UISprite>();
        kadaiSprite.spriteName = isFull ? "PlayerIconExtention_AlertHaveKadai02" : "PlayerIconExtention_KadaiIcon";
    }

    /// <summary>
    /// Set the top right background color of the inventory if the background type recived is different that DEFAULT
    /// </summary>
    /// <param name="backgroundType"></param>
    public void SetBackgroundType(PlayerItemEnums.BackgroundTypes backgroundType)
    {
        bool useLine = backgroundType != PlayerItemEnums.BackgroundTypes.DEFAULT;

        this.SetSpecialIconsSetup(PlayerItemEnums.SpecialIconImages.PlayerIconLine, useLine);

        // For DEFAULT the line is hidden and its last colour is kept, so it shows that colour
        // again if re-enabled elsewhere.
        if (!useLine)
        {
            return;
        }

        Transform line = this.transform.FindChild(PlayerItemEnums.SpecialIconImages.PlayerIconLine.ToString());
        UISprite lineSprite = line.GetComponent<UISprite>();

        // Only BLUE, GREEN and RED set a colour. Any other non-DEFAULT type shows the line with
        // whatever colour it last had.
        switch (backgroundType)
        {
            case PlayerItemEnums.BackgroundTypes.BLUE:
                lineSprite.color = new Color(0.141f, 0.263f, 0.875f, 1f);
                break;
            case PlayerItemEnums.BackgroundTypes.GREEN:
                lineSprite.color = new Color(0.157f, 0.851f, 0.216f, 1f);
                break;
            case PlayerItemEnums.BackgroundTypes.RED:
                lineSprite.color = new Color(0.906f, 0.142f, 0.142f, 1f);
                break;
        }
    }
} 
