using UnityEngine;


namespace Framework.Util
{
	/// <summary>
	/// Audio manager : Use for play & stop music file.
	/// </summary>
	[RequireComponent(typeof(AudioSource))]
	public class AudioManager : MonoBehaviour
	{
		private AudioSource _auSource;		

		private void Awake()
		{
			_auSource = gameObject.GetComponent<AudioSource>();
			// Clips play once; a new request restarts the source with the new clip.
			_auSource.loop = false;
		}

		/// <summary>
		/// Play the clip loaded from Resources by name.
		/// </summary>
		/// <param name="clipName"> Name of the clip. </param>
		public void PlaySound(string clipName)
		{
			// Loads by Resources path; a missing name leaves the clip null and nothing plays.
			_auSource.clip = (AudioClip)Resources.Load(clipName);
			if(_auSource.isPlaying) {
				_auSource.Stop();
			}
			_auSource.Play ();
		}
	}
}
