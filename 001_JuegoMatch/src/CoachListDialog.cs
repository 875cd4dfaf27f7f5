/*
 * Shows a list dialog with one row per unlocked head coach. Create stores the id list and hooks
 * the row-building callback into the list dialog's init parameters before the base Init runs, and
 * that callback then creates a row for each id and lays out the table.
 */
using System.Collections.Generic;
using Torravan;

public class CoachListDialog : ListDialog
{
  /// 解禁されたKadaiManagerのリスト
  private List<int> unlockedKadaiManagers = null;

  public static CoachListDialog Create(UnityEngine.GameObject go, ListDialog.InitParam initParam, List<int> unlockedKadaiManagers)
  {
    var component = go.AddComponent<CoachListDialog>();
    component.Init(initParam, unlockedKadaiManagers);
    return component;
  }

  protected void Init(ListDialog.InitParam initParam, List<int> unlockedKadaiManagers)
  {
    // The callback is placed in initParam before the base Init is handed it.
    initParam.callbackInit = OnUnlockKadaiManagerDialogListInit;
    this.unlockedKadaiManagers = unlockedKadaiManagers;
    Init(initParam);
  }

  /// <summary>
  /// param is expected to be the dialog's root GameObject. Rows are added in list order. An empty
  /// list adds no rows, but the table is still repositioned.
  /// </summary>
  private void OnUnlockKadaiManagerDialogListInit(object param)
  {
    UnityEngine.GameObject listDialogObject = (UnityEngine.GameObject)param;
    UnityEngine.Transform dialogTrans = listDialogObject.transform.FindChild("Dialog");
    UnityEngine.GameObject tableObject = dialogTrans.FindChild("Scroll/ScrollView/Table").gameObject;
    UITable uiTable = tableObject.GetComponent<UITable>();

    UnityEngine.GameObject itemPrefab = BundleResource.Load<UnityEngine.GameObject>("Init/Prefabs/SceneUI/SceneHome/UnlockHeadCoachDialog.prefab");
    for (int i = 0; i < unlockedKadaiManagers.Count; i++)
    {
      UnityEngine.GameObject item = NGUITools.AddChild(tableObject, itemPrefab);
      UnlockHeadCoachDialog unlockHeadCoachDialog = item.GetComponent<UnlockHeadCoachDialog>();
      UnlockHeadCoachDialog.Options options = new UnlockHeadCoachDialog.Options();
      options.configKadaiManager = KadaiProxy.instance.GetConfigKadaiManagerById(unlockedKadaiManagers[i]);
      unlockHeadCoachDialog.Setup(options);
    }
    // The table is repositioned after every row is added so that the rows are laid out.
    uiTable.Reposition();
  }
}
