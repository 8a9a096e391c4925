using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using GameStateManagement;


namespace DoubleVision
{
    /// <summary>
    /// Owns one XACT audio engine, wave bank and sound bank, and tracks up to 20 one-shot cues plus
    /// a single background music cue.
    /// </summary>
    public class SoundLIB
    {
        AudioEngine audioEngine;
        WaveBank waveBank;
        SoundBank soundBank;
        /// <summary>
        /// Fixed pool for PlaySound. A slot is reused only when it is empty or its cue has stopped,
        /// so with all 20 still playing a new request is dropped without error.
        /// </summary>
        Cue[] SoundCue = new Cue[20];
        Cue _BackgroundMusic;
        public SoundLIB(string AudioFile, string WaveBankFile, string SoundBankFile)
        {
            //Inititate sound engine.
            audioEngine = new AudioEngine(AudioFile);
            // Load the wave bank into memory.
            waveBank = new WaveBank(audioEngine, WaveBankFile);
            //Load individual sounds.
            soundBank = new SoundBank(audioEngine, SoundBankFile);
        }
        
        //Public function to play a given sound
        public void PlaySound(string CueName)
        {
            // Slots are scanned from index 0, and the first empty or stopped slot takes the new
            // cue.
            for (int i = 0; i < SoundCue.Length; i++)
            {
                // If SoundCue is empty then play sound
                if (SoundCue[i] == null)
                {
                    SoundCue[i] = soundBank.GetCue(CueName);
                    SoundCue[i].Play();
                    break;
                }
                //If SoundCue is stopped then dispose it and play sound
                else if (SoundCue[i].IsStopped == true)
                {
                    // The finished cue is disposed before the slot is refilled, so replaced cues
                    // are not left undisposed.
                    SoundCue[i].Dispose();
                    SoundCue[i] = null;
                    SoundCue[i] = soundBank.GetCue(CueName);
                    SoundCue[i].Play();
                    break;
                }
                
            }
        }
        
        //Public function used to play background music - If there was already a sound playing then it resumes this.
        public void PlayMusic(string SoundName)
        {
            // Only one music cue exists at a time. While one is held, a call with a different name
            // never starts the new track and only resumes a paused one, so ResetMusic must come
            // first to switch tracks.
            if ( _BackgroundMusic == null)
            {
            _BackgroundMusic = soundBank.GetCue(SoundName);
            _BackgroundMusic.Play();
            }
            else 
                //If the music was paused then resume the music
                if (_BackgroundMusic.IsPaused)
                _BackgroundMusic.Resume();
            
        }
        
        //Pause music
        public void PauseMusic()
        {
            if (_BackgroundMusic != null)
                _BackgroundMusic.Pause();
        }

        //Resume music
        public void ResumeMusic()
        {
            if (_BackgroundMusic != null && _BackgroundMusic.IsPaused)
                _BackgroundMusic.Resume();
        }
        //Stop music
        public void ResetMusic()
        {
            if( _BackgroundMusic != null)
            {
              if (_BackgroundMusic.IsPlaying)
              { _BackgroundMusic.Stop(AudioStopOptions.Immediate); }
            
               // The cue is disposed and cleared even when it had already stopped, so the next
               // PlayMusic builds a fresh cue.
               _BackgroundMusic.Dispose();
               _BackgroundMusic = null;
            }
        }
        //Will be true if music is playing
        public bool MusicIsPlaying()
        {
            return (_BackgroundMusic != null &&_BackgroundMusic.IsPlaying);
        }
        //Will be true if music is paused
        public bool MusicIsPaused()
        {
            return (_BackgroundMusic != null && _BackgroundMusic.IsPaused);
            
        }

        //Lets the engine advance its cues once a frame, so finished cues report IsStopped
        public void Update()
        {
            audioEngine.Update();
        }

        //Return the Cue of particular sound called SoundName
        public Cue GetCue(string SoundName)
        {
            // The returned cue is not put in the pool or the music slot, so nothing in this class
            // plays, stops or disposes it.
            return soundBank.GetCue(SoundName);
        } 
    }
}
