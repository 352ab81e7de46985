/*
 * init subscribes to the shared storage, clears the text and requests the first page. Each
 * LoadMoreClick asks for the next PageSize places after the rows already received. OnRatingAdded
 * counts the new rows and appends one line for each. Dispose unsubscribes, because the storage
 * lives on in the rating manager after this window closes.
 */
using System.Collections.Generic;
using System.Linq;
using JaltaBex.Client;
using TMPro;
using UnityEngine;

/// <summary>
/// The cities' rating, a page of places at a time.
/// </summary>
public class WindowRatingController : AnimWindowController
{
    private const int PageSize = 10;

    [SerializeField] private TextMeshProUGUI _rowsText;

    private CityInWorldRatingStorage _rating;
    /// <summary>
    /// Counts rows received, not pages. If a page comes back short, the next request starts right
    /// after the last row that arrived.
    /// </summary>
    private int _loaded;

    public void init()
    {
        _rating = GameManager.Instance.ratingManager.cityInWorldRatingStorage;
        _rating.OnRatingAdded += OnRatingAdded;
        _rowsText.text = "";
        LoadMoreClick();
    }

    public void LoadMoreClick()
    {
        // With 0 loaded this asks for places 1 to 10; after 10 rows it asks for 11 to 20.
        _rating.AddPlaces(_loaded + 1, _loaded + PageSize, null,
            response => Debug.LogError($"WindowRatingController | rating not loaded: {response.OperationState}"));
    }

    private void OnRatingAdded(RatingStorageBase<CityInWorldRatingItemManager> sender, List<CityInWorldRatingItemManager> added)
    {
        _loaded += added.Count;
        // A row with place 3 and 120.5 points adds the line "3. 120.5".
        _rowsText.text += string.Concat(added.Select(x => $"{x.placeCount}. {x.pointAmount}\n"));
    }

    public override void Dispose()
    {
        base.Dispose();
        if (_rating != null)
            _rating.OnRatingAdded -= OnRatingAdded;
    }
}
