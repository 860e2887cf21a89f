/*
 * On wake, plays the AudioSource found on this object or a parent at the volume stored in
 * preferences.
 */
using LorroVel.nStations.DataManagement;
using UnityEngine;
namespace LorroVel.nStations.Controllers {
  public class MainMenuController : MonoBehaviour {
    void Awake() {
      AudioSource audioSource = GetComponentInParent<AudioSource>();
      audioSource.volume = Preferences.GetInstance().m_BkgSoundVolume;
      audioSource.Play();
    }
  }
}
