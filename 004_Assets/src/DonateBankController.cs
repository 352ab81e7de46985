/*
 * AmountChangeHandler ignores its arguments and writes the manager's totalBank into
 * amountTextField.
 */
using UnityEngine;

public class DonateBankController : MonoBehaviour
{
    public TextController amountTextField;
    private DonateBankManager _manager;

    private void Start()
    {
    }

    private void AmountChangeHandler(DonateBankManager sender = null, int currentAmount = 0)
    {
        amountTextField.setText(_manager.totalBank);
    }

    private void OnDestroy()
    {
    }
}
