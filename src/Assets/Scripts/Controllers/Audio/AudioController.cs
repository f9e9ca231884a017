using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.FrameManager;
using UnityEngine;

namespace Assets.Scripts.Controllers.Audio
{
    /// <summary>
    /// Plays the game's music, ambients and sounds. A sound set is {resource path, clip name}. Each
    /// sound plays on its own AudioSource, on an object named after the clip under the object of
    /// its channel; the controller object lives for the whole game.
    /// </summary>
    public class AudioController : MonoBehaviour
    {
        public enum ChannelTypeE
        {
            Music,
            Effects,
            Volume1,
            Cutscene,
            CutsceneSfx,
            CutsceneAmbient
        }

        // Music
        public string[] M_MAIN_THEME_BASS2 = { "Audio/Music/MainThemeBass2", "MainThemeBass2" };
        public string[] M_THE_GOON_SQUAD_LEVEL = { "Audio/Music/TheGoonSquad_Level", "TheGoonSquad_Level" };
        public string[] M_RETRO_VIDEOGAME = { "Audio/Music/RetroVideogame", "RetroVideogame" };
        public string[] M_NEON_COBRA = { "Audio/Music/NeonCobra", "NeonCobra" };
        public string[] M_COME_ON_BABY = { "Audio/Music/ComeOnBaby", "ComeOnBaby" };
        public string[] M_MY_FUTURE_BROKEN_HEART = { "Audio/Music/MyFutureBrokenHeart", "MyFutureBrokenHeart" };
        public string[] M_PAID_TO_PARTY = { "Audio/Music/PaidToParty", "PaidToParty" };
        public string[] M_PURE_DANCE = { "Audio/Music/PureDance", "PureDance" };
        public string[] M_IN_THE_LIGHT = { "Audio/Music/InTheLight", "InTheLight" };
        public string[] M_THE_NEW_VIBE = { "Audio/Music/TheNewVibe", "TheNewVibe" };
        public string[] M_AFTERPARTY = { "Audio/Music/Afterparty", "Afterparty" };
        public string[] M_SCARY_SHADOWS = { "Audio/Music/ScaryShadows", "ScaryShadows" };
        public string[] M_TELE_BYTES = { "Audio/Music/TeleBytes", "TeleBytes" };
        public string[] M_BACK_IN_FASHION = { "Audio/Music/BackInFashion", "BackInFashion" };
        public string[] M_HEX_FILES = { "Audio/Music/HexFiles", "HexFiles" };
        public string[] M_KICK_ASS = { "Audio/Music/KickAss", "KickAss" };
        public string[] M_PSYCHO = { "Audio/Music/Psycho", "Psycho" };

        // Ambients
        public string[] A_RAIN = { "Audio/Ambients/amb_rain", "amb_rain" };
        public string[] A_SEA = { "Audio/Ambients/amb_sea", "amb_sea" };
        public string[] A_OPEN_AIR = { "Audio/Ambients/amb_open_air", "amb_open_air" };

