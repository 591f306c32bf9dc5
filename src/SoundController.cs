/*
 * Plays game audio: two music sources picked by number 1 or 2, a blast sound switched on and off,
 * and one-shot clips spawned per call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundController : MonoBehaviour {
    public AudioSource MusicSource;
    public AudioSource MusicSource2;
    public AudioSource BlastSound;

    void Awake() {

    }


    public void PlayMusic(int i) {
        if (i == 1)
            MusicSource.Play();
        else if (i == 2)
            MusicSource2.Play();
    }


    public void StopMusic() {
        MusicSource.Stop();
        MusicSource2.Stop();
    }


    /// <summary>
    /// The isPlaying checks let Update call this every frame without restarting the sound.
    /// </summary>
    public void SwitchBlastSound(bool on) {
        if (on) {
            if (!BlastSound.isPlaying)
                BlastSound.Play();
        }
        else {
            if (BlastSound.isPlaying)
                BlastSound.Stop();
        }
    }


    /// <summary>
    /// Each call spawns an AudioSource prefab and loads "Sound/&lt;name&gt;" into it. It destroys
    /// the prefab after the clip's length in real time, so cleanup still happens at timeScale 0.
    /// </summary>
    public void PlaySound(string soundName) {
        GameObject tempSound = (GameObject)Instantiate(Resources.Load("AudioSource"));
        tempSound.GetComponent<AudioSource>().clip = (AudioClip)Resources.Load("Sound/" + soundName);
        tempSound.GetComponent<AudioSource>().Play();
        StartCoroutine(DestroySound(tempSound.GetComponent<AudioSource>().clip.length, tempSound));
    }


    private IEnumerator DestroySound(float delay, GameObject obj) {
        yield return new WaitForSecondsRealtime(delay);
        Destroy(obj);
    }

}
