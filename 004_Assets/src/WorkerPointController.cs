/*
 * Shows a points amount between prefix and postfix; Init(5) with prefix "+" gives "+5".
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

public class WorkerPointController : MonoBehaviour {

    public TextMeshProUGUI pointsAmountText;

    public string prefix = "";
    public string postfix = "";

    // Use this for initialization
    void Start() {
    }

    public void Init(float pointsAmount) {
        this.pointsAmountText.text = prefix + pointsAmount + postfix;
    }
}
