/*
 * A Localizer whose languages come from text assets assigned in the inspector. Each asset is
 * parsed as a tab-delimited table into a LanguageImplementation and registered with the base class
 * under its given name. Loading happens once and lazily: Awake starts it through Initialize, and
 * SetLanguage and GetLanguageImplementation also start it in case they run before Awake, while a
 * flag turns every later call into a no-op.
 */
using UnityEngine;

/** This concrete Localizer reads language implementations from attached 
 * tab delimited text table files.
 */
[AddComponentMenu("TordeRel/Configurable Localizer")]
public class ConfigurableLocalizer : Localizer, IInitializable {

	[System.Serializable]
	public class LanguageNameAndTextFile {
		public string name;
		public TextAsset textFile;
	}
    public LanguageNameAndTextFile[] localisations;

	#region private
	bool _languagesLoaded;
	
	#endregion
	
	#region implementing IInitializable
	public bool IsInitialized() {
		return this._languagesLoaded;
	}
	
	public void Initialize() {
		_ValidateLanguagesLoaded();
	}
	#endregion
	
	#region Monobehaviour
	protected override void Awake() {
		base.Awake();
		
		Initialize();
	}
	#endregion

	private void _ValidateLanguagesLoaded() {
		if (_languagesLoaded) {
			return;
		}
		// The flag is set before loading, so an empty list is not retried and IsInitialized still
		// reports true.
		_languagesLoaded = true;

		if (localisations.Length == 0) {
	        Debug.LogError("No languages implemented");
			return;
	    }
		
		foreach (LanguageNameAndTextFile localisation in localisations) {
			LoadLocalisationTexts(localisation.name, localisation.textFile);
		}
	}
	
	/// <summary>
	/// Public, so further languages can be registered under languageID beyond the inspector list.
	/// </summary>
	public void LoadLocalisationTexts(string languageID, TextAsset textTabTable) {
		LanguageImplementation targetLanguageImplementation = new LanguageImplementation(languageID);
		targetLanguageImplementation.LoadTextsFromTabDelimitedTable(textTabTable.text);
		AddLanguageImplementation(targetLanguageImplementation);
	}
	
	public override bool SetLanguage(string languageID) {
		_ValidateLanguagesLoaded();
		
		// call the super to do the work
		return base.SetLanguage(languageID);
	}
	
	public override LanguageImplementation GetLanguageImplementation(string languageID) {
		_ValidateLanguagesLoaded();
		
		return base.GetLanguageImplementation(languageID);
	}
}
