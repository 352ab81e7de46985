/*
 * Lists the player's grow boosters: Init creates one item from the prefab for each booster under
 * Content and hands it that booster. Each item then runs its own countdown.
 */
using JaltaBex.Client;
using JaltaBex.Shared.Bl;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowBoostersController : AnimWindowController
{
	public TextMeshProUGUI ValueText;
	public GameObject ItemPrefab;
	public RectTransform Content;

	private Player _player;

	public void Init()
	{
        _player = GameManager.Instance.playerBl;

        InitBoosters();


        OnBoosterValueChangeHandler(null, null);
	}


    private void OnBoosterValueChangeHandler(BoosterKeeper arg1, BoosterValue value)
    {
    }

    private void InitBoosters()
    {
        foreach (var booster in _player.BoosterKeeper.Select<GrowBooster>())
        {
            GameObject boosterObject = Instantiate(ItemPrefab);
            // Passing false keeps the prefab's local position and scale relative to Content
            // instead of its world placement.
            boosterObject.transform.SetParent(Content, false);
            boosterObject.GetComponent<BoosterItemController>().Init(booster);
        }
    }

	public override void Dispose ()
	{
		base.Dispose ();
		_player = null;
	}
}
