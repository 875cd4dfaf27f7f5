/*
 * Divergence condition config: a typed condition with a count, a string value and description
 * text.
 */
namespace FOX3api
{
    public class ConfigDivergenceCondition : ConfigBaseObject
    {
        public int conditionCount { get; set; }

        public ConfigDivergenceConditionType conditionType { get; set; }

        public string conditionValue { get; set; }

        public string description { get; set; }
    }
}
