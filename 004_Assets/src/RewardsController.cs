/*
 * Fills Content with one prefab instance per reward entry, resources then boosters then packs; a
 * null pack hides the object instead.
 */
using JaltaBex.Shared.Dto.Entity;
using UnityEngine;

public class RewardsController : MonoBehaviour
{
	public GameObject RewardPrefab;

	public RectTransform Content;

	public void Init(ObjectPack reward)
	{
		if (reward == null)
		{
			gameObject.SetActive(false);
			return;
		}

		GetRewards(reward.Resources);
		GetRewards(reward.Boosters);
		GetRewards(reward.Packs);
	}

	private void GetRewards(AmountObject[] rewardAmountObjects)
	{
		if (rewardAmountObjects == null)
		{
			return;
		}

		foreach (AmountObject rewardedAmount in rewardAmountObjects)
		{
			// The prefab needs an AmountObjectController; items add to what Content already holds,
			// and a null array is skipped.
			GameObject rewardObject = Instantiate(RewardPrefab);
			rewardObject.transform.SetParent(Content, false);
			rewardObject.GetComponent<AmountObjectController>().Init(rewardedAmount);
		}
	}
}
