/*
 * Sets up an XNA audio engine, wave bank and sound bank from three files and gives out cues by
 * name. Update must be called every frame: it ticks the engine and then each registered
 * SoundElement in order. Music and SFX volumes are stored apart from their categories, so unmuting
 * restores the last volume that was set. Elements are held in one list, added by AddElement and
 * looked up by name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Mutanimalz.Audio
{
    public class SoundManager
    {
        /// <summary>
        /// The sound bank is built on the same engine and serves every GetCue call.
        /// </summary>
        private readonly AudioEngine _audioEngine;
        private readonly SoundBank _soundBank;
        private WaveBank _waveBank;
        private List<SoundElement> _soundElements;

        /// <summary>
        /// The constructor fetches these categories by the names "Music" and "SFX", so the settings
        /// file must define both.
        /// </summary>
        private AudioCategory _categoryMusic { get; set; }
        private AudioCategory _categorySFX { get; set; }

        /// <summary>
        /// These hold the last volume set, which the Mute methods restore when unmuting. Both start
        /// at 1.
        /// </summary>
        private float _volumeMusic { get; set; }
        private float _volumeSFX { get; set; }
        public SoundManager(String settingsFilename, String waveBankFilename, String soundBankFilename)
        {
            _audioEngine = new AudioEngine(settingsFilename);
            _waveBank = new WaveBank(_audioEngine, waveBankFilename);
            _soundBank = new SoundBank(_audioEngine, soundBankFilename);
            _soundElements = new List<SoundElement>();

            _categoryMusic = _audioEngine.GetCategory("Music");
            _categorySFX = _audioEngine.GetCategory("SFX");
            _volumeMusic = 1f;
            _volumeSFX = 1f;
        }
        public void SetVolumeMusic(float volume)
        {
            _volumeMusic = volume;
            _categoryMusic.SetVolume(volume);
        }
        /// <summary>
        /// Muting sets the category to 0 but leaves _volumeMusic alone, so MuteMusic(false) brings
        /// back the earlier level.
        /// </summary>
        public void MuteMusic(bool mute)
        {
            if (mute)
            {
                _categoryMusic.SetVolume(0);
            }
            else
            {
                _categoryMusic.SetVolume(_volumeMusic);
            }
        }
        public void SetVolumeSFX(float volume)
        {
            _volumeSFX = volume;
            _categorySFX.SetVolume(volume);
        }
        public void MuteSFX(bool mute)
        {
            if (mute)
            {
                _categorySFX.SetVolume(0);
            }
            else
            {
                _categorySFX.SetVolume(_volumeSFX);
            }
        }

        public void Update(GameTime gameTime)
        {
            // The audio engine is updated before the elements, so the elements see this frame's
            // engine state.
            _audioEngine.Update();
            for (int i = 0; i < _soundElements.Count; i++)
            {
                _soundElements[i].Update(gameTime);
            }
        }
        public Cue GetCue(String name)
        {
            return _soundBank.GetCue(name);
        }
        public void AddElement(SoundElement element)
        {
            _soundElements.Add(element);
        }
        /// <summary>
        /// This is a linear search that returns the first element whose Name matches, or null if
        /// none does. Names are not checked for uniqueness, so a later duplicate can never be
        /// found.
        /// </summary>
        public SoundElement GetElement(String name)
        {
            foreach (SoundElement element in _soundElements)
            {
                if (element.Name == name)
                {
                    return element;
                }
            }
            return null;
        }
        /// <summary>
        /// This returns the live list, not a copy, so a caller that changes it also changes what
        /// Update ticks.
        /// </summary>
        public List<SoundElement> GetElements()
        {
            return _soundElements;
        }
    }
}
