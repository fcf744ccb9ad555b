/*
 * Mutes or restores the Default and GUI audio categories and keeps the choice in the SFXEnabled
 * player pref, where a missing key counts as enabled.
 */
using UnityEngine;

public static class SFXVolume {
	private static float volumeGUI;
    private static float volumeSFX;

	private static bool isInitialized;
        
	
	/// <summary>
	/// Runs its body only once. It captures the current category volumes that SetSFXEnabled(true)
	/// later restores, so before it runs those stored volumes are 0.
	/// </summary>
	public static void Initialize()
	{
        if(isInitialized)
            return;
    
        isInitialized = true;
        
        volumeSFX = AudioController.GetCategoryVolume("Default");
        volumeGUI = AudioController.GetCategoryVolume("GUI");

        if(!IsSFXEnabled())
        {
        	SetSFXEnabled(false);
        }
	}	
	
	public static bool IsSFXEnabled()
	{
		return PlayerPrefs.GetInt("SFXEnabled", 1) > 0;
    }
	
	public static void SetSFXEnabled(bool on)
	{
		if(on)
		{
     		PlayerPrefs.SetInt("SFXEnabled", 1);
            
            AudioController.SetCategoryVolume("Default", volumeSFX);
            AudioController.SetCategoryVolume("GUI",volumeGUI);
		}
		else
		{
		    PlayerPrefs.SetInt("SFXEnabled", 0);        
            
            AudioController.SetCategoryVolume("Default", 0);
            AudioController.SetCategoryVolume("GUI",0);
    	}
    }    
}
