/*
 * Holds the banner rotation counters and persists them as one LitJson string under a single
 * PlayerPrefs key. Load leaves the field defaults when the key is absent.
 */
using UnityEngine;
using LitJson;

public class BannerModel
{
	string KEY = "BANNER";

	public int bannerAt;
	public int homeScreenVisits;
	public bool showBanner = false;
	public int bannerIndex;


	public BannerModel()
	{}


	#region public methods

	public void Load()
	{
		string data = null;


		if (PlayerPrefs.HasKey(KEY))
		{
			Debug.LogFormat("[BannerModel::Load] Loading data for key = {0}", KEY);

			data = PlayerPrefs.GetString(KEY);
			ParseData(data);	
		}
	}

	public void Save()
	{
		Debug.LogFormat("[BannerModel::Save] Saving data with key = {0}", KEY);
		var data = EncodeModelToString();
		PlayerPrefs.SetString(KEY, data);
		PlayerPrefs.Save();
	}

	#endregion

	#region private methods

	string EncodeModelToString()
	{
		return JsonMapper.ToJson(this);
	}

	void ParseData(string data)
	{
		// JsonMapper builds a separate instance, so each field is copied onto this one.
		var raw_data = JsonMapper.ToObject<BannerModel>(data);
		bannerAt = raw_data.bannerAt;
		homeScreenVisits = raw_data.homeScreenVisits;
        		showBanner = raw_data.showBanner;
        		bannerIndex = raw_data.bannerIndex;
	}

	#endregion
}
