/*
 * Shows the player's own city rating as a physical height: pointAmount divided by 100,000 gives
 * metres, which are then written in points, inches or feet. The labels are redrawn on enable and
 * on each OnRatingAdded event while the component is enabled.
 */
using System.Collections.Generic;
using JaltaBex.Client;
using TMPro;
using UnityEngine;

public class TreeClanFlagController : MonoBehaviour
{
    public TextMeshProUGUI valueTF;
    public TextMeshProUGUI measureTF;
    
    private CityInWorldRatingStorage _rating;
    
    private void Awake()
    {
        _rating = GameManager.Instance.ratingManager.cityInWorldRatingStorage;
    }

    private void OnEnable()
    {
        OnRatingChange();
        _rating.OnRatingAdded += OnRatingChange;
    }

    private void OnDisable()
    {
        _rating.OnRatingAdded -= OnRatingChange;
    }

    /// <summary>
    /// The parameters default to null so the same method works as the event handler and as a direct
    /// call from OnEnable.
    /// </summary>
    private void OnRatingChange(RatingStorageBase<CityInWorldRatingItemManager> sender = null, List<CityInWorldRatingItemManager> cityInWorldRatingItemManagers = null)
    {
        Debug.Log("OnRatingChange | _rating.ownCityRating.pointAmount: "+_rating.ownCityRating.pointAmount);
        float size = _rating.ownCityRating.pointAmount / 100000f;
        
        string valueStr = "";
        string measureStr = "";

        SizeToString(size, ref valueStr, ref measureStr);
        valueTF.text = valueStr;
        measureTF.text = measureStr;
    }

    private void SizeToString(float size, ref string valueStr, ref string measureStr)
    {
        // Example: a pointAmount of 50,000 gives 0.5 m, which is 1.640 ft, shown as "1.640" feet.
        // 0.083334 ft is about one inch, and below it the unit is a point of 0.000353 m.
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
