/*
 * Plays audio on one GameObject it creates itself. That object holds a single background
 * AudioSource plus a growing pool of effect sources. An idle effect source is reused when one
 * exists; otherwise a new one is added and kept. effectMute carries the effect mute setting over
 * to sources created later.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundMgr
{
    GameObject gameObject;

    AudioSource bgSource;
    List<AudioSource> AudioSourceList;
    /// <summary>
    /// This flag is applied to effect sources added after SetEffectSound, so new sources match the
    /// current setting.
    /// </summary>
    bool effectMute = false;

    public SoundMgr()
    {
        gameObject = new GameObject();
        gameObject.name = "SoundMgr";
        bgSource = gameObject.AddComponent<AudioSource>();
        AudioSourceList = new List<AudioSource>();
        // Background music starts at 20% volume.
        bgSource.volume = 0.2f;
    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    public void PlayBackgroundMusic(AudioClip clip, bool loop = true)
    {
        // Assigning a new clip replaces whatever was playing, because there is only one background
        // source.
        bgSource.clip = clip;
        bgSource.Play();
        bgSource.loop = loop;
    }

    /// <summary>
    /// 暂停播放背景音乐
    /// </summary>
    public void StopBackgroundMusic()
    {
        bgSource.Stop();
    }

    /// <summary>
    /// 播放特效音乐
    /// </summary>
    public void PlayEffectSound(AudioClip clip, bool loop = false)
    {
        // Any source that has finished or was stopped is reused. The pool never shrinks, so its
        // size equals the largest number of effects that played at once.
        AudioSource source = AudioSourceList.Find(p => { return !p.isPlaying; });
        if (source == null)
        {
            source = gameObject.AddComponent<AudioSource>();
            AudioSourceList.Add(source);
            // A reused source keeps the mute state SetEffectSound already gave it, so only new
            // sources need setting here.
            source.mute = effectMute;
        }
        source.clip = clip;
        source.loop = loop;
        source.Play();
    }

    /// <summary>
    /// 暂停播放特效音乐
    /// </summary>
    public void StopEffectSound(AudioClip clip)
    {
        // Stops only the first playing source found with this clip.
        AudioSource source = AudioSourceList.Find(p => { return p.clip == clip && p.isPlaying; });
        if (source != null)
        {
            source.Stop();
        }
    }

    /// <summary>
    /// 背景音乐是否开启
    /// </summary>
    public void SetBackgroundMusic(bool open)
    {
        // Muting keeps the clip playing silently, so unmuting resumes at the current position
        // rather than the start.
        bgSource.mute = !open;
    }

    /// <summary>
    /// 特效是否开启
    /// </summary>
    public void SetEffectSound(bool open)
    {
        // Every existing effect source is muted or unmuted here, and effectMute covers sources
        // created later.
        foreach (var value in AudioSourceList)
        {
            value.mute = !open;
        }
        effectMute = !open;
    }

}
