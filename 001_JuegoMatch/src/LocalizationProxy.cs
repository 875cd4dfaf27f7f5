/*
 * Holds the active FoxLocalization language and applies it. Each change writes the enum name to
 * PlayerPrefs, sets the HTTP header's lang to the language name and flags fonts for reload. Start
 * restores the stored choice, or falls back to "eng" when it is absent or no longer parses.
 * Switching to a different language also wipes master data.
 */
using System;
using UnityEngine;
using Torravan;

public class LocalizationProxy : BaseProxy<LocalizationProxy>
{
	private const string LANGUAGE_KEY = "Language";
	private FoxLocalization.Language currentLanguage;

	public FoxLocalization.Language CurrentLanguage
	{
		get
		{
			return currentLanguage;
		}
	}
	public string CurrentLanguageName
	{
		get
		{
			return FoxLocalization.GetLanguageName(currentLanguage);
		}
	}
	/// <summary>
	/// Names that Enum.Parse rejects are dropped silently, leaving the language unchanged.
	/// </summary>
	public void SetCurrentLanguage(string langName)
	{
		FoxLocalization.Language value;

		try
		{
			value = (FoxLocalization.Language)Enum.Parse(typeof(FoxLocalization.Language), langName);
		} catch {
			return;
		}

		// Re-selecting the current language skips both the save and the master data wipe.
		if (CurrentLanguage != value)
		{
			SetUpLanguage(value, true);
			ClearMasterData();
		}
	}
	protected void SetUpLanguage(FoxLocalization.Language value, bool save = true) {
		currentLanguage = value;

		string stringValue = value.ToString();

		HttpClient.httpHeader.lang = FoxLocalization.GetLanguageName(value);

		PlayerPrefs.SetString(LANGUAGE_KEY, stringValue);

		PlayerPrefs.Save();

		Menu.FontSelect.SetReloadFontFlag();
	}

	private void Start() {
		bool setUpDefaultLanguage = true;

		if (PlayerPrefs.HasKey(LANGUAGE_KEY)) {
			try
			{
				var defaultValue = (FoxLocalization.Language)Enum.Parse(typeof(FoxLocalization.Language), PlayerPrefs.GetString(LANGUAGE_KEY));
				SetUpLanguage(defaultValue, false);
				setUpDefaultLanguage = false;
			}
			catch
			{
				// A stale or corrupt stored value is removed and master data is cleared before the
				// English default is applied below.
				PlayerPrefs.DeleteKey(LANGUAGE_KEY);
				PlayerPrefs.Save();
				this.ClearMasterData();
			}
		}
		if (setUpDefaultLanguage) {
			var defaultValue = (FoxLocalization.Language)Enum.Parse(typeof(FoxLocalization.Language), "eng");
			SetUpLanguage(defaultValue, false);
		}
	}

	protected override void DestroyProxy()
	{
	}
	protected override void ResetProxy()
	{
	}

	private void ClearMasterData()
	{
		VersionManager manager = new MasterDataVersionManager();
		manager.Clear();
		manager.Save(true);
		ServerMasterData.GetInstance().ClearAndSave();
	}
	public void SwitchLanguage()
	{
		// Cycles by ordinal, assuming values run from 0 to n-1. With three languages, ordinal 2
		// gives (2+1)%3 = 0, wrapping to the first.
		int nextValue =
			((int)CurrentLanguage + 1) % Enum.GetNames(typeof(FoxLocalization.Language)).Length;
		SetCurrentLanguage(((FoxLocalization.Language)nextValue).ToString());
		ClearMasterData();
	}
	public string GetKey(string key, params string[] parameters)
	{
		bool isValidKey;
		return FoxLocalization.GetKey(CurrentLanguage, key, out isValidKey, parameters);
	}
	public string GetKey(string key, out bool isValidKey, params string[] parameters)
	{
		return FoxLocalization.GetKey(CurrentLanguage, key, out isValidKey, parameters);
	}
}
