/*
 * Level-up window that plays the level-up sound with a burst of firework sounds and closes when
 * the reward is claimed.
 */
using DG.Tweening;
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using JaltaBex.Shared.Dto;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowTreeLvlUpController : BaseWindowController
{
    public TextMeshProUGUI LevelAmountText;

    [SerializeField]
    private GameObject _taskReward;
    [SerializeField]
    private RectTransform _rewardContent;

    public void init()
    {
        InitRewards();
        SoundManager.PlaySound("level_up");
        PlayFireworkSound();

        // Invoke finds the method by its name, so renaming PlayFireworkSound would silence these
        // four delayed calls. Together with the immediate call, five fireworks play over one
        // second.
        Invoke("PlayFireworkSound", 0.4f);
        Invoke("PlayFireworkSound", 0.6f);
        Invoke("PlayFireworkSound", 0.8f);
        Invoke("PlayFireworkSound", 1f);
    }
    private void InitRewards()
    {
       
    }

    public void ClaimClick()
    {
        Close();
    }

    private string SizeToString(float size)
    {
        // Examples: 0.03 gives "30 mm", 0.2 gives "20.00 cm" and 1.5 gives "1.50 M".
        if (size < 0.05f) return string.Format("{0:0} mm", size * 1000f);
        if (size < 0.5f) return string.Format("{0:0.00} cm", size * 100f);
        return string.Format("{0:0.00} M", size);
    }

    public override void Dispose()
    {
    }

    private void PlayFireworkSound()
    {
        SoundManager.PlaySound("firework");
    }
}
