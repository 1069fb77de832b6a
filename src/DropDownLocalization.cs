/*
 * Stores one language's text for dropdown options and for the result, round, question and screen
 * labels as a ScriptableObject asset; several such assets can be made and kept in
 * LanguageManager's dropDownLocalizations array.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// Adds a Create menu entry so a new language asset, named Language by default, can be made in the
/// editor.
/// </summary>
[CreateAssetMenu(fileName = "Language", menuName = "ScriptableObjects/DropDownLocalizationLanguage", order = 1)]
public class DropDownLocalization : ScriptableObject
{
    [Header("Dropdown String References")]
    [SerializeField] public string[] gameModeNames;
    [Space(15)]
    [SerializeField] public string[] AnswerTypes;
    [SerializeField] public string[] TimerEnable;
    [Space(15)]
    [SerializeField] public string[] AbbreviationDays;
    [SerializeField] public string[] LeftmostKey;
    [SerializeField] public string[] QuestionFormat;
    [SerializeField] public string[] QuestionType;
    [Space(15)]
    [SerializeField] public string totalScoreText;
    [SerializeField] public string totalSumAttemptedText;
    [SerializeField] public string totalTimeText;
    [SerializeField] public string usedTimeText;
    [Space(15)]
    [SerializeField] public string roundNumberText;
    [SerializeField] public string questionNumberText;
    [SerializeField] public string questionDigits;
    [SerializeField] public string questionProblemNumber;
    [SerializeField] public string questionDuration;
    [SerializeField] public string settingsText;
    [SerializeField] public string concentrationText;
    [SerializeField] public string competitionText;
    [SerializeField] public string scoreboardText;
}
