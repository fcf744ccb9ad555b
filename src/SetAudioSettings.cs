/*
 * Binds a slider on the same object to either the music or the effects volume of the AudioSettings
 * service: the slider starts at the stored value and every change is written back.
 */
using TordeRel;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SetAudioSettings  : InitializationBehaviour {

    public AudioSettingType type;

    private Slider slider;
    private AudioSettings audioSettings;

    protected override IEnumerable AwakeEx()
    {
        // The AudioSettings reference is filled through this wait, so nothing below can run before
        // it completes.
        yield return WaitAll(base.AwakeEx(), this.GetService<AudioSettings>(ref this.audioSettings));

        slider = GetComponent<Slider>();
        slider.valueChanged += (sender, e) => setAudioSettings(e.value);

        switch(type)
        {
            case AudioSettingType.Music:
                slider.SetValue(audioSettings.MusicVolume); 
                break;
            case AudioSettingType.FX:
                slider.SetValue(audioSettings.FxVolume);
                break;
        }       
    }


    /// <summary>
    /// Writes the value to whichever volume type selects.
    /// </summary>
    public void setAudioSettings(float value)
    {
        switch (type)
        {
            case AudioSettingType.Music:
                audioSettings.MusicVolume = value;
                break;
            case AudioSettingType.FX:
                audioSettings.FxVolume = value;
              
                break;
        }       
    }

    public enum AudioSettingType
    {
        Music,
        FX
    }

}
