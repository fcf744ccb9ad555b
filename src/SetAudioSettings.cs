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
        yield return WaitAll(base.AwakeEx(), this.GetService<AudioSettings>(ref this.audioSettings));

        slider = GetComponent<Slider>();

        switch(type)
        {
            case AudioSettingType.Music:
                slider.value = audioSettings.MusicVolume; 
                break;
            case AudioSettingType.FX:
                slider.value = audioSettings.FxVolume;
                break;
        }       
    }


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
