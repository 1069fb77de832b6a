/*
 * Restores the saved language index from PlayerPrefs, applies it to Unity Localization's selected
 * locale once the locales have loaded, and swaps TextMeshPro fonts on the assigned texts to match.
 * Awake sets the fonts early. Update waits until the locale list is non-empty, then sets the
 * locale a single time. The button and dropdown handlers store a new index, reapply the fonts and
 * locale, and reset the top bar.
 */
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using TMPro;
using NaughtyAttributes;

public class LanguageManager : MonoBehaviour
{
    [SerializeField] private VeryBackgroundManager veryBackgroundManager;
    /// <summary>
    /// Index into the available locale list that SwitchFont also uses to pick fonts; it is
    /// persisted under the SelectedLanguage key.
    /// </summary>
    [SerializeField, ReadOnly] public int SelectedLanguage;

    [SerializeField] private TextMeshProUGUI[] headingsText;
    [SerializeField] private TextMeshProUGUI[] subHeadingText;
    [SerializeField] private TextMeshProUGUI[] buttonText;

    [SerializeField] private TMP_FontAsset poppingRegular;
    [SerializeField] private TMP_FontAsset poppingMedium;
    [SerializeField] private TMP_FontAsset poppingBold;
    [SerializeField] private TMP_FontAsset ChieneseFont;

    [Space(15)]
    [SerializeField] public DropDownLocalization[] dropDownLocalizations;

    /// <summary>
    /// Guards Update so the saved locale is applied only once.
    /// </summary>
    private bool localesSet = false;

    private void Awake()
    {
        SelectedLanguage = PlayerPrefs.GetInt("SelectedLanguage", 0);
        SwitchFont();
    }

    private void Update()
    {
        // The locale list can be empty until localization initializes, and indexing it then would
        // throw, so the check retries each frame.
        if (LocalizationSettings.AvailableLocales.Locales.Count == 0)
            return;


        if (SelectedLanguage >= 0 && !localesSet)
        {
            // Set the initial locale based on the selected value from PlayerPrefs
            localesSet = true;
            SetLanguage(LocalizationSettings.AvailableLocales.Locales[SelectedLanguage]);
        }
    }

    private void OnLangDropDownValueChanged(int value)
    {
        SelectedLanguage = value;
        PlayerPrefs.SetInt("SelectedLanguage", SelectedLanguage);

        // Switch font based on the selected language
        SwitchFont();

        // Set the selected locale
        SetLanguage(LocalizationSettings.AvailableLocales.Locales[SelectedLanguage]);
        veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, "", "");
    }

    public void OnLangButtonCick(int value)
    {
        SelectedLanguage = value;
        PlayerPrefs.SetInt("SelectedLanguage", SelectedLanguage);

        // Switch font based on the selected language
        SwitchFont();

        // Set the selected locale
        SetLanguage(LocalizationSettings.AvailableLocales.Locales[SelectedLanguage]);
        veryBackgroundManager.SetTopbar(veryBackgroundManager.BlueLogo, "", "");
    }

    private void SetLanguage(Locale locale)
    {
        LocalizationSettings.SelectedLocale = locale;
        SwitchFont();
    }

    private void SwitchFont()
    {
        // Indices 0 to 4 use the popping fonts by role, bold for headings, medium for subheadings
        // and regular for buttons; any higher index, such as 5, puts ChieneseFont on every
        // heading, subheading and button text.
        if (SelectedLanguage <= 4)
        {
            for(int i = 0; i < headingsText.Length; i++)
                headingsText[i].font = poppingBold;

            for (int i = 0; i < subHeadingText.Length; i++)
                subHeadingText[i].font = poppingMedium;

            for (int i = 0; i < buttonText.Length; i++)
                buttonText[i].font = poppingRegular;
        }
        else
        {
            for (int i = 0; i < headingsText.Length; i++)
                headingsText[i].font = ChieneseFont;

            for (int i = 0; i < subHeadingText.Length; i++)
                subHeadingText[i].font = ChieneseFont;

            for (int i = 0; i < buttonText.Length; i++)
                buttonText[i].font = ChieneseFont;
        }
    }
}
