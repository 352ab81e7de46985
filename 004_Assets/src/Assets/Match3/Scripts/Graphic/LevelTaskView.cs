/*
 * View for one level task: an icon image and an amount text, filled in by LevelTasksContainer.
 */
using Assets.Match3.Scripts.StaticData;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Match3.Scripts.Graphic
{
    public class LevelTaskView : MonoBehaviour
    {
        public Image Icon;
        public TMP_Text AmountText;
    }
}
