using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The top bar behind every screen: a logo, the mode's name and the screen's name.
/// </summary>
public class VeryBackgroundManager : MonoBehaviour
{
    #region References
    [BoxGroup("Logos"), SerializeField]
    public Sprite BlueLogo;

    [BoxGroup("Logos"), SerializeField]
    public Sprite whiteLogo;

    [BoxGroup("Top Bar"), SerializeField]
    Image topbarLogo;

    [BoxGroup("Top Bar"), SerializeField]
    TextMeshProUGUI topbarTitle;

    [BoxGroup("Top Bar"), SerializeField]
    TextMeshProUGUI topbarSubtitle;
    #endregion

    public void SetTopbar(Sprite logo, string title, string subtitle)
    {
        topbarLogo.sprite = logo;
        topbarTitle.text = title;
        topbarSubtitle.text = subtitle;
    }
}
