/*
 * Switches between the header and the clan screen by setting the two objects to opposite active
 * states, and opens the news page when donate is clicked.
 */
using UnityEngine;

public class MainCanvasController : MonoBehaviour {
    public GameObject HeaderPanel;
    public GameObject ClanScreen;

    public void ToMainScreen () {
        HeaderPanel.SetActive (true);
        ClanScreen.SetActive (false);
    }

    public void ToClanScreen () {
        HeaderPanel.SetActive (false);
        ClanScreen.SetActive (true);
    }

    public void OnDonateClick()
    {
        Application.OpenURL("https://news.charity.example/articles/mobile-ar-game/");
    }
}
