/*
 * Builds a workshop dialog from a prefab where the user enters a level title and description, then
 * saves, publishes a new level or updates an existing one. ShowWindow picks the mode: it shows one
 * action button with a matching header and fills both inputs from the current workshop UGC data.
 * Each action button trims the inputs and goes ahead only when both are non-empty. Saving closes
 * the window at once. Publish and update instead lock the dialog behind a loading overlay and
 * register OnFinishPublishing with the content controller, which unlocks the dialog, closes it and
 * returns to the menu when called back. Init must run first, since it sets every field.
 */
using App.View;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.Windows;
using Assets.Scripts.Controllers.Engine;
using Assets.Scripts.Workshop.LevelManagement;
using System;
using UnityEngine;

public class SavePublishWindow : WindowBase
{
    /// <summary>
    /// Selects which of the three action buttons, and which header text, ShowWindow displays.
    /// </summary>
    public enum SavePublishType
    {
        SaveType,
        PublishType,
        UpdateType

    }

    private ButtonBase _saveLevelButton;
    private ButtonBase _publishLevelButton;
    private ButtonBase _updateLevelButton;
    private ButtonBase _cancelButton;
    private ButtonBase _closeWindowButton;
    private UIPanel _titlePanel;
    private UIInput _titleInput;
    private UIPanel _descriptionPanel;
    private UIInput _descriptionInput;
    private NGUITextLabel _windowHeader;
    private GameObject _loadingWindow;