        // Sounds
        public string[] S_BROKEN_GLASS = { "Audio/Sound/broken_glass", "broken_glass" };
        public string[] S_DOOR_CLOSED = { "Audio/Sound/door_closed", "door_closed" };
        public string[] S_DOOR_OPEN = { "Audio/Sound/door_open", "door_open" };
        public string[] S_WOMAN_SCREAM = { "Audio/Sound/woman_scream", "woman_scream" };
        public string[] S_HEART = { "Audio/Sound/heart", "heart" };
        public string[] S_BRAKE_CAR = { "Audio/Sound/brake_car", "brake_car" };
        public string[] S_BIKER_1 = { "Audio/Sound/biker_1", "biker_1" };
        public string[] S_POLICE_ARRIVE = { "Audio/Sound/police_arrive", "police_arrive" };
        public string[] S_KNIFE_KILL = { "Audio/Sound/knife_kill", "knife_kill" };
        public string[] S_KNIFE_ROPE = { "Audio/Sound/knife_rope", "knife_rope" };
        public string[] S_AMBULANCE = { "Audio/Sound/ambulance", "ambulance" };
        public string[] S_CLOCK_SIGNAL = { "Audio/Sound/clock_signal", "clock_signal" };
        public string[] S_LOUD_DOOR = { "Audio/Sound/loud_door", "loud_door" };
        public string[] S_CAR_STREET = { "Audio/Sound/car_street", "car_street" };
        public string[] S_CAR_DOOR_ENGINE_START = { "Audio/Sound/car_door_engine_start", "car_door_engine_start" };
        public string[] S_NPCHIT = { "Audio/Sound/npc_hit", "npc_hit" };
        public string[] S_PHONE = { "Audio/Sound/phone", "phone" };
        public string[] S_MACHINE_GUN = { "Audio/Sound/machine_gun", "machine_gun" };
        public string[] S_TAKE_BODY = { "Audio/Sound/take_body", "take_body" };
        public string[] S_PUT_BODY = { "Audio/Sound/put_body", "put_body" };
        public string[] S_WALK_WATER = { "Audio/Sound/walk_water", "walk_water" };
        public string[] S_MAN_SCREAM_2 = { "Audio/Sound/man_scream_2", "man_scream_2" };
        public string[] S_MAN_SCREAM_11 = { "Audio/Sound/man_scream_11", "man_scream_11" };
        public string[] S_MAN_SCREAM_15 = { "Audio/Sound/man_scream_15", "man_scream_15" };
        public string[] S_WOMAN_SCREAM_1 = { "Audio/Sound/woman_scream_1", "woman_scream_1" };
        public string[] S_WOMAN_SCREAM_3 = { "Audio/Sound/woman_scream_3", "woman_scream_3" };
        public string[] S_WOMAN_SCREAM_5 = { "Audio/Sound/woman_scream_5", "woman_scream_5" };
        public string[] S_BURNING_MAN = { "Audio/Sound/burning_man", "burning_man" };
        public string[] S_BURNING_WOMAN = { "Audio/Sound/burning_woman", "burning_woman" };
        public string[] S_MAN_FALL = { "Audio/Sound/man_fall", "man_fall" };
        public string[] S_WOMAN_FALL = { "Audio/Sound/woman_fall", "woman_fall" };
        public string[] S_LETTERFALL = { "Audio/Sound/letterfall", "letterfall" };

        /// <summary>
        /// The loudness of the sound effects, 0..1, before the player's volume option.
        /// </summary>
        public float SoundVolume = 1f;

        /// <summary>
        /// Volume change per fixed frame of a fade: a full fade takes 50 frames, 1 s at 0.02 s.
        /// </summary>
        private const float FADE_STEP = 0.02f;

        private class Fade
        {
            public float Target;
            public float Step;
            public bool Pause;
        }

        private static AudioController _instance;

        private readonly Dictionary<string, AudioSource> _sources = new Dictionary<string, AudioSource>();
        private readonly Dictionary<AudioSource, Fade> _fades = new Dictionary<AudioSource, Fade>();

