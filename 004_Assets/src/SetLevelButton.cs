/*
 * Hides this button object and its input field as soon as the object awakes.
 */
using UnityEngine;
using TMPro;

public class SetLevelButton : MonoBehaviour
{
    [SerializeField]
    private TMP_InputField _inputField;

    private void Awake()
    {
        gameObject.SetActive(false);
        _inputField.gameObject.SetActive(false);
    }
    public void ClickAction()
    {

    }
}
