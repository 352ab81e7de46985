/*
 * Holds Inspector references for a flag pole, its top and two labels, a vertical stage range that
 * defaults to -100 to 100, and a wallet field. It also has a height formatter that matches the
 * clan flag's.
 */
using JaltaBex.Shared.Bl;
using TMPro;
using UnityEngine;

public class TreeMainFlagController : MonoBehaviour
{
    public Transform flagPole;
    public Transform flagTop;
    
    public TextMeshProUGUI valueTF;
    public TextMeshProUGUI measureTF;
    
    public float minStageY = -100;
    public float maxStageY = 100;
    
    private Wallet _walletManager;

    private void Awake()
    {
        
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        
    }

    private void SizeToString(float size, ref string valueStr, ref string measureStr)
    {
        // Example: 0.2 m is 0.656 ft, which is under 1, so it shows "7.87" inches. 5 m shows
        // "16.40" feet.
        double feet = size / 0.3048;

        if (feet < 0.083334)
        {
            valueStr = $"{size / 0.000353:0}";
            measureStr = "points";
        }
        else if (feet < 1)
        {
            valueStr = $"{feet * 12:0.00}";
            measureStr = "inches";
        }
        else if (feet < 10)
        {
            valueStr = $"{feet:0.000}";
            measureStr = "feet";
        }
        else
        {
            valueStr = $"{feet:0.00}";
            measureStr = "feet";
        }
    }
}
