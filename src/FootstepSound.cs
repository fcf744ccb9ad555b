/*
 * Plays the sound named by soundName each time OnFootstepped is invoked.
 */
using UnityEngine;

public class FootstepSound : MonoBehaviour 
{
  [SerializeField]
  private string soundName = string.Empty;

  void OnFootstepped()
  {
    AudioController.Play(soundName);
  }
}