        public static AudioController Instance
        {
            get
            {
                if (_instance == null)
                {
                    var go = new GameObject("AudioController");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<AudioController>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The object that holds the sound objects; a sound placed under a scene object is moved
        /// back here before that object is destroyed, so it plays on.
        /// </summary>
        public static GameObject GetAudioContainer()
        {
            return Instance.gameObject;
        }

        /// <summary>
        /// Starts the sound from its beginning on the channel. With fadeIn its volume rises from 0
        /// to full; otherwise it plays at full volume. With keepPlaying a sound of that clip name
        /// that is already playing goes on as it is. A set without a clip name plays nothing.
        /// </summary>
        public void PlayAudio(string[] set, ChannelTypeE channel = ChannelTypeE.Effects, bool loop = false,
            bool fadeIn = false, bool keepPlaying = false)
        {
            if (set.Length < 2 || string.IsNullOrEmpty(set[1]))
            {
                Debug.LogWarning("No sound to play");
                return;
            }

            var source = GetSource(set[1]);
            if (keepPlaying && source != null && source.isPlaying)
                return;
            if (source == null)
            {
                var go = new GameObject(set[1]);
                source = go.AddComponent<AudioSource>();
                _sources[set[1]] = source;
            }
            source.transform.SetParent(GetChannel(channel), false);

            // Audio files are art and may be missing; the source then plays without a clip.
            source.clip = Resources.Load<AudioClip>(set[0]);
            source.loop = loop;
            _fades.Remove(source);
            source.volume = fadeIn ? 0f : 1f;
            source.Play();

            if (fadeIn)
                StartFade(source, 1f, FADE_STEP, false);
        }

        /// <summary>
        /// Places the sound at position: heard in full within minDistance of the listener and
        /// fading out to silence at maxDistance. With a parent the sound object moves with it. A
        /// sound that has not been played, or a set without a clip name, is left alone.
        /// </summary>
        public void SetSoundProps(string[] set, Vector3 position, float maxDistance = 100f, float minDistance = 50f,
            GameObject parent = null)
        {
            var source = GetSource(set.Length < 2 ? null : set[1]);
            if (source == null)
                return;

            source.maxDistance = maxDistance;
            source.minDistance = minDistance;
            if (parent != null)
                source.transform.SetParent(parent.transform, true);
            source.transform.position = position;
        }

        /// <summary>
        /// Plays the sound once at position with the given volume.
        /// </summary>
        public void PlayInstantAudio(string[] set, Vector3 position, float volume)
        {
            PlayAudio(set);
            SetSoundProps(set, position);
            if (set.Length >= 2)
                SetAudioVolume(volume, set[1]);
        }

        /// <summary>
        /// Sets the volume of the sound with that clip name, ending any fade of it.
        /// </summary>
        public void SetAudioVolume(float volume, string name)
        {
            var source = GetSource(name);
            if (source == null)
                return;

            _fades.Remove(source);
            source.volume = volume;
        }

        public void PauseAudio(string[] set)
        {
            var source = GetSource(set[1]);
            if (source == null)
                return;

            _fades.Remove(source);
            source.Pause();
        }

        public void StopAudio(string[] set)
        {
            var source = GetSource(set[1]);
            if (source == null)
                return;

            _fades.Remove(source);
            source.Stop();
        }

        /// <summary>
        /// Lowers the sound's volume by step each fixed frame down to 0, then stops it, or pauses
        /// it when pause is set.
        /// </summary>
        public void FadeOutChannel(string[] set, bool pause, float step = FADE_STEP)
        {
            var source = GetSource(set[1]);
            if (source == null || !source.isPlaying)
                return;

            StartFade(source, 0f, step, pause);
        }

        public void StopAllAudio()
        {
            _fades.Clear();
            foreach (var source in _sources.Values.Where(s => s != null))
                source.Stop();
        }

        /// <summary>
        /// Stops every sound and removes the sound objects.
        /// </summary>
        public void ResetController()
        {
            StopAllAudio();
            foreach (var source in _sources.Values.Where(s => s != null))
                Destroy(source.gameObject);
            _sources.Clear();
        }

        private AudioSource GetSource(string name)
        {
            AudioSource source;
            if (name == null || !_sources.TryGetValue(name, out source) || source == null)
                return null;
            return source;
        }

        private Transform GetChannel(ChannelTypeE channel)
        {
            var found = transform.Find(channel.ToString());
            if (found != null)
                return found;

            var go = new GameObject(channel.ToString());
            go.transform.SetParent(transform, false);
            return go.transform;
        }

        private void StartFade(AudioSource source, float target, float step, bool pause)
        {
            _fades[source] = new Fade { Target = target, Step = step, Pause = pause };
            FrameCreator.AddFixed(ProcessFades);
        }

        private void ProcessFades()
        {
            foreach (var pair in _fades.ToList())
            {
                var source = pair.Key;
                var fade = pair.Value;
                if (source == null)
                {
                    _fades.Remove(source);
                    continue;
                }

                source.volume = Mathf.MoveTowards(source.volume, fade.Target, fade.Step);
                if (source.volume != fade.Target)
                    continue;

                _fades.Remove(source);
                if (fade.Target > 0f)
                    continue;
                if (fade.Pause)
                    source.Pause();
                else
                    source.Stop();
            }

            if (_fades.Count == 0)
                FrameCreator.RemoveFixed(ProcessFades);
        }
    }
}
