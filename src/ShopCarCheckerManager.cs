/*
 * Plays the next sound in the array on each 2D trigger entry, wrapping to the start, and ignores
 * the first contact.
 */
using UnityEngine;
using SelvaTec.Common;
using SelvaTec.Game;

public class ShopCarCheckerManager : MonoBehaviour {

    public AudioSource[] sound;
    bool isFirst = true;
    int idx = 0;

    void OnTriggerEnter2D(Collider2D col)
    {
        if (isFirst)
        {
            isFirst = false;
            return;
        }

        AudioSource audio = sound[idx];
        if (CommonState.EFFECTState)
            audio.Play();

        // The index advances even while effects are muted, so the rotation continues.
        idx++;
        if (idx == sound.Length)
            idx = 0;

    }

}
