/*
 * Holds a total bank value and raises OnDonateChange with the new total on every set, even an
 * unchanged one.
 */
using System;

public class DonateBankManager {
    private int _totalBank;

    public int totalBank {
        get {
            return _totalBank;
        }
        set {
            _totalBank = value;
            OnDonateChange(this, _totalBank);
        }
    }

    public event Action<DonateBankManager, int> OnDonateChange = delegate { };
}
