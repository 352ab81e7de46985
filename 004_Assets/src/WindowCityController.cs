/*
 * Lets the player pick a country and then a city from server lists, with typed prefix filtering,
 * and sends the chosen city to the server. Init requests the countries, and CompleteHandler fills
 * the country dropdown and a label-to-Id dictionary, then shows the window. Picking a country
 * fetches its cities, which get unique labels in a second dictionary. ClickOk sends the selected
 * city's Id, and on success that Id is stored in player data and the window closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using JaltaBex.Client;
using JaltaBex.Shared.Dto.Entity;
using TMPro;

public class WindowCityController : AnimWindowController
{

	public TMP_Dropdown CoutryDropdown;
	public TMP_Dropdown CityesDropdown;
	public TMP_InputField TextInputField;
	public TMP_InputField TextCityInputField;

	/// <summary>
	/// Both dictionaries map the label shown in a dropdown to the server Id, and dropdown captions
	/// are looked up here, so every option text must be a key.
	/// </summary>
	Dictionary<string, string> _countryesDictionary;
	Dictionary<string, string> _cityesDictionary;
	/// <summary>
	/// Holds the Id passed to ChangeCity so the success handler stores exactly what was sent.
	/// </summary>
	string _sentCityID;
	private System.Action _onComplete;
	private System.Action _onError;


	/// <summary>
	/// The window stays hidden until the country list arrives, and the city controls stay disabled
	/// until a country's cities have loaded.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		gameObject.SetActive(false);
		CityesDropdown.interactable = false;
		TextCityInputField.interactable = false;
	}

	/// <summary>
	/// onError is only invoked when the city fetch fails; onComplete runs after a successful city
	/// change.
	/// </summary>
	public void Init(System.Action onComplete = null, System.Action onError = null)
	{
		_onComplete = onComplete;
		_onError = onError;
		NetManager.instance.GetCountry(CompleteHandler, ErrorHandler);
	}

	/// <summary>
	/// A failed country request closes the window without calling _onError.
	/// </summary>
	private void ErrorHandler(NetManager.CountryResponseNetResponse obj)
	{
		Debug.LogError("GetCountry ErrorHandler");
		Close(false);
	}

    /// <summary>
    /// Keeps only countries whose name starts with the typed text, ignoring case; IndexOf must
    /// return 0, so typing "al" keeps "Albania" but not "Mali". Empty text matches every name
    /// because IndexOf of an empty string returns 0.
    /// </summary>
    public void ChangeValueCountryInput()
    {
		Debug.Log("ChangeValueCountryInput");

		// When the field already equals the caption, as after ChangeCountryDropDown copies the
		// caption in, the options are left alone.
		if ( TextInputField.text == CoutryDropdown.captionText.text )
			return;

		CoutryDropdown.options.Clear();
		CoutryDropdown.Hide();
		foreach ( KeyValuePair<string, string> kvp in _countryesDictionary )
		{
			if ( kvp.Key.ToLower().IndexOf(TextInputField.text.ToLower(), StringComparison.OrdinalIgnoreCase) == 0 )
			{
				CoutryDropdown.options.Add(new TMP_Dropdown.OptionData(kvp.Key));
			}
		}
		if ( CoutryDropdown.options.Count > 0 )
		{
			StartCoroutine( ShowDropDownList());
		}
	}

	/// <summary>
	/// Opens the filtered list 0.4 seconds after it was hidden and rebuilt.
	/// </summary>
	IEnumerator ShowDropDownList()
	{
		yield return new WaitForSeconds(0.4f);
		Debug.Log("SHOW________________");
		CoutryDropdown.Show();
	}
	public void ChangeValueCityInput()
	{
		Debug.Log("ChangeValueCityInput");

		if (TextCityInputField.text == CityesDropdown.captionText.text)
			return;

		CityesDropdown.options.Clear();
		CityesDropdown.Hide();
		// Because "None" is always added first, the count check below always passes, so the list
		// is always shown.
		CityesDropdown.options.Add(new TMP_Dropdown.OptionData("None"));
		foreach (KeyValuePair<string, string> kvp in _cityesDictionary)
		{
			if (kvp.Key.ToLower().IndexOf(TextCityInputField.text.ToLower(), StringComparison.OrdinalIgnoreCase) == 0)
			{
				CityesDropdown.options.Add(new TMP_Dropdown.OptionData(kvp.Key));
			}
		}
		if (CityesDropdown.options.Count > 0)
		{
			StartCoroutine(ShowDropDownListCity());
		}
	}

	IEnumerator ShowDropDownListCity()
	{
		yield return new WaitForSeconds(0.4f);
		CityesDropdown.Show();
	}

    public void ChangeCountryDropDown()
    {
		Debug.Log("ChangeCountryDropDown");

		// Old cities are cleared right away so none from the previous country remain selectable
		// while the new request is pending.
		CityesDropdown.ClearOptions();

		// The selected caption is the country name, which is the dictionary key for its Id.
		string countryID = _countryesDictionary[CoutryDropdown.captionText.text];
        NetManager.instance.GetCitiesByCountry(countryID, GetCityesCompleteHandler, GetCityesErrorHandler);

		TextInputField.text = CoutryDropdown.captionText.text;
	}

	public void ChangeCityDropDown()
	{
		TextCityInputField.text = CityesDropdown.captionText.text;
	}

	/// <summary>
	/// Index 0 is the "None" placeholder, so nothing is sent until a real city is chosen and the
	/// city list has loaded.
	/// </summary>
	public void ClickOk()
	{
        if (!CityesDropdown.interactable || CityesDropdown.value == 0)
            return;

		string cityID = _cityesDictionary[CityesDropdown.captionText.text];
		_sentCityID = cityID;
        NetManager.instance.ChangeCity(cityID, CompleteChaneHandler, errorChangeHandler);
	}

	/// <summary>
	/// A failed change closes the window without running either callback.
	/// </summary>
	private void errorChangeHandler(NetManager.ChangeCityResponseNetResponse obj)
	{
		Debug.LogError("errorChangeHandler");
		Close(false);
	}

	private void CompleteChaneHandler(NetManager.ChangeCityResponseNetResponse obj)
	{
		// The city sent is stored, whatever the selection shows when the reply arrives.
        GameManager.Instance.playerBl.SetCity(_sentCityID);
		Close(false);

		if ( _onComplete != null )
            _onComplete();
	}

	/// <summary>
	/// Only the error callback runs; the window stays open and the city controls stay as they were.
	/// </summary>
	private void GetCityesErrorHandler(NetManager.GetCitiesByCountryResponseNetResponse obj)
	{
		Debug.LogError("GetCityes ErrorHandler");

		if ( _onError != null )
			_onError();
	}

	private void GetCityesCompleteHandler(NetManager.GetCitiesByCountryResponseNetResponse obj)
	{
		Debug.Log("GetCityesCompleteHandlerstart");

		CityesDropdown.interactable = true;
		TextCityInputField.interactable = true;

		// Each city is added first and then compared with every city collected so far, itself
		// included; the Id check skips the self match. Two cities named Alpha with Ids 1 and 2
		// both end up in diplicates.
		List<City> diplicates = new List<City>();
		List<City> cities = new List<City>();

		foreach (City city in obj.ResponseData.Cities)
		{
			cities.Add(city);

			foreach (City tempCity in cities) 
			{
				if ( tempCity.Name == city.Name && tempCity.Id != city.Id )
                {
					diplicates.Add(city);
					if (!diplicates.Contains(tempCity))
						diplicates.Add(tempCity);
                }
			}
		}

		// Options are listed by name, so labels and dictionary keys are built in that order.
		var sorted = from x in obj.ResponseData.Cities
					 orderby x.Name
					 select x;

		CityesDropdown.options.Clear();
		_cityesDictionary = new Dictionary<string, string>();
		CityesDropdown.options.Add(new TMP_Dropdown.OptionData("None"));
		foreach ( City city in sorted )
		{
			// Labels must stay unique because they are the dictionary keys; two same-named cities
			// in one province also get their Id.
			string city_name = (diplicates.Contains(city)) ? city.Name + ", " + city.Province : city.Name;
			// Two Alpha cities in provinces North and South become "Alpha, North" and "Alpha,
			// South"; if both are in North, the second becomes "Alpha, North (Id)".
			if (_cityesDictionary.ContainsKey(city_name))
				city_name += " (" + city.Id + ")";
			_cityesDictionary.Add(city_name, city.Id );
			CityesDropdown.options.Add(new TMP_Dropdown.OptionData(city_name));
		}
		// Resetting to index 0 selects "None", so ClickOk sends nothing until the player picks a
		// city.
		CityesDropdown.value = 0;


		CityesDropdown.RefreshShownValue();

		Debug.Log("GetCityesCompleteHandler");
	}

	private void CompleteHandler(NetManager.CountryResponseNetResponse obj)
	{
        // Country names are dictionary keys, so Add throws an ArgumentException if the server
        // sends the same name twice.
        _countryesDictionary = new Dictionary<string, string>();
		CoutryDropdown.options.Clear();

		foreach ( Country country in obj.ResponseData.Countries )
		{
			_countryesDictionary.Add(country.Name, country.Id );
			CoutryDropdown.options.Add(new TMP_Dropdown.OptionData(country.Name));    
		}
		// The window becomes visible only once the country list is filled.
		gameObject.SetActive(true);
		Debug.Log("CompleteHandler");
	}
    
}
