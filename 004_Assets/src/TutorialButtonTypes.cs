/// <summary>
/// The button that a tutorial step points the player at.
/// </summary>
public enum TutorialButtonTypes
{
    /// <summary>
    /// The members after None and Empty are in name order. Their implicit values run from 0 to 17,
    /// so None is 0 and WateringGardenSlot is 17. Inserting a member shifts the number of every
    /// member after it.
    /// </summary>
    None,
    Empty,
    BuildHillSlot,
    BuyMatch3Bonus,
    ChooseAlley,
    ChooseGardenSlot,
    ChooseHillSlot,
    ChooseMatch3Bonus,
    DestroyPinata,
    OpenAr,
    OpenGarden,
    OpenHillSlotsWindow,
    OpenParksWindow,
    OpenStartMatch3Window,
    PlayMatch3,
    TakeArReward,
    TakePinataReward,
    WateringGardenSlot
}

public delegate void TutorialStepHandler(TutorialStep step);

public delegate void TutorialButtonClickHandler(TutorialButton button);

public delegate void TutorialEmptyHandler();

public delegate void TutorialEmptyButtonClickHandler();

public delegate void TutorialShowHandler(TutorialButtonTypes buttonType);
