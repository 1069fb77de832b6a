using NaughtyAttributes;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Keeps the chosen game mode and moves the keyboard selection through the event system. The big
/// calendar is played as mode 3 with isBigCalendarMode set, so its name sits one place after the
/// calendar's in gameModeNames.
/// </summary>
public class ButtonManager : MonoBehaviour
{
    #region References
    [BoxGroup("References"), SerializeField]
    UIPanelManager uIPanelManager;

    [BoxGroup("References"), SerializeField]
    public EventSystem eventSystem;

    [BoxGroup("Buttons"), SerializeField]
    public Button YesBtn;

    [BoxGroup("Buttons"), SerializeField]
    public Button FlashASubmitBtn;
    #endregion

    #region Selected Mode
    [BoxGroup("Selected Mode"), ReadOnly]
    public int SelectedGameMode;

    [BoxGroup("Selected Mode"), ReadOnly]
    public bool isBigCalendarMode;
    #endregion

    #region Public Methods
    /// <summary>
    /// Called by the main menu's mode buttons with their menu number, 0 to 6; 4 is the big calendar.
    /// </summary>
    public void OnGameModeBtnClicked(int menuNumber)
    {
        isBigCalendarMode = menuNumber == 4;
        SelectedGameMode = isBigCalendarMode ? 3 : menuNumber;
        uIPanelManager.SetSelectedGameMode(SelectedGameMode);
        uIPanelManager.SetGameSettingPanel(SelectedGameMode);
    }

    public void SetSelectedButton(GameObject selectedObject)
    {
        eventSystem.SetSelectedGameObject(selectedObject);
    }

    public void OnSumbitBtnClicked()
    {
        uIPanelManager.ResetConfirmationPanel();
        uIPanelManager.SetResultPanel();
    }
    #endregion
}
