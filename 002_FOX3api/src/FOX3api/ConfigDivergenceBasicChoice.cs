/*
 * Shared display settings for a divergence choice widget: title, subtitle and details texts, each
 * with its own font size stored as a string, plus a widget id and type.
 */
namespace FOX3api
{
    public class ConfigDivergenceBasicChoice : ConfigBaseObject
    {
        public string detailsFontSize { get; set; }

        public string detailsText { get; set; }

        public string subtitleFontSize { get; set; }

        public string subtitleText { get; set; }

        public string titleFontSize { get; set; }

        public string titleText { get; set; }

        public int widgetId { get; set; }

        public int widgetType { get; set; }
    }
}
