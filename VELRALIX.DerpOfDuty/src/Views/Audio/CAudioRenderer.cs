/*
 * Loads, plays, pauses and stops the game's audio through one static instance that Initialize
 * creates and registers as a game component. Short effects are loaded into dictionaries keyed by
 * alias: either as one reusable SoundEffectInstance per alias or as a shared SoundEffect that
 * plays fire-and-forget. Music follows three paths: XACT cues from the registered audio component,
 * wav files streamed through a private ContentManager, and Songs played through MediaPlayer.
 * Voice-overs use a second private ContentManager, so their assets can be unloaded apart from the
 * game's shared content. Initialize must run before any other static member, because they all
 * reach the fields through the singleton.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;

using VELRALIX.DerpOfDuty.Views.Audio;

namespace VELRALIX.DerpOfDuty.Views.Audio
{
    /// <summary>
    /// This is a game component that implements IUpdateable.
    /// </summary>
    public class CAudioRenderer : Microsoft.Xna.Framework.GameComponent
    {
        #region Class Variables

        /// <summary>
        /// The single renderer, set by Initialize. It stays null until then, so every static method
        /// before Initialize throws a NullReferenceException.
        /// </summary>
        private static CAudioRenderer m_pCAudioRenderer = null;

        /// <summary>
        /// Audio service fetched from Game.Services in Initialize. It supplies XACT cues and audio
        /// categories.
        /// </summary>
        private CAudioComponent m_pCAudioComponent  = null;

        /// <summary>
        /// XACT category named "Music". PlayXactMusic fetches it again on every call and sets its
        /// volume there.
        /// </summary>
        private AudioCategory m_pMusicAudioCategory;
        /// <summary>
        /// Name of the current music track, shared by the XACT and wav paths. Each play method
        /// clears it by setting Length to 0 and then appends the new name. IsMusicPlaying and
        /// StopWavMusic(string) compare against it.
        /// </summary>
        private StringBuilder m_sbMusicTrackPlaying = new StringBuilder(100);

        /// <summary>
        /// Cue that PlayXactMusic started last. Stop, pause and resume for XACT music act on it.
        /// </summary>
        private Cue m_pMusicCue = null;

        /// <summary>
        /// Only EnableMusic writes this flag and only IsMusicEnabled reads it. No play method in
        /// this class checks it.
        /// </summary>
        private bool m_bMusicEnabled = true;

        /// <summary>
        /// One SoundEffectInstance per alias. Play, stop, loop and volume changes all act on that
        /// single object, so one alias has at most one sound going at a time.
        /// </summary>
        private Dictionary<string, SoundEffectInstance> m_pSoundEffectInstanceDictionary  = null;
        /// <summary>
        /// SoundEffect per alias for PlaySound(string). SoundEffect.Play starts a fresh internal
        /// voice each time, so several can overlap.
        /// </summary>
        private Dictionary<string, SoundEffect> m_pSoundEffectDictionary                  = null;
        /// <summary>
        /// Wav music instances filled by LoadMusicInstance and handed out by
        /// GetMusicInstanceDictionary. No play method here reads them.
        /// </summary>
        private Dictionary<string, SoundEffectInstance> m_pMusicInstanceDictionary        = null;

        /// <summary>
        /// Songs by alias for PlaySong, filled by LoadSong.
        /// </summary>
        private Dictionary<string, Song> musicBank;

        /// <summary>
        /// The current voice-over. It is replaced by PlayVoiceOver and released by
        /// CleanUpVoiceOverFiles once it has stopped.
        /// </summary>
        private SoundEffectInstance m_pVoiceOverInstance    = null;
        /// <summary>
        /// The current wav music track. Only PlayWavMusic replaces it, after stopping and disposing
        /// the previous one.
        /// </summary>
        private SoundEffectInstance m_pMusicInstance        = null;

        /// <summary>
        /// Folder prefixes joined to a content name, so "Beep" loads "Audio/Sounds/Effects/Beep".
        /// Music and voice-overs use the next two prefixes.
        /// </summary>
        private static readonly string s_sSoundAssetLocation = @"Audio/Sounds/Effects/";
        private static readonly string s_sMusicAssetLocation = @"Audio/Music/";
        private static readonly string s_sVoiceOverAssetLocation = @"Audio/Voice Overs/";
        /// <summary>
        /// Private content managers for voice-overs and wav music. Calling Unload on one of them
        /// drops only its own assets and leaves Game.Content untouched.
        /// </summary>
        private ContentManager m_pVoiceOversContentManager = null;
        private ContentManager m_pMusicContentManager = null;
        
        #endregion

        #region Class Properties

        /// <summary>
        /// Singleton accessor
        /// </summary>
        public static CAudioRenderer GetInstance { get { return m_pCAudioRenderer; } }

        #endregion

        /* constructor */
        private CAudioRenderer(Game game) 
            : base(game)
        {
        }

        /// <summary>
        /// Static Initializer
        /// - For use by Game Manager
        /// </summary>
        public static void Initialize(Game pGame)
        {
            // The steps run in order. The instance must exist before its fields are set, and the
            // audio component must be fetched before the "Music" category can be asked for.
            m_pCAudioRenderer = new CAudioRenderer(pGame);
            // The audio component must already be registered as a service. If it is missing,
            // GetService returns null, the cast keeps null, and the next line throws.
            m_pCAudioRenderer.m_pCAudioComponent = (CAudioComponent)pGame.Services.GetService(typeof(CAudioComponent));
            m_pCAudioRenderer.m_pMusicAudioCategory = m_pCAudioRenderer.m_pCAudioComponent.GetAudioCategory("Music");

            m_pCAudioRenderer.m_pSoundEffectInstanceDictionary = new Dictionary<string, SoundEffectInstance>();
            m_pCAudioRenderer.m_pSoundEffectDictionary = new Dictionary<string, SoundEffect>();
            m_pCAudioRenderer.m_pMusicInstanceDictionary = new Dictionary<string, SoundEffectInstance>();
            m_pCAudioRenderer.musicBank = new Dictionary<string, Song>();

            // Joins the game's component list, so the game updates it and disposes it along with
            // its other components.
            pGame.Components.Add(m_pCAudioRenderer);

            // Both managers are rooted at "Content", the same root the asset prefixes are relative
            // to.
            m_pCAudioRenderer.m_pVoiceOversContentManager = new ContentManager(pGame.Services, "Content");
            m_pCAudioRenderer.m_pMusicContentManager = new ContentManager(pGame.Services, "Content");
        }

        /// <summary>
        /// Obtain the music instances dictionary
        /// </summary>
        public Dictionary<string, SoundEffectInstance> GetMusicInstanceDictionary()
        {
            // Returns the live dictionary, not a copy. Anything a caller adds or removes changes
            // the renderer's own state.
            return m_pMusicInstanceDictionary;
        }

        #region Load Asset Methods

        /// <summary>
        /// Loads a sound effect instance into the SoundEffect Dictionary for later player.
        /// </summary>
        /// <param name="contentName">Content name of sound</param>
        /// <param name="alias">Key to play sound</param>
        public static void LoadSoundInstance(string contentName, string alias)
        {
            // Loads through the shared Game.Content. A second load of the same asset name returns
            // the cached asset, so loading it again costs nothing extra.
            SoundEffect se = m_pCAudioRenderer.Game.Content.Load<SoundEffect>(s_sSoundAssetLocation + contentName);
            // Every call creates a new instance, even when the alias is already taken.
            SoundEffectInstance sei = se.CreateInstance();

            // On a duplicate alias the first entry is kept and the instance just created is not
            // stored anywhere.
            if (!m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(alias))
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.Add(alias, sei);
        }

        /// <summary>
        /// Loads a sound into the SoundEffect Dictionary for later player.
        /// </summary>
        /// <param name="contentName">Content name of sound</param>
        /// <param name="alias">Key to play sound</param>
        public static void LoadSound(string contentName, string alias)
        {
            // Same shared content as LoadSoundInstance, so a name loaded in both ways ends up as
            // one asset held by both dictionaries.
            SoundEffect se = m_pCAudioRenderer.Game.Content.Load<SoundEffect>(s_sSoundAssetLocation + contentName);

            // On a duplicate alias the first SoundEffect is kept.
            if (!m_pCAudioRenderer.m_pSoundEffectDictionary.ContainsKey(alias))
                m_pCAudioRenderer.m_pSoundEffectDictionary.Add(alias, se);
        }

        /// <summary>
        /// Loads a wav music instance into the SoundEffect Dictionary for later player.
        /// </summary>
        /// <param name="contentName">Content name of sound</param>
        /// <param name="alias">Key to play sound</param>
        public static void LoadMusicInstance(string contentName, string alias)
        {
            // Loaded through Game.Content from the music folder, so these stay loaded for the life
            // of the game. Wav music played by PlayWavMusic is different: its private manager
            // unloads it on the next track.
            SoundEffect se = m_pCAudioRenderer.Game.Content.Load<SoundEffect>(s_sMusicAssetLocation + contentName);
            SoundEffectInstance sei = se.CreateInstance();

            if (!m_pCAudioRenderer.m_pMusicInstanceDictionary.ContainsKey(alias))
                m_pCAudioRenderer.m_pMusicInstanceDictionary.Add(alias, sei);
        }

        public static void CleanUpVoiceOverFiles()
        {
            // A voice-over that has stopped is released first, so its content is unloaded; one
            // that still plays or is paused keeps it.
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null && m_pCAudioRenderer.m_pVoiceOverInstance.State == SoundState.Stopped)
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Dispose();
                m_pCAudioRenderer.m_pVoiceOverInstance = null;
            }
            if (m_pCAudioRenderer.m_pVoiceOverInstance == null)
                m_pCAudioRenderer.m_pVoiceOversContentManager.Unload();
        }

        public static void LoadSong(string contentName, string alias)
        {
            // Songs also come from the shared Game.Content and the music folder. On a duplicate
            // alias the first Song is kept.
            Song song = m_pCAudioRenderer.Game.Content.Load<Song>(s_sMusicAssetLocation + contentName);

            if (!m_pCAudioRenderer.musicBank.ContainsKey(alias))
                m_pCAudioRenderer.musicBank.Add(alias, song);
        }

        /// <summary>
        /// Loads a spring of wav sounds for the game.
        /// </summary>
        public static void LoadSounds()
        {
            // loads sound effect instances

            /* Load a door that opens and shuts */
            LoadSoundInstance("Door.Opens.And.Shuts", "Door.Opens.And.Shuts");

            /* Light switch click */
            LoadSoundInstance("Light.Switch.Click", "Light.Switch.Click");

            // Each call passes the same string as content name and alias, so the alias used to
            // play a sound is its file name without a path.
            LoadSoundInstance("Kis.Kis", "Kis.Kis");

            /* Phone ring for hiding places */
            LoadSoundInstance("Old.Telephone.Ring", "Old.Telephone.Ring");

            LoadSoundInstance("Old.Telephone.Ring-Short", "Old.Telephone.Ring-Short");

            /* Loop engine for driving */
            LoadSoundInstance("Engine.In.Loop", "Engine.In.Loop");

            /* Load a shotgun being loaded and fired */
            LoadSoundInstance("Load.Shotgun.And.Fire", "Load.Shotgun.And.Fire");

             /* Load a shotgun butt for firing */
            LoadSoundInstance("Shotgun.Butt", "Shotgun.Butt");

            /* Falling to the floor sound */
            LoadSoundInstance("Fall.To.Floor", "Fall.To.Floor");

            /* play victory sound */
            LoadSoundInstance("Victory", "Victory");

            /* Load zipper going down and up */
            LoadSoundInstance("Zipper.Down", "Zipper.Down");
            LoadSoundInstance("Zipper.Up", "Zipper.Up");

            /* Cash register purchase */
            LoadSoundInstance("Cash.Register.Purchase", "Cash.Register.Purchase");

            /* Long Kiss */
            LoadSoundInstance("Long.Kiss", "Long.Kiss");

            /* Remote click */
            LoadSoundInstance("Remote.Click", "Remote.Click");

            /* play key flash transporter sound */
            LoadSoundInstance("Transporter", "Transporter");

            /* Load Alert sound */
            LoadSoundInstance("Alert", "Alert");

            /* Load baa sheep */
            LoadSoundInstance("Sheep.Baa", "Sheep.Baa");

            /* Load \To be continued */
            LoadSoundInstance("To.Be.Continued", "To.Be.Continued");

            /* Load camera shot */
            LoadSoundInstance("Camera.Shot", "Camera.Shot");

            /* King says purchase */
            LoadSoundInstance("King.Says.Purchase.TPK.3DD", "King.Says.Purchase.TPK.3DD");

            /* play fart sound */
            LoadSoundInstance("Fart", "Fart");

            /* cigarette */
            LoadSoundInstance("Cigarette.Lighter", "Cigarette.Lighter");

            /* play fireball */
            LoadSoundInstance("Fireball", "Fireball");

            /* play explosion */
            LoadSoundInstance("Explosion", "Explosion");

            /* play 9mm sound */
            LoadSoundInstance("9MM.Triple.Shot", "9MM.Triple.Shot");

            /* Load electricity sound */
            LoadSoundInstance("Electricity", "Electricity");
            
            /* Load other voice overs */
            LoadSoundInstance("Derp.Says.Locked", "Derp.Says.Locked");

            /* Load karate swooshing sounds */
            LoadSoundInstance("Karate.1", "Karate.1");
            // Each numbered variant has its own instance. Different variants can therefore sound
            // at once, while one variant cannot overlap itself.
            LoadSoundInstance("Karate.2", "Karate.2");
            LoadSoundInstance("Karate.3", "Karate.3");
            LoadSoundInstance("Karate.4", "Karate.4");

            /* Load cell door slider sound */
            LoadSoundInstance("Cell.Door.Opening", "Cell.Door.Opening");

            /* Chug, chug, chug */
            LoadSoundInstance("Chug", "Chug");

            /* Medical Cabinet Opening & Closing */
            LoadSoundInstance("Medical.Cabinet.Opening", "Medical.Cabinet.Opening");
            LoadSoundInstance("Medical.Cabinet.Closing", "Medical.Cabinet.Closing");

            /* Cuckoo clock */
            LoadSoundInstance("Cuckoo.Clock.Chime", "Cuckoo.Clock.Chime");

            /* Women walking in heels */
            LoadSoundInstance("Women.Walking.In.Heels", "Women.Walking.In.Heels");

            /* Remove screw from metal */
            LoadSoundInstance("Remove.Screw", "Remove.Screw");

            /* Take vent cover off */
            LoadSoundInstance("Removing.Vent", "Removing.Vent");

            /* Vent Crawl Sound */
            LoadSoundInstance("Vent.Crawling", "Vent.Crawling");

            /* Man screaming */
            LoadSoundInstance("Scream.Of.Anguish", "Scream.Of.Anguish");

            /* Sword slash swoosh sound */
            LoadSoundInstance("Swoosh", "Swoosh");

            LoadSoundInstance("Suspence", "Suspence");

            /* Projector Real */
            LoadSoundInstance("Projector.Running", "Projector.Running");

            /* Safe Sound */
            LoadSoundInstance("Safe.Opening", "Safe.Opening");

            /* Gavel Hitting */
            LoadSoundInstance("Gavel.Hitting", "Gavel.Hitting");

            /* Falling Impact */
            LoadSoundInstance("Falling.Impact", "Falling.Impact");

            /* Walking in boots */
            LoadSoundInstance("Man.Walking.In.Boots", "Man.Walking.In.Boots");

            /* Scissors snip */
            LoadSoundInstance("Scissors.Snip", "Scissors.Snip");

            /* Toilet Tank Lid Remove */
            LoadSoundInstance("Toilet.Tank-Remove.Lid", "Toilet.Tank-Remove.Lid");

            /* Toilet Tank Lid Replace */
            LoadSoundInstance("Toilet.Tank-Replace.Lid", "Toilet.Tank-Replace.Lid");

            /* Toilet Flushing */
            LoadSoundInstance("Toilet.Flushing", "Toilet.Flushing");

            /* Key card swipe */
            LoadSoundInstance("Key.Card.Swipe", "Key.Card.Swipe");

            /* Beeping */
            LoadSoundInstance("Beep", "Beep");

            /* Sliding door opening */
            LoadSoundInstance("Sliding.Door.Opening", "Sliding.Door.Opening");

            /* Light a match */
            LoadSoundInstance("Match.Lighting", "Match.Lighting");

            /* Door, Door, Unlock Door */
            LoadSoundInstance("Unlock.Door", "Unlock.Door");

            /* Slide */
            LoadSoundInstance("Slide", "Slide");

            /* Alarm Code Rejected */
            LoadSoundInstance("Alarm.Code.Rejected", "Alarm.Code.Rejected");

            /* Insert Coin */
            LoadSoundInstance("Insert.Coin", "Insert.Coin");

            /* Kicking Metal Can */
            LoadSoundInstance("Kicking.Metal.Can", "Kicking.Metal.Can");

            /* Hammering */
            LoadSoundInstance("Hammering", "Hammering");

            /* Telephone Busy */
            LoadSoundInstance("Telephone.Busy", "Telephone.Busy");

            /* Telephone Out Of Service */
            LoadSoundInstance("Telephone.Out.Of.Service", "Telephone.Out.Of.Service");

            /* TV.Static */
            LoadSoundInstance("TV.Static", "TV.Static");

            /* Clipping */
            LoadSoundInstance("Clipping.Sound", "Clipping.Sound");

            /* Sword Whoosh In loop */
            LoadSoundInstance("Whoosh.In.Loop", "Whoosh.In.Loop");

            /* Foot scuffming */
            LoadSoundInstance("Scuffing", "Scuffing");

            /* Toy Trumpet */
            LoadSoundInstance("Toy.Trumpet", "Toy.Trumpet");

            /* Alert.For.Correct */
            LoadSoundInstance("Alert.For.Correct", "Alert.For.Correct");

            /* Buzzer */
            LoadSoundInstance("Buzzer", "Buzzer");

            LoadSoundInstance("Answering.Machine.Beep", "Answering.Machine.Beep");

            LoadSoundInstance("Answering.Machine.Message.Clunk", "Answering.Machine.Message.Clunk");

            LoadSoundInstance("Answering.Machine.End.Of.Message", "Answering.Machine.End.Of.Message");

            LoadSoundInstance("UZI.Fire", "UZI.Fire");

            LoadSoundInstance("Water.Pouring", "Water.Pouring");

            LoadSoundInstance("Shotgun.Fire", "Shotgun.Fire");

            /* Element sounds */
            LoadSoundInstance("Bottle.Smash", "Bottle.Smash");

            LoadSoundInstance("Elevator.Doors", "Elevator.Doors");

            LoadSoundInstance("Smoke.Bomb", "Smoke.Bomb");

            LoadSoundInstance("Eating", "Eating");

            LoadSoundInstance("Sniper.Shot", "Sniper.Shot");

            LoadSoundInstance("Splat", "Splat");

            LoadSoundInstance("Shotgun.Unload", "Shotgun.Unload");

            LoadSoundInstance("Kill.Derp", "Kill.Derp");

            LoadSoundInstance("Hang.Up", "Hang.Up");

            LoadSoundInstance("Bus.Door.Opening", "Bus.Door.Opening");

            LoadSoundInstance("Suitcase.Opening", "Suitcase.Opening");

            LoadSoundInstance("Water.In.Loop", "Water.In.Loop");

            // Load non platform specific sound effect instances
            /* Load baa */
            LoadSound("Sheep.Baa", "Sheep.Baa");

            // From here sounds go into the SoundEffect dictionary for PlaySound(string). Names
            // already loaded above, such as "Shotgun.Fire", reuse the cached asset, so the same
            // sound is available both as an instance and as fire-and-forget.
            LoadSound("Beer.Bottle.Open", "Beer.Bottle.Open");

            LoadSound("Footstep", "Footstep");

            LoadSound("Ladder.Step", "Ladder.Step");

            LoadSound("Shotgun.Fire", "Shotgun.Fire");

            /* Element sounds */
            LoadSound("Bottle.Smash", "Bottle.Smash");

            /* Load all different punch sounds */
            LoadSound("Karate.1", "Karate.1");
            LoadSound("Karate.2", "Karate.2");
            LoadSound("Karate.3", "Karate.3");
            LoadSound("Karate.4", "Karate.4");

            /* Load keypad tones */
            LoadSound("Keypad.Tone", "Keypad.Tone");

            /* Safe Dial */
            LoadSound("Safe.Dial.Turning", "Safe.Dial.Turning");

            /* Bullet Impacts Metal */
            LoadSound("Bullet.Impacts.Metal", "Bullet.Impacts.Metal");

            /* Alert Derp, hurry up! */
            LoadSound("Alert", "Alert");

            LoadSound("Beep", "Beep");

            /* Load alarm rejected and accepted sounds */
            LoadSound("Alarm.Code.Accepted", "Alarm.Code.Accepted");
            LoadSound("Alarm.Code.Rejected", "Alarm.Code.Rejected");

            /* Falling to the floor sound */
            LoadSound("Fall.To.Floor", "Fall.To.Floor");

            /* Man screaming */
            LoadSound("Scream.Of.Anguish", "Scream.Of.Anguish");

            LoadSound("Vikki.Says.Skank", "Vikki.Says.Skank");

            LoadSound("Vikki.Says.Fruit.Cake", "Vikki.Says.Fruit.Cake");

            LoadSound("Vikki.Says.Dumbass", "Vikki.Says.Dumbass");

            /* Load Alert.For.Correct sound */
            LoadSound("Alert.For.Correct", "Alert.For.Correct");

            LoadSound("Buzzer", "Buzzer");

            LoadSound("Brake", "Brake");
        }

        public static void LoadSong()
        {
        }
        #endregion

        /// <summary>
        /// Obtain a sound effect instance named by index 
        /// </summary>
        public SoundEffectInstance this[string soundName]
        {
            // Reads the singleton's dictionary rather than this object's. That is the same
            // dictionary, because Initialize creates the only instance.
            get
            {
                // An unknown name returns null here, while the Play methods throw on an unknown
                // name.
                if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
                    return m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName];
                else
                    return null;
            }
        }


        #region Play Methods

        public static void PlayXactMusic(string sTrackName, float fMusicVolume)
        {
            // Clearing Length and appending reuses the buffer. The name is recorded before the cue
            // is fetched, so IsMusicPlaying can match it once the cue plays.
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Append(sTrackName);

            // The category is fetched again on each call instead of using the one cached in
            // Initialize.
            m_pCAudioRenderer.m_pMusicAudioCategory = m_pCAudioRenderer.m_pCAudioComponent.GetAudioCategory("Music");
            // The caller's volume is scaled by 0.01, so 75 becomes 0.75 on the category.
            m_pCAudioRenderer.m_pMusicAudioCategory.SetVolume(fMusicVolume * 0.01f);

            // Each call stops and disposes the last cue before it fetches a new one, so only one
            // track plays, and stop, pause and resume act on it.
            if (m_pCAudioRenderer.m_pMusicCue != null)
            {
                // The old cue is stopped immediately before it is disposed, so it cannot keep
                // sounding once released.
                StopXactMusic();
                m_pCAudioRenderer.m_pMusicCue.Dispose();
            }
            // A fresh cue is fetched on every call, because an XACT Cue object can be played only
            // once.
            m_pCAudioRenderer.m_pMusicCue = m_pCAudioRenderer.m_pCAudioComponent.GetCue(sTrackName);
            m_pCAudioRenderer.m_pMusicCue.Play();
        }

        /// <summary>
        /// Only records the flag. Playback is not changed here.
        /// </summary>
        public static void EnableMusic(bool bEnable)
        {
            m_pCAudioRenderer.m_bMusicEnabled = bEnable;
        }

        public static bool IsMusicEnabled()
        {
            return m_pCAudioRenderer.m_bMusicEnabled;
        }

        /// <summary>
        /// Fire-and-forget play of the shared SoundEffect, with no loop or volume control. An
        /// unknown alias throws.
        /// </summary>
        public static void PlaySound(string soundName)
        {
            if (m_pCAudioRenderer.m_pSoundEffectDictionary.ContainsKey(soundName))
            {
                // Overlapping calls with the same name each start their own voice.
                m_pCAudioRenderer.m_pSoundEffectDictionary[soundName].Play();
            }
            else
                throw new Exception("Error: Unable to PlaySound = " + soundName);
        }

        /// <summary>
        /// The volume is on a 0 to 100 scale, so 40 becomes 0.4. The track comes from the music
        /// folder through the private music ContentManager.
        /// </summary>
        public static void PlayWavMusic(string sSoundName, bool bIsLooped, float fVolume)
        {
           
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Append(sSoundName);

            // When a previous track exists, it is stopped, disposed and cleared before its content
            // is unloaded.
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                m_pCAudioRenderer.m_pMusicInstance.Stop();
                m_pCAudioRenderer.m_pMusicInstance.Dispose();
                m_pCAudioRenderer.m_pMusicInstance = null;

                // Unload disposes the previous track's SoundEffect. The manager is then disposed
                // and replaced with a new one rooted at "Content".
                m_pCAudioRenderer.m_pMusicContentManager.Unload();
                m_pCAudioRenderer.m_pMusicContentManager.Dispose();
                m_pCAudioRenderer.m_pMusicContentManager = null;

                m_pCAudioRenderer.m_pMusicContentManager = new ContentManager(m_pCAudioRenderer.Game.Services, "Content");

                // The new track loads through the fresh manager, so the next switch unloads only
                // this track.
                SoundEffect se = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = se.CreateInstance();

                // A new instance starts unlooped, so looping is only ever switched on. Passing
                // false leaves it off.
                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                {
                    if (bIsLooped)
                        m_pCAudioRenderer.m_pMusicInstance.IsLooped = bIsLooped;
                }
               
                // Example: fVolume 60 gives an instance volume of 0.6.
                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;
                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
            else
            {
                // This branch runs only until wav music first plays, because the instance is set
                // back to null only in the branch above, just before it is reassigned.
                SoundEffect se = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = se.CreateInstance();

                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                {
                    if (bIsLooped)
                        m_pCAudioRenderer.m_pMusicInstance.IsLooped = bIsLooped;
                }

                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;

                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
        }

        /// <summary>
        /// Same steps as the overload above, but the track always loops.
        /// </summary>
        public static void PlayWavMusic(string sSoundName, float fVolume)
        {
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
            m_pCAudioRenderer.m_sbMusicTrackPlaying.Append(sSoundName);
            
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                m_pCAudioRenderer.m_pMusicInstance.Stop();
                m_pCAudioRenderer.m_pMusicInstance.Dispose();
                m_pCAudioRenderer.m_pMusicInstance = null;

                m_pCAudioRenderer.m_pMusicContentManager.Unload();
                m_pCAudioRenderer.m_pMusicContentManager.Dispose();
                m_pCAudioRenderer.m_pMusicContentManager = null;

                m_pCAudioRenderer.m_pMusicContentManager = new ContentManager(m_pCAudioRenderer.Game.Services, "Content");

                SoundEffect se = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = se.CreateInstance();

                // Looping is forced on whatever the caller wants, since this overload has no loop
                // parameter.
                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                    m_pCAudioRenderer.m_pMusicInstance.IsLooped = true;

                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;
                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
            else
            {
                SoundEffect se = m_pCAudioRenderer.m_pMusicContentManager.Load<SoundEffect>(s_sMusicAssetLocation + sSoundName);
                m_pCAudioRenderer.m_pMusicInstance = se.CreateInstance();

                if (!m_pCAudioRenderer.m_pMusicInstance.IsLooped)
                    m_pCAudioRenderer.m_pMusicInstance.IsLooped = true;

                m_pCAudioRenderer.m_pMusicInstance.Volume = fVolume * 0.01f;
                m_pCAudioRenderer.m_pMusicInstance.Play();
            }
        }

        /// <summary>
        /// Stops only when the named track is the current one and is playing. A paused track, or a
        /// different name, leaves everything as it is.
        /// </summary>
        public static void StopWavMusic(string sSoundName)
        {
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                if(m_pCAudioRenderer.m_sbMusicTrackPlaying.ToString() == sSoundName)
                {
                    if (m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Playing)
                    {
                        // Clearing the name makes IsMusicPlaying report false for this track from
                        // now on.
                        m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
                        m_pCAudioRenderer.m_pMusicInstance.Stop();

                        // Spins without yielding until the instance reports Stopped, so the method
                        // returns only after the state has changed.
                        do
                        {

                        } while (m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Stopped);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the current wav track whatever its name or state, then waits in the same way for
        /// Stopped.
        /// </summary>
        public static void StopWavMusic()
        {
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                m_pCAudioRenderer.m_sbMusicTrackPlaying.Length = 0;
                m_pCAudioRenderer.m_pMusicInstance.Stop();

                do
                {

                } while (m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Stopped);
            }
        }

        /// <summary>
        /// Needs PlayXactMusic to have set a cue first; while the cue is null, this throws. The
        /// stop is immediate, not faded out.
        /// </summary>
        public static void StopXactMusic()
        {
            m_pCAudioRenderer.m_pMusicCue.Stop(AudioStopOptions.Immediate);
        }

        /// <summary>
        /// Only one voice-over exists at a time: a new one stops and disposes the previous one
        /// first. The volume is used as given, with no 0.01 scaling, so callers pass 0 to 1.
        /// </summary>
        public static void PlayVoiceOver(string sSoundName, float fVolume)
        {
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null)
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Stop();
                m_pCAudioRenderer.m_pVoiceOverInstance.Dispose();
                m_pCAudioRenderer.m_pVoiceOverInstance = null;
                // Unload disposes the previous voice-over asset. The manager is then replaced with
                // a new one rooted at "Content".
                m_pCAudioRenderer.m_pVoiceOversContentManager.Unload();

                m_pCAudioRenderer.m_pVoiceOversContentManager = new ContentManager(m_pCAudioRenderer.Game.Services, "Content");

                // The voice-over loads through the current voice-over manager, so
                // CleanUpVoiceOverFiles or the next voice-over can unload it.
                SoundEffect se = m_pCAudioRenderer.m_pVoiceOversContentManager.Load<SoundEffect>(s_sVoiceOverAssetLocation 
                    + sSoundName);
                m_pCAudioRenderer.m_pVoiceOverInstance = se.CreateInstance();
                // Unlike music, this takes fVolume directly, so 0.8 plays at 0.8.
                m_pCAudioRenderer.m_pVoiceOverInstance.Volume = fVolume;
                m_pCAudioRenderer.m_pVoiceOverInstance.Play();
            }
            else
            {
                // Here no voice-over is held, so the existing manager is reused without unloading.
                SoundEffect se = m_pCAudioRenderer.m_pVoiceOversContentManager.Load<SoundEffect>(s_sVoiceOverAssetLocation 
                    + sSoundName);
                m_pCAudioRenderer.m_pVoiceOverInstance = se.CreateInstance();
                m_pCAudioRenderer.m_pVoiceOverInstance.Volume = fVolume;
                m_pCAudioRenderer.m_pVoiceOverInstance.Play();
            }
        }

        /// <summary>
        /// Pauses only a voice-over that is playing. When none exists, or it is stopped, nothing
        /// happens.
        /// </summary>
        public static void PauseVoiceOver()
        {
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null)
            {
                if (m_pCAudioRenderer.m_pVoiceOverInstance.State == SoundState.Playing)
                {
                    m_pCAudioRenderer.m_pVoiceOverInstance.Pause();
                }
            }
        }

        /// <summary>
        /// Pauses only a wav track that is playing, then spins until the state reads Paused.
        /// </summary>
        public static void PauseWavMusic()
        {
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                if (m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Playing)
                {
                    m_pCAudioRenderer.m_pMusicInstance.Pause();

                    do
                    {

                    } while (m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Paused);
                }
            }
        }

        /// <summary>
        /// Needs a cue from PlayXactMusic, like StopXactMusic.
        /// </summary>
        public static void PauseXactMusic()
        {
            m_pCAudioRenderer.m_pMusicCue.Pause();
        }

        /// <summary>
        /// Resumes only a paused wav track, then spins until the state reads Playing.
        /// </summary>
        public static void ResumeWavMusic()
        {
            if (m_pCAudioRenderer.m_pMusicInstance != null)
            {
                if (m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Paused)
                {
                    m_pCAudioRenderer.m_pMusicInstance.Resume();

                    do
                    {

                    } while (m_pCAudioRenderer.m_pMusicInstance.State != SoundState.Playing);
                }
            }
        }

        /// <summary>
        /// Needs a cue from PlayXactMusic.
        /// </summary>
        public static void ResumeXactMusic()
        {
            m_pCAudioRenderer.m_pMusicCue.Resume();
        }

        /// <summary>
        /// Resumes only a paused voice-over. A stopped one is left stopped.
        /// </summary>
        public static void ResumeVoiceOver()
        {
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null)
            {
                if (m_pCAudioRenderer.m_pVoiceOverInstance.State == SoundState.Paused)
                {
                    m_pCAudioRenderer.m_pVoiceOverInstance.Resume();
                }
            }
        }

        public static void StopVoiceOver()
        {
            // The instance is stopped but kept; CleanUpVoiceOverFiles releases it and unloads
            // its content.
            if (m_pCAudioRenderer.m_pVoiceOverInstance != null)
            {
                m_pCAudioRenderer.m_pVoiceOverInstance.Stop();
            }
        }

        /// <summary>
        /// Play a sound instance
        /// </summary>
        public static void PlaySoundInstance(string soundName, bool isLooped, float volume)
        {
            // The loop flag is written only when it differs. Volume is set on every call and is
            // used as given, in the 0 to 1 range. An unknown alias throws.
            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
            {
                if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped != isLooped)
                    m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped = isLooped;

                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Volume = volume;

                // Play acts on the alias's single stored instance, so every call reuses that same
                // object.
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Play();
            }
            else
                throw new Exception("Error: Unable to PlaySoundInstance = " + soundName);
        }

        /// <summary>
        /// Play a sound instance
        /// </summary>
        public static void PlaySound(string soundName, bool isLooped, float volume)
        {
            // Same steps and same dictionary as PlaySoundInstance. Only the text of the exception
            // differs.
            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
            {
                if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped != isLooped)
                    m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].IsLooped = isLooped;

                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Volume = volume;
                
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Play();
            }
            else
                throw new Exception("Error: Unable to PlaySound = " + soundName);
        }

        /// <summary>
        /// The bImmediate argument is not read. An unknown name is silently ignored, unlike in the
        /// Play methods, which throw.
        /// </summary>
        public static void StopSound(string soundName, bool bImmediate)
        {
            // Acts only on the instance dictionary. Fire-and-forget sounds from PlaySound(string)
            // cannot be stopped here.
            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(soundName))
                m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[soundName].Stop();
        }

        /// <summary>
        /// Unknown names and paused or stopped instances all report false. Only the Playing state
        /// counts.
        /// </summary>
        public static bool IsSoundPlaying(string sSoundName)
        {
            bool bPlaying = false;

            if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.ContainsKey(sSoundName))
            {
                if (m_pCAudioRenderer.m_pSoundEffectInstanceDictionary[sSoundName].State == SoundState.Playing)
                    bPlaying = true;
            }
            return bPlaying;
        }

        /// <summary>
        /// A name that differs from the recorded track gives false before any state is checked.
        /// After either Stop method clears the name, every query gives false.
        /// </summary>
        public static bool IsMusicPlaying(string sSoundName)
        {
            bool bPlaying = false;

            if (m_pCAudioRenderer.m_sbMusicTrackPlaying.ToString() == sSoundName)
            {
                // The XACT cue and the wav music instance share the name buffer, so either one
                // playing counts.
                if (m_pCAudioRenderer.m_pMusicCue != null && m_pCAudioRenderer.m_pMusicCue.IsPlaying)
                    bPlaying = true;
                // For example, after PlayWavMusic("X", 50) and while X plays, IsMusicPlaying("X")
                // is true, but IsMusicPlaying("Y") is false.
                if (m_pCAudioRenderer.m_pMusicInstance != null && m_pCAudioRenderer.m_pMusicInstance.State == SoundState.Playing)
                    bPlaying = true;
            }
            return bPlaying;
        }

        public static void StopSounds()
        {
            // Stops every stored instance that is not already stopped. Music, voice-overs and
            // fire-and-forget sounds are not touched.
            foreach (SoundEffectInstance inst in m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.Values)
            {
                if (inst.State != SoundState.Stopped)
                    inst.Stop();
            }
        }

        /// <summary>
        /// True pauses each playing instance; false resumes each paused one. Instances in any other
        /// state are skipped.
        /// </summary>
        public static void PauseSounds(bool bPause)
        {
            foreach (SoundEffectInstance inst in m_pCAudioRenderer.m_pSoundEffectInstanceDictionary.Values)
            {
                if ((!bPause) && (inst.State == SoundState.Paused))
                    inst.Resume();
                else if ((bPause) && (inst.State == SoundState.Playing))
                    inst.Pause();
            }
        }

        /// <summary>
        /// An unknown alias is ignored without an exception. Any current song is stopped before the
        /// new one starts.
        /// </summary>
        public static void PlaySong(string musicSoundName)
        {
            if (m_pCAudioRenderer.musicBank.ContainsKey(musicSoundName))
            {
                if (MediaPlayer.State != MediaState.Stopped)
                    MediaPlayer.Stop();

                // Repeat is set on every call, so each song started here loops.
                MediaPlayer.IsRepeating = true;

                MediaPlayer.Play(m_pCAudioRenderer.musicBank[musicSoundName]);
            }
        }

        /// <summary>
        /// Stops MediaPlayer only if it is not already stopped. XACT and wav music are not touched.
        /// </summary>
        public static void StopSong()
        {
            if (MediaPlayer.State != MediaState.Stopped)
                MediaPlayer.Stop();
        }
        #endregion

        /// <summary>
        /// Runs when the game is being disposed of
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Wrapped in try/finally so that base.Dispose runs even if disposing an asset throws.
            try
            {
                if (disposing)
                {
                    // Every instance is disposed before its dictionary is cleared, so none is left
                    // holding an audio voice.
                    foreach (System.Collections.Generic.KeyValuePair<string, SoundEffectInstance> keyvalue in m_pSoundEffectInstanceDictionary)
                        keyvalue.Value.Dispose();

                    /* sound effect instances */
                    m_pSoundEffectInstanceDictionary.Clear();
                    // After this the dictionaries are null, so the static methods must not be
                    // called once the renderer is disposed.
                    m_pSoundEffectInstanceDictionary = null;

                    // These SoundEffects came from Game.Content and are disposed here directly.
                    foreach (System.Collections.Generic.KeyValuePair<string, SoundEffect> keyvalue in m_pSoundEffectDictionary)
                        keyvalue.Value.Dispose();

                    /* sound effects */
                    m_pSoundEffectDictionary.Clear();
                    m_pSoundEffectDictionary = null;

                    foreach (System.Collections.Generic.KeyValuePair<string, SoundEffectInstance> keyvalue in m_pMusicInstanceDictionary)
                        keyvalue.Value.Dispose();

                    /* music sound effect instances */
                    m_pMusicInstanceDictionary.Clear();
                    m_pMusicInstanceDictionary = null;

                    /* current music, voice-over and cue, and their content */
                    if (m_pMusicInstance != null)
                        m_pMusicInstance.Dispose();
                    if (m_pVoiceOverInstance != null)
                        m_pVoiceOverInstance.Dispose();
                    if (m_pMusicCue != null)
                        m_pMusicCue.Dispose();
                    // Disposing the private managers releases the wav music and voice-over assets
                    // they still hold.
                    m_pMusicContentManager.Dispose();
                    m_pVoiceOversContentManager.Dispose();
                }
            }
            finally
            {
                // The base component disposal always runs, whether or not disposing is true.
                base.Dispose(disposing);
            }
        }
    }

}
