using System.Collections.Generic;
using UnityEngine;

/** Looks up the texts of the current language. Concrete localizers add the language implementations;
 * the language of the system is chosen when it is added, else the first one added.
 */
public abstract class Localizer : SingletonMonoBehaviour<Localizer>
{
	public const string identifierPrefix = "LC_";

	private readonly Dictionary<string, LanguageImplementation> _languageImplementations = new Dictionary<string, LanguageImplementation>();

	private LanguageImplementation _currentLanguageImplementation;

	public string currentLanguage
	{
		get { return _currentLanguageImplementation == null ? null : _currentLanguageImplementation.languageID; }
	}

	/** The text of the identifier in the current language; an unknown identifier is returned as it is. */
	public static string Text(string identifier)
	{
		string text;
		if (DoesInstanceExist() && Instance._TryGetText(identifier, out text))
		{
			return text;
		}

		Debug.LogWarning("No localised text for " + identifier);
		return identifier;
	}

	/** Label texts that start with "LC_" are identifiers to be localised. */
	public static bool IsIdentifier(string text)
	{
		return text != null && text.StartsWith(identifierPrefix, System.StringComparison.Ordinal);
	}

	public virtual bool SetLanguage(string languageID)
	{
		LanguageImplementation languageImplementation = GetLanguageImplementation(languageID);
		if (languageImplementation == null)
		{
			Debug.LogWarning("Language " + languageID + " is not available");
			return false;
		}

		_currentLanguageImplementation = languageImplementation;
		return true;
	}

	public virtual LanguageImplementation GetLanguageImplementation(string languageID)
	{
		LanguageImplementation languageImplementation;
		_languageImplementations.TryGetValue(languageID, out languageImplementation);
		return languageImplementation;
	}

	protected void AddLanguageImplementation(LanguageImplementation languageImplementation)
	{
		_languageImplementations[languageImplementation.languageID] = languageImplementation;

		if (_currentLanguageImplementation == null || languageImplementation.languageID == Application.systemLanguage.ToString())
		{
			_currentLanguageImplementation = languageImplementation;
		}
	}

	private bool _TryGetText(string identifier, out string text)
	{
		text = null;
		return _currentLanguageImplementation != null && _currentLanguageImplementation.TryGetText(identifier, out text);
	}
}
