using UnityEngine;

public class SoundCtrl : MonoBehaviour
{
    public AudioSource[] Sounds;

    public void PlaySound( int a, bool loop = false )
    {
        // Only the upper bound is checked, so a negative index still throws.
        if( a < Sounds.Length )
        {
            Sounds[a].Play();
            Sounds[a].loop = loop;
        }
    }

    public void StopSound( int a )
    {
        if( a < Sounds.Length )
        {
            Sounds[a].Stop();
        }
    }
}
