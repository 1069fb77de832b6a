/*
 * Keeps each radio button's zero-based index in the manager's LeftRadioNumbers or
 * RightRadioNumbers while the button is enabled, sorted ascending, and removes it on disable. A
 * click hides the first child of every listed toggle on both sides. It then shows the first child
 * of the toggles at the same sorted position on each side, so the nth enabled left button pairs
 * with the nth enabled right button, and finally calls InvokeSelectedButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RadioButtonLogic : MonoBehaviour
{
    #region Public Variables

    /// <summary>
    /// Chooses which list and which toggle array this button works with.
    /// </summary>
    [SerializeField] bool isLeftRadioButton;

    /// <summary>
    /// One-based. The lists store radioButtonNumber - 1, which also indexes Left_RadioToggle and
    /// Right_RadioToggle.
    /// </summary>
    [SerializeField] int radioButtonNumber;

    [SerializeField] MentalMultiplicationLogic mentalMultiplicationLogic;

    #endregion

    #region Private Variables	

    #endregion

    #region Unity Callback Methods

    private void OnEnable()
    {
        // Sorting after each add keeps the list in ascending order whatever order the buttons are
        // enabled in. OnDisable removes both the listener and the index, so re-enabling adds
        // neither twice.
        gameObject.GetComponent<Button>().onClick.AddListener(_OnRadioBoxClicked);
        if (isLeftRadioButton)
        {
            mentalMultiplicationLogic.LeftRadioNumbers.Add(radioButtonNumber - 1);
            mentalMultiplicationLogic.LeftRadioNumbers.Sort();
        }
        else
        {
            mentalMultiplicationLogic.RightRadioNumbers.Add(radioButtonNumber - 1);
            mentalMultiplicationLogic.RightRadioNumbers.Sort();
        }
    }

    private void OnDisable()
    {
        gameObject.GetComponent<Button>().onClick.RemoveListener(_OnRadioBoxClicked);
        if (isLeftRadioButton)
        {
            mentalMultiplicationLogic.LeftRadioNumbers.Remove(radioButtonNumber - 1);
            mentalMultiplicationLogic.LeftRadioNumbers.Sort();
        }
        else
        {
            mentalMultiplicationLogic.RightRadioNumbers.Remove(radioButtonNumber - 1);
            mentalMultiplicationLogic.RightRadioNumbers.Sort();
        }
    }

    #endregion

    #region Public Methods

    public void _OnRadioBoxClicked()
    {
        for (int i = 0; i < mentalMultiplicationLogic.LeftRadioNumbers.Count; i++)
        {
            mentalMultiplicationLogic.Left_RadioToggle[mentalMultiplicationLogic.LeftRadioNumbers[i]].transform.GetChild(0).gameObject
                .SetActive(false);
        }

        for (int j = 0; j < mentalMultiplicationLogic.RightRadioNumbers.Count; j++)
        {
            mentalMultiplicationLogic.Right_RadioToggle[mentalMultiplicationLogic.RightRadioNumbers[j]].transform.GetChild(0).gameObject
                .SetActive(false);
        }

        if (isLeftRadioButton)
        {
            // Pairing goes by position in the sorted list, not by index. If LeftRadioNumbers is
            // [0, 2] and this is button 3, pairPosition is 1, and the right toggle at
            // RightRadioNumbers[1] is shown with it. The right list needs at least pairPosition +
            // 1 entries.
            int pairPosition = mentalMultiplicationLogic.LeftRadioNumbers.IndexOf(radioButtonNumber - 1);

            mentalMultiplicationLogic.Left_RadioToggle[mentalMultiplicationLogic.LeftRadioNumbers[pairPosition]].transform.GetChild(0)
                .gameObject.SetActive(true);
            mentalMultiplicationLogic.Right_RadioToggle[mentalMultiplicationLogic.RightRadioNumbers[pairPosition]].transform.GetChild(0)
                .gameObject.SetActive(true);
        }
        else
        {
            int pairPosition = mentalMultiplicationLogic.RightRadioNumbers.IndexOf(radioButtonNumber - 1);

            mentalMultiplicationLogic.Left_RadioToggle[mentalMultiplicationLogic.LeftRadioNumbers[pairPosition]].transform.GetChild(0)
                .gameObject.SetActive(true);
            mentalMultiplicationLogic.Right_RadioToggle[mentalMultiplicationLogic.RightRadioNumbers[pairPosition]].transform.GetChild(0)
                .gameObject.SetActive(true);
        }

        // Called only after the highlight is set, so the manager sees the new selection.
        mentalMultiplicationLogic.InvokeSelectedButton();
    }
    #endregion


}
