using Assets.Scripts.Core.GameObjectManager;
using UnityEngine;

namespace Assets.Scripts.Workshop.Windows
{
    /// <summary>
    /// The level editor's menu, shown from the editor's start. Save opens the save-and-publish
    /// window to save the level; publish opens it to publish the level new, or to update it once it
    /// has a published id. The menu hides and the editor takes no input until that window gives
    /// them back.
    /// </summary>
    public class MenuWindow : WindowBase
    {
        public void Init(WindowsController.WindowTidE windowTid)
        {
            var prefab = Resources.Load<GameObject>("Workshop/MenuWindow");
            base.Init(NGUITools.AddChild(WorkshopController.Instance.UiRoot.gameObject, prefab).GetComponent<UIPanel>(), windowTid);
            AddButton(GOManager.GetChildByName(DragContent, "SaveButton").GetComponent<UIButton>(),
                () => OpenSavePublishWindow(SavePublishWindow.SavePublishType.SaveType));
            AddButton(GOManager.GetChildByName(DragContent, "PublishButton").GetComponent<UIButton>(),
                () => OpenSavePublishWindow(WorkshopController.Instance.workshopUGCData.publishedFileId == 0
                    ? SavePublishWindow.SavePublishType.PublishType
                    : SavePublishWindow.SavePublishType.UpdateType));
            ShowInWindow(null);
        }

        private void OpenSavePublishWindow(SavePublishWindow.SavePublishType type)
        {
            HideOutWindow(null);
            WorkshopInputController.SetInputAccess(false, false);
            ((SavePublishWindow)WindowsController.GetWindow(WindowsController.WindowTidE.SavePublishWindow)).ShowWindow(null, type);
        }
    }
}
