/// <summary>
/// Holds the string ids of the tutorial steps. TutorialStepManager passes them to
/// TutorialData.CompleteSteps.ContainsKey to decide which steps start as complete. TutorialStep
/// looks up its TutorialScene static data by the same id string. Each value is "TutorialStep"
/// followed by the constant's name, for example SwipeToFirstHill is "TutorialStepSwipeToFirstHill".
/// Changing a value therefore changes the key checked in saved progress and the scene matched in
/// static data. Previously saved completions under the old string would then be treated as
/// incomplete, and the scene lookup could fall back to null. Only some of these constants appear in
/// TutorialStepManager's step list.
/// </summary>
public class TutorialStepNames
{
    // всегда запускается первой
    public const string Intro = "TutorialStepIntro";

    /// <summary>
    /// These are also plain id strings; they must match the saved progress keys and the static
    /// scene ids exactly, including case.
    /// </summary>
    public const string EnterName = "TutorialStepEnterName";
    public const string EnterCity = "TutorialStepEnterCity";

    public const string PreStartMatch3FirstTime = "TutorialStepPreStartMatch3FirstTime";
    public const string StartMatch3FirstTime = "TutorialStepStartMatch3FirstTime";
    public const string OpenWindowSlotsFirstTime = "TutorialStepOpenWindowSlotsFirstTime";
    public const string ChooseSlotFirstTime = "TutorialStepChooseSlotFirstTime";
    public const string BuildSlotFirstTime = "TutorialStepBuildSlotFirstTime";
    
    public const string PreStartMatch3SecondTime = "TutorialStepPreStartMatch3SecondTime";
    public const string StartMatch3SecondTime = "TutorialStepStartMatch3SecondTime";
    public const string OpenWindowSlotsSecondTime = "TutorialStepOpenWindowSlotsSecondTime";
    public const string ChooseSlotSecondTime = "TutorialStepChooseSlotSecondTime";
    public const string BuildSlotSecondTime = "TutorialStepBuildSlotSecondTime";
    
    public const string PreStartMatch3ThirdTime = "TutorialStepPreStartMatch3ThirdTime";
    public const string StartMatch3ThirdTime = "TutorialStepStartMatch3ThirdTime";
    public const string OpenWindowSlotsThirdTime = "TutorialStepOpenWindowSlotsThirdTime";
    public const string ChooseSlotThirdTime = "TutorialStepChooseSlotThirdTime";
    public const string BuildSlotThirdTime = "TutorialStepBuildSlotThirdTime";
    
    public const string PreStartMatch3FourthTime = "TutorialStepPreStartMatch3FourthTime";
    public const string StartMatch3FourthTime = "TutorialStepStartMatch3FourthTime";
    public const string OpenWindowSlotsFourthTime = "TutorialStepOpenWindowSlotsFourthTime";
    public const string ChooseSlotFourthTime = "TutorialStepChooseSlotFourthTime";
    public const string BuildSlotFourthTime = "TutorialStepBuildSlotFourthTime";

    public const string ChooseMatch3BonusFirstTime = "TutorialStepChooseMatch3BonusFirstTime";
    public const string BuyMatch3BonusFirstTime = "TutorialStepBuyMatch3BonusFirstTime";

    public const string ChooseMatch3BonusSecondTime = "TutorialStepChooseMatch3BonusSecondTime";

    public const string StartMatch3FifthTime = "TutorialStepStartMatch3FifthTime";

    public const string GetFirstSprout = "TutorialStepGetFirstSprout";
    public const string GoToGarden = "TutorialStepGoToGarden";
    public const string PlantSprout = "TutorialStepPlantSprout";
    public const string WateringSprout = "TutorialStepWateringSprout";
    
    /// <summary>
    /// The Six spelling is part of the stored string, so it must be kept as is to match existing
    /// data.
    /// </summary>
    public const string SwipeToFirstHill = "TutorialStepSwipeToFirstHill";
    public const string OpenWindowSlotsSixTime = "TutorialStepOpenWindowSlotsSixTime";
    public const string GoAr = "TutorialStepGoAr";
    
    public const string ArFindCharacter = "TutorialStepArFindCharacter";
    public const string ArTakeReward = "TutorialStepArTakeReward";
    public const string FeedCharacter = "TutorialStepFeedCharacter";

    public const string DestroyPinata = "TutorialStepDestroyPinata";
    public const string TakePinataReward = "TutorialStepTakePinataReward";
    
    public const string OpenParksWindow = "TutorialStepOpenParksWindow";
    public const string GoToAlley = "TutorialStepGoToAlley";
}
