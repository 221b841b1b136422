/*
 * Plays, loops or stops the AudioSource at a given index, doing nothing for indices at or above
 * the array length.
 */
using UnityEngine;

public class SoundCtrl : MonoBehaviour
{
    public AudioSource[] Sounds;

    public void PlaySound( int index, bool loop = false )
    {
        if( index < Sounds.Length )
        {
            Sounds[index].Play();
            Sounds[index].loop = loop;
        }
    }

    public void StopSound( int index )
    {
        if( index < Sounds.Length )
        {
            Sounds[index].Stop();
        }
    }
}
