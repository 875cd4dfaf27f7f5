/*
 * Shows one achievement row. Setup stores the options, sets the highlight objects by display type,
 * writes the condition text, then creates the item icon under iconObj with collision turned off.
 */
using UnityEngine;

public class WidgetLeagueRankMatchTopAchievement : MonoBehaviour
{
    public enum DispType
    {
        Checked = 0,
        NextItem,
        FutureItem
    };

	public class Options
	{
        public int itemId;
        public DispType dispType;
        public string condisionDescription;
    }

	private Options	options;
	
    [SerializeField]
    public GameObject getCheckEffect;

    [SerializeField]
    public GameObject effectObj;

    [SerializeField]
    public GameObject iconObj;

    [SerializeField]
    public GameObject backObj;

    [SerializeField]
    public UILabel nameLabel;

	public void Setup( Options options )
	{
		this.options = options;

		// The display type is applied before the text and icon, and SetDispType reads the options
		// stored just above.
		SetDispType();

		nameLabel.text = options.condisionDescription;

        SetItemIcon();
	}

    void SetItemIcon()
    {
        WidgetCommonItem.Options o = new WidgetCommonItem.Options();
        o.itemId = options.itemId;
        o.disableCollision = true;

        WidgetCommonItem.Create(iconObj, o);
    }

    /// <summary>
    /// backObj is hidden in all three cases. Checked shows only the check effect, NextItem shows
    /// only the effect, and FutureItem shows neither. A value outside the enum changes nothing.
    /// </summary>
    void SetDispType()
    {
        switch( options.dispType )
        {
        case DispType.Checked:
            backObj.SetActive( false );
            effectObj.SetActive( false );
            getCheckEffect.SetActive( true );
            break;
        case DispType.NextItem:
            backObj.SetActive( false );
            effectObj.SetActive( true );
            getCheckEffect.SetActive( false );
            break;
        case DispType.FutureItem:
            backObj.SetActive( false );
            effectObj.SetActive( false );
            getCheckEffect.SetActive( false );
            break;
        }
    }
}
