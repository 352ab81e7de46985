/*
 * Clan screen panel. On Start it shows the player's city place in the world rating and the city
 * name. Of its button handlers, only the rating and daily-quest info handlers open windows; the
 * rest have empty bodies.
 */
using UnityEngine;
using TMPro;
using JaltaBex.Shared.Bl;
using JaltaBex.Client;

public class ClanTreeCanvasController : MonoBehaviour
{
    public TextMeshProUGUI TextAmount;
    public TextMeshProUGUI CityNameText;

    void Start() {
        var cityRating = GameManager.Instance.ratingManager.cityInWorldRatingStorage.ownCityRating.placeCount;
        // A place of 0 or less shows a dash instead of a number.
        if (cityRating > 0) {
            TextAmount.text = cityRating.ToString();
        } else {
            TextAmount.text = "—";
        }
        CityNameText.text = GameManager.Instance.playerBl.City;
    }

    public void OpenReportsWindow() {
    }

    public void OpenRaitingWindow() {
        WindowsStorage.ShowWindow<WindowRatingController>(false).init();
    }

    public void OpenChatWindow() {
    }

    public void OpenPaperWindow() {
    }

    public void OpenCityQuest() {
    }

    public void OpenDailyTaskInfo() {
        WindowsStorage.ShowWindow<WindowInfoController>(false).Init("daily_quest");
    }

    public void OpenWindowFamous() {
    }
}
