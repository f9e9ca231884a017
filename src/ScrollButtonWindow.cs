/*
 * Builds a small workshop panel whose buttons pan the scene and GUI tk2d cameras together in fixed
 * steps, reset them to where they stood at Init, and slide the panel off screen and back. Init
 * instantiates the prefab, shows the panel and records both cameras' starting positions, which
 * ResetAction restores. Each direction button calls MoveCamera with plus or minus _delta on one
 * axis, and the same offset is applied to both cameras so they stay aligned. Init also finds the
 * Borders object and deactivates it.
 */
using App.View;
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Core.Localization;
using Assets.Scripts.Workshop;
using Assets.Scripts.Workshop.Windows;
using UnityEngine;


public class ScrollButtonWindow : WindowBase
{
    private ButtonBase _upButton;
    private ButtonBase _leftButton;
    private ButtonBase _rightButton;
    private ButtonBase _downButton;
    private ButtonBase _resetButton;
    private ButtonBase _hidePanel;
    private ButtonBase _showPanel;
    private tk2dCamera _mainCamera;
    private tk2dCamera _guiCamera;
    /// <summary>
    /// Captured in Init; ResetAction returns the cameras to these positions, not to the origin.
    /// </summary>
    private Vector3 _startPosMainCamera;
    private Vector3 _startPosGuiCamera;
    private GameObject _borders;
    /// <summary>
    /// Step size in world units per button press. For example, three Right presses move both
    /// cameras 60 units along x.
    /// </summary>
    private int _delta = 20;

    public WindowBase Init(WindowsController.WindowTidE windowtid)
    {

        var prefab = Resources.Load<GameObject>("Workshop/ScrollButtonWindow");
        var panel = NGUITools.AddChild(WorkshopController.Instance.UiRoot.gameObject, prefab).GetComponent<UIPanel>();
        base.Init(panel, windowtid);


        _upButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "UpButton").GetComponent<UIButton>(), UpAction);
        new NGUITextLabel(GOManager.GetChildByName(_upButton.GetButtonComp().gameObject, "Label"), false).SetText(
            Lang.Transl("up").ToUpper(),
            false,
            new Color());


        _leftButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "LeftButton").GetComponent<UIButton>(), LeftAction);
        new NGUITextLabel(GOManager.GetChildByName(_leftButton.GetButtonComp().gameObject, "Label"), false).SetText(
            Lang.Transl("left").ToUpper(),
            false,
            new Color());


        _rightButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "RightButton").GetComponent<UIButton>(), RightAction);
        new NGUITextLabel(GOManager.GetChildByName(_rightButton.GetButtonComp().gameObject, "Label"), false).SetText(
            Lang.Transl("right").ToUpper(),
            false,
            new Color());


        _downButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "DownButton").GetComponent<UIButton>(), DownAction);
        new NGUITextLabel(GOManager.GetChildByName(_downButton.GetButtonComp().gameObject, "Label"), false).SetText(
            Lang.Transl("down").ToUpper(),
            false,
            new Color());


        _resetButton = AddButton(GOManager.GetChildByName(DragContent.gameObject, "ResetButton").GetComponent<UIButton>(), ResetAction);
        new NGUITextLabel(GOManager.GetChildByName(_resetButton.GetButtonComp().gameObject, "Label"), false).SetText(
             Lang.Transl("reset").ToUpper(),
             false,
             new Color());

        // The hide and show buttons slide the panel clip instead of closing the window.
        _hidePanel = AddButton(GOManager.GetChildByName(DragContent.gameObject, "HidePanelButton").GetComponent<UIButton>(), HideWindow);
        _showPanel = AddButton(GOManager.GetChildByName(DragContent.gameObject, "ShowPanelButton").GetComponent<UIButton>(), ShowWindow);

        CanShowInPlayMode = true;
        SetPosition(new Vector3(-558f, -66f, -355f));
        ShowInWindow(null);
        // The cameras are found by scene object name, so objects named tk2dCamera and
        // tk2dGuiCamera must exist when Init runs.
        _mainCamera = GameObject.Find("tk2dCamera").GetComponent<tk2dCamera>();
        _guiCamera = GameObject.Find("tk2dGuiCamera").GetComponent<tk2dCamera>();
        _startPosMainCamera = _mainCamera.transform.position;
        _startPosGuiCamera = _guiCamera.transform.position;


        _borders = GameObject.Find("Borders");
        _borders.gameObject.SetActive(false);
        return this;
    }

    void DownAction()
    {
        MoveCamera(0, -_delta);
    }

    void RightAction()
    {
        MoveCamera(_delta, 0);
    }

    void LeftAction()
    {
        MoveCamera(-_delta, 0);
    }

    void UpAction()
    {
        MoveCamera(0, _delta);
    }

    void ResetAction()
    {
        // Both cameras are reset together, which keeps them aligned just as MoveCamera does.
        _mainCamera.transform.position = _startPosMainCamera;
        _guiCamera.transform.position = _startPosGuiCamera;
    }

    /// <summary>
    /// Adds the offsets to x and y and keeps z, so depth is unchanged. For example, (0, -20)
    /// applied to (100, 50, -10) gives (100, 30, -10).
    /// </summary>
    void MoveCamera(int deltaX, int deltaY)
    {
        _mainCamera.transform.position = new Vector3(_mainCamera.transform.position.x + deltaX,
            _mainCamera.transform.position.y + deltaY,
            _mainCamera.transform.position.z);

        _guiCamera.transform.position = new Vector3(_guiCamera.transform.position.x + deltaX,
            _guiCamera.transform.position.y + deltaY,
            _guiCamera.transform.position.z);
    }

    /// <summary>
    /// Slides the panel out and leaves the cameras where they are.
    /// </summary>
    void CloseWindowAction()
    {
        HideOutWindow(null);
    }

    /// <summary>
    /// Any running tween on Clip is killed first, so a quick hide after a show does not compete
    /// with the earlier tween. The clip then eases to x = -163 over 0.3 seconds while keeping its
    /// y. The show button appears so the panel can be brought back.
    /// </summary>
    void HideWindow()
    {
        Holoville.HOTween.HOTween.Kill(Clip.transform);
        Holoville.HOTween.HOTween.To(
            Clip.transform,
            0.3f,
            new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(-163, Clip.transform.localPosition.y, -3)).
            Ease(Holoville.HOTween.EaseType.EaseInOutSine));
        _showPanel.GetButtonComp().gameObject.SetActive(true);
    }

    /// <summary>
    /// Mirrors HideWindow: it returns the clip to x = 0 and hides the show button again.
    /// </summary>
    void ShowWindow()
    {
        Holoville.HOTween.HOTween.Kill(Clip.transform);
        Holoville.HOTween.HOTween.To(
            Clip.transform,
            0.3f,
            new Holoville.HOTween.TweenParms().Prop("localPosition", new Vector3(0, Clip.transform.localPosition.y, -3)).
            Ease(Holoville.HOTween.EaseType.EaseInSine));
        _showPanel.GetButtonComp().gameObject.SetActive(false);
    }
}
