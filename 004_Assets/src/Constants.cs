/// <summary>
/// Shared string constants: two external web addresses and the UI camera tag.
/// </summary>
public class Constants
{
    public const string DortevanSubscribeFormUrl = "http://mail.charity.example/subscribe?form=5";
    public const string DortevanNewsUrl = "https://news.charity.example/articles/mobile-ar-game/";
    public const string UiCameraTag = "UiCamera";
}
