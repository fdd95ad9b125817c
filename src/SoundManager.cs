/*
 * Lazily creates one shared instance; the static SetVolume needs no instance and sets the global
 * AudioListener volume.
 */
using UnityEngine;

public class SoundManager {
		static SoundManager instance;

		public SoundManager() { }
		public static SoundManager Instance() {
				if(instance == null) {
						instance = new SoundManager();
				}
				return instance;
		}

		public static void SetVolume(float vol) {
				AudioListener.volume = vol;
		}
}