    /// <summary>
    /// Instantiates the prefab under the workshop UI root, finds each child by name, wires each
    /// button to its action and sets localized uppercase labels. It returns itself so the caller
    /// can hold it as a WindowBase.
    /// </summary>
    public WindowBase Init(WindowsController.WindowTidE windowtid)
    {

        var prefab = Resources.Load<GameObject>("Workshop/SavePublishWindow");
        var panel = NGUITools.AddChild(WorkshopController.Instance.UiRoot.gameObject, prefab).GetComponent<UIPanel>();
        base.Init(panel, windowtid);

        _windowHeader = new NGUITextLabel(GOManager.GetChildByName(DragContent.gameObject, "Header"), false);


        _loadingWindow = GOManager.GetChildByName(DragContent.gameObject, "LoadingWindow");
        // The status label sits inside a child that has the same name as the overlay itself.
        var statusLabelGo = GOManager.GetChildByName(_loadingWindow.gameObject, "LoadingWindow");
        new NGUITextLabel(GOManager.GetChildByName(statusLabelGo.gameObject, "LoadingLabel"), false).SetText(Lang.Transl("loading").ToUpper(), false, new Color());
        // The overlay stays hidden until OnPublishing shows it.
        GOManager.SetActive(_loadingWindow, false);


        _saveLevelButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "SaveButton").GetComponent<UIButton>(), SaveAction);
        new NGUITextLabel(GOManager.GetChildByName(_saveLevelButton.GetButtonComp().gameObject, "Label"), false).SetText(
        Lang.Transl("save").ToUpper(),
            false,
            new Color());


        _publishLevelButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "PublishButton").GetComponent<UIButton>(), PublishAction);
        new NGUITextLabel(GOManager.GetChildByName(_publishLevelButton.GetButtonComp().gameObject, "Label"), false).SetText(
            Lang.Transl("publish new").ToUpper(),
            false,
            new Color());


        _updateLevelButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "UpdateButton").GetComponent<UIButton>(), UpdateAction);
        new NGUITextLabel(GOManager.GetChildByName(_updateLevelButton.GetButtonComp().gameObject, "Label"), false).SetText(
            Lang.Transl("update").ToUpper(),
            false,
            new Color());


        _closeWindowButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "CloseWindowButton").GetComponent<UIButton>(), CloseWindowAction);

        // All three action buttons start hidden, and ShowWindow reveals exactly one of them per
        // mode.
        HideButtons();


        // Cancel and the close button share CloseWindowAction, so both return to the menu and
        // restore input.
        _cancelButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "CancelButton").GetComponent<UIButton>(), CloseWindowAction);
        new NGUITextLabel(GOManager.GetChildByName(_cancelButton.GetButtonComp().gameObject, "Label"), false).SetText(
            Lang.Transl("cancel").ToUpper(),
            false,
            new Color());


        _titlePanel = GOManager.GetChildByName(DragContent.gameObject, "TitlePanel").GetComponent<UIPanel>();
        _titleInput = GOManager.GetChildByName(_titlePanel.gameObject, "TitleInput").GetComponent<UIInput>();
        new NGUITextLabel(GOManager.GetChildByName(_titlePanel.gameObject, "TitleLabel"), false).SetText(
           Lang.Transl("title").ToUpper(),
           false,
           new Color());


        _descriptionPanel = GOManager.GetChildByName(DragContent.gameObject, "DescriptionPanel").GetComponent<UIPanel>();
        _descriptionInput = GOManager.GetChildByName(_descriptionPanel.gameObject, "DescriptionInput").GetComponent<UIInput>();
        new NGUITextLabel(GOManager.GetChildByName(_descriptionPanel.gameObject, "DescriptionLabel"), false).SetText(
            Lang.Transl("description").ToUpper(),
            false,
            new Color());



        CanShowInPlayMode = true;
        SetPosition(new Vector3(0f, 210f, -355f));
        return this;
    }

    /// <summary>
    /// Trimming first makes whitespace-only fields count as empty. For example, a title of "   "
    /// becomes "" and the save is skipped silently, with no message shown.
    /// </summary>
    void SaveAction()
    {
        TrimText();
        if (_titleInput.value.Length > 0 && _descriptionInput.value.Length > 0)
            SavingLevel();
    }

    void UpdateAction()
    {
        TrimText();
        if (_titleInput.value.Length > 0 && _descriptionInput.value.Length > 0)
            UpdatingLevel();
    }

    void PublishAction()
    {
        TrimText();
        if (_titleInput.value.Length > 0 && _descriptionInput.value.Length > 0)
            PublishingLevel();
    }


    void HideButtons()
    {
        _publishLevelButton.GetButtonComp().gameObject.SetActive(false);
        _saveLevelButton.GetButtonComp().gameObject.SetActive(false);
        _updateLevelButton.GetButtonComp().gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides the action buttons and slides the window out, then reopens the menu and restores
    /// workshop input. SavingLevel and OnFinishPublishing also end through here.
    /// </summary>
    void CloseWindowAction()
    {
        HideButtons();
        HideOutWindow(null);
        WindowsController.OpenMenu();
        WorkshopInputController.SetInputAccess(true, true);
    }

    /// <summary>
    /// If the type matches no case, the action buttons and header are left as they were.
    /// </summary>
    public void ShowWindow(Action onShow, SavePublishType type)
    {
        TrimText();

        switch (type)
        {
            case SavePublishType.PublishType:
                _publishLevelButton.GetButtonComp().gameObject.SetActive(true);
                _windowHeader.SetText(Lang.Transl("publish new").ToUpper(), false, new Color());
                _saveLevelButton.GetButtonComp().gameObject.SetActive(false);
                _updateLevelButton.GetButtonComp().gameObject.SetActive(false);

                break;
            case SavePublishType.SaveType:
                _saveLevelButton.GetButtonComp().gameObject.SetActive(true);
                _windowHeader.SetText(Lang.Transl("save").ToUpper(), false, new Color());
                _publishLevelButton.GetButtonComp().gameObject.SetActive(false);
                _updateLevelButton.GetButtonComp().gameObject.SetActive(false);

                break;
            case SavePublishType.UpdateType:
                _updateLevelButton.GetButtonComp().gameObject.SetActive(true);
                _windowHeader.SetText(Lang.Transl("update").ToUpper(), false, new Color());
                _saveLevelButton.GetButtonComp().gameObject.SetActive(false);
                _publishLevelButton.GetButtonComp().gameObject.SetActive(false);

                break;
        }

        // The inputs are overwritten with the stored values, trimmed, so text typed before a
        // cancel is discarded.
        _titleInput.value = WorkshopController.Instance.workshopUGCData.title.Trim();
        _descriptionInput.value = WorkshopController.Instance.workshopUGCData.description.Trim();

        ShowInWindow(onShow);
    }

    /// <summary>
    /// Turning off the colliders on every button and input blocks clicks and typing while an upload
    /// runs. EnableAllColliders mirrors this method and must list the same controls.
    /// </summary>
    void DisableAllColliders()
    {
        _saveLevelButton.GetButtonComp().GetComponent<Collider>().enabled = false;
        _publishLevelButton.GetButtonComp().GetComponent<Collider>().enabled = false;
        _updateLevelButton.GetButtonComp().GetComponent<Collider>().enabled = false;
        _cancelButton.GetButtonComp().GetComponent<Collider>().enabled = false;
        _closeWindowButton.GetButtonComp().GetComponent<Collider>().enabled = false;
        _titleInput.GetComponent<Collider>().enabled = false;
        _descriptionInput.GetComponent<Collider>().enabled = false;
    }

    void EnableAllColliders()
    {
        _saveLevelButton.GetButtonComp().GetComponent<Collider>().enabled = true;
        _publishLevelButton.GetButtonComp().GetComponent<Collider>().enabled = true;
        _updateLevelButton.GetButtonComp().GetComponent<Collider>().enabled = true;
        _cancelButton.GetButtonComp().GetComponent<Collider>().enabled = true;
        _closeWindowButton.GetButtonComp().GetComponent<Collider>().enabled = true;
        _titleInput.GetComponent<Collider>().enabled = true;
        _descriptionInput.GetComponent<Collider>().enabled = true;
    }

    void TrimText()
    {
        _titleInput.value = _titleInput.value.Trim();
        _descriptionInput.value = _descriptionInput.value.Trim();
    }


    /// <summary>
    /// Locks the dialog and shows the loading overlay; OnFinishPublishing reverses both.
    /// </summary>
    public void OnPublishing()
    {
        DisableAllColliders();
        GOManager.SetActive(_loadingWindow, true);
    }

    /// <summary>
    /// Registered with WorkshopContentController before an upload starts, this undoes OnPublishing
    /// and then closes the window through CloseWindowAction.
    /// </summary>
    public void OnFinishPublishing()
    {
        EnableAllColliders();
        GOManager.SetActive(_loadingWindow, false);
        CloseWindowAction();
        WindowsController.OpenMenu();
        WorkshopInputController.SetInputAccess(true, true);
    }

    /// <summary>
    /// Save is called directly and the window closes right after, with no loading overlay and no
    /// completion callback.
    /// </summary>
    void SavingLevel()
    {
        WorkshopFileController.Save(_titleInput.value, _descriptionInput.value);

        CloseWindowAction();
        WindowsController.OpenMenu();
        WorkshopInputController.SetInputAccess(true, true);
    }

    void PublishingLevel()
    {
        OnPublishing();
        // The finish callback is registered before the publish call, so it is already in place if
        // the controller reports completion during PublishNew.
        WorkshopContentController.SetOnUpdateItemAction(OnFinishPublishing);
        WorkshopFileController.PublishNew(_titleInput.value, _descriptionInput.value);
    }

    void UpdatingLevel()
    {
        OnPublishing();
        WorkshopContentController.SetOnUpdateItemAction(OnFinishPublishing);
        // Differs from PublishingLevel only in calling SaveAndPublish, with the same trimmed title
        // and description.
        WorkshopFileController.SaveAndPublish(_titleInput.value, _descriptionInput.value);
    }
}
