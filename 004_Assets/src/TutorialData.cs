/*
 * Holds tutorial progress as a map from step id to completion flag, plus the user id;
 * TutorialController loads, updates and saves it.
 */
using System.Collections.Generic;

public class TutorialData
{
    public Dictionary<string, bool> CompleteSteps { get; private set; }
    public string UserId;

    public TutorialData(Dictionary<string, bool> completeSteps, string userId)
    {
        CompleteSteps = completeSteps;

        // Each construction marks these steps complete and overwrites any value the passed
        // dictionary held for them. Because the same dictionary object is stored, the caller's map
        // sees these writes too, and a null dictionary throws here.
        CompleteSteps["TutorialStepChooseMatch3BonusFirstTime"] = true;
        CompleteSteps["TutorialStepBuyMatch3BonusFirstTime"] = true;
        CompleteSteps["TutorialStepChooseMatch3BonusSecondTime"] = true;
        CompleteSteps["TutorialStepStartMatch3FifthTime"] = true;
        CompleteSteps["TutorialStepGetFirstSprout"] = true;
        CompleteSteps["TutorialStepGoToGarden"] = true;
        CompleteSteps["TutorialStepPlantSprout"] = true;
        CompleteSteps["TutorialStepWateringSprout"] = true;
        CompleteSteps["TutorialStepSwipeToFirstHill"] = true;
        CompleteSteps["TutorialStepOpenWindowSlotsSixTime"] = true;
        CompleteSteps["TutorialStepGoAr"] = true;
        CompleteSteps["TutorialStepArFindCharacter"] = true;
        CompleteSteps["TutorialStepArTakeReward"] = true;
        CompleteSteps["TutorialStepFeedCharacter"] = true;
        CompleteSteps["TutorialStepDestroyPinata"] = true;
        CompleteSteps["TutorialStepTakePinataReward"] = true;
        CompleteSteps["TutorialStepOpenParksWindow"] = true;
        CompleteSteps["TutorialStepGoToAlley"] = true;

        UserId = userId;
    }
}
