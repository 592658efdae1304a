/*
 * Plays interface sounds and looping background music through two AudioSources added to this
 * GameObject. Positional skill sounds spawn pooled audio objects, and a coroutine returns each one
 * to the pool when its clip ends. Clips load once through ResourcesManager and are cached by path.
 * The ServerData switches gate all playback. PlaySound and PlayBackGroundMusic call Init
 * themselves, so the sources exist before they are used.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Manager;
using Assets.Scripts.General;
using UnityEngine;

namespace Assets.Scripts.Audio
{
    /// <summary>
    /// 声音管理：界面音效、技能音效（音频池，按位置播放）、背景音乐，受设置里的音乐/音效开关控制
    /// </summary>
    public class SoundManager : MonoBehaviourSingleton<SoundManager>
    {
        private const string SoundPath = "Audio/Sound/";
        private const string MusicPath = "Audio/Music/";

        private AudioSource _soundSource;
        private AudioSource _musicSource;
        private readonly Dictionary<string, AudioClip> _clips = new Dictionary<string, AudioClip>(16);
        private bool _isInit;

        /// <summary>
        /// A second call returns at once, so each public method can call Init without adding extra
        /// AudioSources.
        /// </summary>
        public void Init()
        {
            if (_isInit)
            {
                return;
            }
            _isInit = true;
            _soundSource = gameObject.AddComponent<AudioSource>();
            _soundSource.playOnAwake = false;
            _musicSource = gameObject.AddComponent<AudioSource>();
            _musicSource.playOnAwake = false;
            _musicSource.loop = true;
        }

        private AudioClip GetClip(string path)
        {
            AudioClip clip;
            if (!_clips.TryGetValue(path, out clip))
            {
                clip = MonoBehaviourSingleton<ResourcesManager>.Instance.Load<AudioClip>(path, true);
                // A failed load is cached too, so a missing clip is not requested again.
                _clips[path] = clip;
            }
            return clip;
        }

        /// <summary>
        /// 播放界面音效
        /// </summary>
        public void PlaySound(SoundList sound)
        {
            // With sound switched off this returns before Init, so no AudioSource is created for
            // it.
            if (!ServerData.OpenSound)
            {
                return;
            }
            Init();
            // The enum value's name is appended to the folder, so each SoundList member maps to a
            // clip of the same name.
            var clip = GetClip(SoundPath + sound);
            if (clip != null)
            {
                _soundSource.PlayOneShot(clip);
            }
        }

        /// <summary>
        /// 在指定位置播放技能音效（从音频池取出，播完回收）
        /// </summary>
        public void PlaySkillSound(string soundName, Vector3 pos)
        {
            if (!ServerData.OpenSound || string.IsNullOrEmpty(soundName))
            {
                return;
            }
            var pool = MonoBehaviourSingleton<PoolHandler>.Instance.GetAudioPool();
            if (pool == null)
            {
                return;
            }
            Transform audioTransform = pool.Spawn(soundName, pos, Quaternion.identity);
            if (audioTransform == null)
            {
                return;
            }
            var audioSource = audioTransform.GetComponent<AudioSource>();
            // Length stays 0 when the spawned object has no AudioSource or no clip, so the object
            // goes back to the pool after a zero wait.
            float length = 0;
            if (audioSource != null)
            {
                audioSource.Play();
                if (audioSource.clip != null)
                {
                    length = audioSource.clip.length;
                }
            }
            StartCoroutine(RecycleSkillSound(audioTransform, length));
        }

        private IEnumerator RecycleSkillSound(Transform audioTransform, float length)
        {
            yield return new WaitForSeconds(length);
            MonoBehaviourSingleton<PoolHandler>.Instance.RecycleAudio(audioTransform);
        }

        public void PlayBackGroundMusic(BackGroundMusic music)
        {
            // Unlike PlaySound, Init runs here before the switch is checked.
            Init();
            if (!ServerData.OpenMusic)
            {
                return;
            }
            var clip = GetClip(MusicPath + music);
            if (clip == null)
            {
                return;
            }
            // Requesting the clip that is already playing leaves it running instead of restarting
            // it.
            if (_musicSource.clip == clip && _musicSource.isPlaying)
            {
                return;
            }
            _musicSource.clip = clip;
            _musicSource.Play();
        }

        public void StopBackGroundMusic()
        {
            // The null check covers a stop requested before Init has ever run.
            if (_musicSource != null)
            {
                _musicSource.Stop();
            }
        }
    }
}
