/*
 * Adds one task view under Root per level target, showing the target amount and its icon's sprite.
 * Each call appends views, and nothing here clears Root. Each target icon must carry an Image.
 */
using Assets.Match3.Scripts.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Match3.Scripts.Graphic
{
    public class LevelTasksContainer : MonoBehaviour
    {
        public LevelTaskView ItemPrefab;

        public RectTransform Root;

        public void InitForLevel(Level level)
        {
            foreach (var target in level.targets)
            {
                var instance = Instantiate(ItemPrefab, Root);
                instance.AmountText.text = target.amount.ToString();
                instance.Icon.sprite = target.staticObject.getTargetIcon().GetComponent<Image>().sprite;
            }
        }
    }
}
