/*
 * Notice config naming a widget and a title, with an active flag.
 */
namespace FOX3api
{	
	public class ConfigWidgetNotice : ConfigBaseObject2
	{
	    public bool active { get; set; }
	    public string title { get; set; }
	    public string widgetName { get; set; }
	}
}
