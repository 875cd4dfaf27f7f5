/*
 * Turns comma-separated text fields in the server master data's navigator configuration into
 * parsed value lists in place, for both conditions and details.
 */
using FOX3api;
using UnityEngine;
using Torravan;

public static class ServerMasterDataUtils
{
  public static void PatchConfigNavigators()
  {
    DebugUtils.Log("PatchConfigNavigators");
    var nav = ServerMasterData.GetDatabase().ConfigNavigators;
    var conditions = nav.configNaviCondition;
    var details = nav.configNavigatorDetail;
    for (var i = 0; i < conditions.Count; i++)
    {
      var c = conditions[i];
      if(string.IsNullOrEmpty(c.value))
        continue;
      c.values = ServerMasterData.CsvToLong(c.value);
      // Clearing the text after parsing means a repeated call skips this entry, because null or
      // empty values are passed over.
      c.value = null;
    }
    for (var i = 0; i < details.Count; i++)
    {
      var d = details[i];
      if(string.IsNullOrEmpty(d.conditionIdCsv))
        continue;
      d.conditionIds = ServerMasterData.CsvToInt(d.conditionIdCsv);
      d.conditionIdCsv = null;
    }
    DebugUtils.Log("PatchConfigNavigators;done");
  }
}
