/*
 * Turns cutscene audio commands into calls on the shared AudioController singleton. AudioAct maps
 * the cutscene channel to an AudioController channel and resolves the clip through GetAudioSet
 * into a two-element string array, with the path first and the clip name second. It then plays,
 * pauses, stops or fades that clip. IsPlayed is cleared at the start of each command and set at
 * the end, so code polling it sees the command as done once AudioAct returns. Destruct stops
 * everything and resets the controller. Every member is static, so no instance state is involved.
 */
using Assets.Scripts.Controllers.Audio;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    public class CutsceneAudioController : MonoBehaviour
    {

        /// <summary>
        /// Static and shared by every AudioAct call. It is false by default before the first call,
        /// false while a command runs, and true after the last command finished without throwing.
        /// </summary>
        public static bool IsPlayed;

        /// <summary>
        /// Each action leads to exactly one AudioController call in AudioAct. Play is the only one
        /// that uses the loop, fadeIn and channel arguments.
        /// </summary>
        public enum CutsceneAudioAct
        {
            Play,
            Pause,
            Stop,
            FadeOut
        }

        /// <summary>
        /// Four cutscene channels map onto three AudioController channels, because Sfx and Sound
        /// both resolve to CutsceneSfx in AudioAct.
        /// </summary>
        public enum CutsceneChannel
        {
            Voiceover,
            Sfx,
            Sound,
            Ambient
        }

        /// <summary>
        /// The values are explicit and have gaps (34 jumps to 40, 42 to 70, 73 to 111), so a number
        /// cast to this enum selects by value, not by position. Renumbering a member changes which
        /// clip an existing number resolves to.
        /// </summary>
        public enum CutsceneAudio
        {
            /// <summary>
            /// No member is 0, so default(CutsceneAudio) or any number not listed here matches no
            /// case in GetAudioSet and resolves to the pair of empty strings.
            /// </summary>
            BrokenGlass = 1,
            DoorClosed = 2,
            DoorOpen = 3,
            Screem = 4,
            Heart = 5,
            BreakCar = 6,
            Bikers = 7,
            PoliceArrive = 8,
            KnifeKill = 9,
            KnifeRope = 10,
            Ambulance = 11,
            ClockSignal = 12,
            LoudDoor = 13,
            GenerdynInstLoops05 = 14,
            HeavyBreath = 15,
            DarkSound = 16,
            GenerdynInstLoops02 = 17,
            GenerdynInstLoops09 = 18,
            Thunder = 19,
            MainThemeBass2 = 20,
            MainTheme1 = 21,
            MainTheme2 = 22,
            Murder = 23,
            MainTheme3 = 24,
            MainTheme4 = 25,
            MainTheme5 = 26,
            MainTheme6 = 27,
            MainTheme7 = 28,
            MainTheme8 = 29,
            MainTheme9 = 30,
            MainTheme10 = 31,
            MainTheme11 = 32,
            ScaryShadows = 33,
            TeleBytes = 34,
            CarStreet = 40,
            Recorder = 41,
            ManFall = 42,
            Rain = 70,
            Sea = 71,
            Wood = 72,
            Wolf = 73,
            Voice01P1 = 111,
            Voice01P2 = 112,
            Voice02 = 121,
            Voice03 = 131,
            Voice04 = 141,
            Voice05 = 151,
            Voice06 = 161,
            Voice07 = 171,
            Voice08 = 181,
            Voice09 = 191,
            Voice10 = 201,
            Voice11 = 211,
            Voice12 = 221,
            Voice13 = 231,
            Voice14 = 241,
            VoiceDlc01 = 300,
            VoiceDlc02 = 301,
            VoiceDlc03 = 302,
            VoiceDlc04 = 303,
            VoiceDlc05 = 304
        }

        /// <summary>
        /// Resolves an enum value to a two-element array: element 0 is a path such as
        /// "Audio/Music/Murder_volume_increase_echo" and element 1 a clip name such as "Murder".
        /// Some cases build the pair inline; others take the array held in an AudioController
        /// field. Callers index element 1, so the result must always have at least two entries.
        /// </summary>
        private static string[] GetAudioSet(CutsceneAudio audio)
        {
            // Fallback pair for unmatched values. Returning two empty strings instead of null
            // keeps the [1] index in the Pause branch of AudioAct from failing on an unknown
            // value.
            var audioSet = new[] {string.Empty, string.Empty};
            switch (audio)
            {
                // Match cases by their bodies, not by their labels. MainThemeBass2 gets an inline
                // music path, while MainTheme1 is the case that reads the controller's
                // M_MAIN_THEME_BASS2 field.
                case CutsceneAudio.MainThemeBass2:
                    audioSet = new[]
                    {
                        "Audio/Music/DontStopParty_Cutscene", "DontStopParty_Cutscene"
                    };
                    break;
                case CutsceneAudio.MainTheme1:
                    audioSet = AudioController.Instance.M_MAIN_THEME_BASS2;
                    break;
                case CutsceneAudio.MainTheme2:
                    audioSet = AudioController.Instance.M_THE_GOON_SQUAD_LEVEL;
                    break;
                case CutsceneAudio.MainTheme3:
                    audioSet = AudioController.Instance.M_RETRO_VIDEOGAME;
                    break;
                case CutsceneAudio.MainTheme4:
                    audioSet = AudioController.Instance.M_NEON_COBRA;
                    break;
                case CutsceneAudio.MainTheme5:
                    audioSet = AudioController.Instance.M_COME_ON_BABY;
                    break;
                case CutsceneAudio.MainTheme6:
                    audioSet = AudioController.Instance.M_MY_FUTURE_BROKEN_HEART;
                    break;
                case CutsceneAudio.MainTheme7:
                    audioSet = AudioController.Instance.M_PAID_TO_PARTY;
                    break;
                case CutsceneAudio.MainTheme8:
                    audioSet = AudioController.Instance.M_PURE_DANCE;
                    break;
                case CutsceneAudio.MainTheme9:
                    audioSet = AudioController.Instance.M_IN_THE_LIGHT;
                    break;
                case CutsceneAudio.MainTheme10:
                    audioSet = AudioController.Instance.M_THE_NEW_VIBE;
                    break;
                case CutsceneAudio.MainTheme11:
                    audioSet = AudioController.Instance.M_AFTERPARTY;
                    break;
                case CutsceneAudio.Murder:
                    audioSet = new[]
                    {
                        "Audio/Music/Murder_volume_increase_echo", "Murder"
                    };
                    break;
                case CutsceneAudio.ScaryShadows:
                    audioSet = AudioController.Instance.M_SCARY_SHADOWS;
                    break;
                case CutsceneAudio.TeleBytes:
                    audioSet = AudioController.Instance.M_TELE_BYTES;
                    break;
                case CutsceneAudio.Rain:
                    audioSet = AudioController.Instance.A_RAIN;
                    break;
                case CutsceneAudio.Sea:
                    audioSet = AudioController.Instance.A_SEA;
                    break;
                case CutsceneAudio.Wood:
                    // Wood resolves to the A_OPEN_AIR field, and Bikers below resolves to
                    // S_BIKER_1. The enum label and the controller field name differ in these
                    // cases.
                    audioSet = AudioController.Instance.A_OPEN_AIR;
                    break;
                case CutsceneAudio.Wolf:
                    audioSet = new[]
                    {
                        "Audio/Ambients/amb_wolf", "amb_wolf"

                    };
                    break;
                case CutsceneAudio.BrokenGlass:
                    audioSet = AudioController.Instance.S_BROKEN_GLASS;
                    break;
                case CutsceneAudio.DoorClosed:
                    audioSet = AudioController.Instance.S_DOOR_CLOSED;
                    break;
                case CutsceneAudio.DoorOpen:
                    audioSet = AudioController.Instance.S_DOOR_OPEN;
                    break;
                case CutsceneAudio.Screem:
                    audioSet = AudioController.Instance.S_WOMAN_SCREAM;
                    break;
                case CutsceneAudio.Heart:
                    audioSet = AudioController.Instance.S_HEART;
                    break;
                case CutsceneAudio.BreakCar:
                    audioSet = AudioController.Instance.S_BRAKE_CAR;
                    break;
                case CutsceneAudio.Bikers:
                    audioSet = AudioController.Instance.S_BIKER_1;
                    break;
                case CutsceneAudio.PoliceArrive:
                    audioSet = AudioController.Instance.S_POLICE_ARRIVE;
                    break;
                case CutsceneAudio.KnifeKill:
                    audioSet = AudioController.Instance.S_KNIFE_KILL;
                    break;
                case CutsceneAudio.KnifeRope:
                    audioSet = AudioController.Instance.S_KNIFE_ROPE;
                    break;
                case CutsceneAudio.Ambulance:
                    audioSet = AudioController.Instance.S_AMBULANCE;
                    break;
                case CutsceneAudio.ClockSignal:
                    audioSet = AudioController.Instance.S_CLOCK_SIGNAL;
                    break;
                case CutsceneAudio.LoudDoor:
                    audioSet = AudioController.Instance.S_LOUD_DOOR;
                    break;
                // In the inline pairs, the second element repeats the last segment of the path.
                // For example, "Audio/Sound/GenerdynINSTLoops05" pairs with "GenerdynINSTLoops05".
                case CutsceneAudio.GenerdynInstLoops05:
                    audioSet = new[]
                    {
                        "Audio/Sound/GenerdynINSTLoops05", "GenerdynINSTLoops05"
                    };
                    break;
                case CutsceneAudio.GenerdynInstLoops02:
                    audioSet = new[]
                    {
                        "Audio/Sound/GenerdynINSTLoops02", "GenerdynINSTLoops02"
                    };
                    break;
                case CutsceneAudio.GenerdynInstLoops09:
                    audioSet = new[]
                    {
                        "Audio/Sound/GenerdynINSTLoops09", "GenerdynINSTLoops09"
                    };
                    break;
                case CutsceneAudio.HeavyBreath:
                    audioSet = new[]
                    {
                        "Audio/Sound/heavy-breathing", "heavy-breathing"
                    };
                    break;
                case CutsceneAudio.DarkSound:
                    audioSet = new[]
                    {
                        "Audio/Sound/dark-texture", "dark-texture"
                    };
                    break;
                case CutsceneAudio.Thunder:
                    audioSet = new[]
                    {
                        "Audio/Sound/thunder", "thunder"
                    };
                    break;
                case CutsceneAudio.CarStreet:
                    audioSet = AudioController.Instance.S_CAR_STREET;
                    break;
                case CutsceneAudio.Recorder:
                    audioSet = new[]
                    {
                        "Audio/Sound/recorder", "recorder"
                    };
                    break;
                case CutsceneAudio.ManFall:
                    audioSet = new[]
                    {
                        "Audio/Sound/man_fall", "man_fall"
                    };
                    break;
                case CutsceneAudio.Voice01P1:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice01_1", "Voice01_1"
                    };
                    break;
                case CutsceneAudio.Voice01P2:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice01_2", "Voice01_2"
                    };
                    break;
                case CutsceneAudio.Voice02:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice02", "Voice02"
                    };
                    break;
                case CutsceneAudio.Voice03:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice03", "Voice03"
                    };
                    break;
                case CutsceneAudio.Voice04:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice04", "Voice04"
                    };
                    break;
                case CutsceneAudio.Voice05:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice05", "Voice05"
                    };
                    break;
                case CutsceneAudio.Voice06:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice06", "Voice06"
                    };
                    break;
                case CutsceneAudio.Voice07:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice07", "Voice07"
                    };
                    break;
                case CutsceneAudio.Voice08:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice08", "Voice08"
                    };
                    break;
                case CutsceneAudio.Voice09:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice09", "Voice09"
                    };
                    break;
                case CutsceneAudio.Voice10:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice10", "Voice10"
                    };
                    break;
                case CutsceneAudio.Voice11:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice11", "Voice11"
                    };
                    break;
                case CutsceneAudio.Voice12:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice12", "Voice12"
                    };
                    break;
                case CutsceneAudio.Voice13:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice13", "Voice13"
                    };
                    break;
                case CutsceneAudio.Voice14:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/Voice14", "Voice14"
                    };
                    break;
                case CutsceneAudio.VoiceDlc01:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/VoiceDLC_1", "VoiceDLC_1"
                    };
                    break;
                case CutsceneAudio.VoiceDlc02:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/VoiceDLC_2", "VoiceDLC_2"
                    };
                    break;
                case CutsceneAudio.VoiceDlc03:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/VoiceDLC_3", "VoiceDLC_3"
                    };
                    break;
                case CutsceneAudio.VoiceDlc04:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/VoiceDLC_4", "VoiceDLC_4"
                    };
                    break;
                case CutsceneAudio.VoiceDlc05:
                    audioSet = new[]
                    {
                        "Audio/Voiceover/VoiceDLC_5", "VoiceDLC_5"
                    };
                    break;
            }
            return audioSet;
        }

        /// <summary>
        /// Single entry point for cutscene audio. It sets the channel first, then runs the action
        /// on the resolved pair. The loop and fadeIn arguments only reach AudioController in the
        /// Play branch. The channel is also only passed on for Play, because Pause, Stop and
        /// FadeOut address the clip pair alone.
        /// </summary>
        public static void AudioAct(CutsceneAudio audio, CutsceneAudioAct act,
            CutsceneChannel channel, bool loop, bool fadeIn = false)
        {
            // Cleared before any controller call. If PlayAudio or another call throws, the method
            // never reaches the final assignment and IsPlayed stays false.
            IsPlayed = false;
            // Voiceover's channel is also the starting value, so a channel value outside the four
            // listed falls back to Cutscene.
            var ch = AudioController.ChannelTypeE.Cutscene;

            // Example: Ambient maps to CutsceneAmbient, and both Sfx and Sound map to CutsceneSfx.
            switch (channel)
            {
                case CutsceneChannel.Voiceover:
                    ch = AudioController.ChannelTypeE.Cutscene;
                    break;
                case CutsceneChannel.Sfx:
                    ch = AudioController.ChannelTypeE.CutsceneSfx;
                    break;
                case CutsceneChannel.Sound:
                    ch = AudioController.ChannelTypeE.CutsceneSfx;
                    break;
                case CutsceneChannel.Ambient:
                    ch = AudioController.ChannelTypeE.CutsceneAmbient;
                    break;
            }

            switch (act)
            {
                case CutsceneAudioAct.Play:
                    // Play passes the whole pair so the controller receives both the path and the
                    // clip name, along with the looping and fade-in flags.
                    AudioController.Instance.PlayAudio(GetAudioSet(audio), ch, loop, fadeIn);
                    break;
                case CutsceneAudioAct.Pause:
                    // Before pausing, the clip's volume is set to 1, addressed only by its name
                    // (element 1). GetAudioSet runs once per call here, twice in total. For Murder
                    // this sets the volume of "Murder" to 1, then pauses
                    // ["Audio/Music/Murder_volume_increase_echo", "Murder"].
                    AudioController.Instance.SetAudioVolume(1f, GetAudioSet(audio)[1]);
                    AudioController.Instance.PauseAudio(GetAudioSet(audio));
                    break;
                case CutsceneAudioAct.Stop:
                    AudioController.Instance.StopAudio(GetAudioSet(audio));
                    break;
                case CutsceneAudioAct.FadeOut:
                    // The fade targets the resolved pair, not the channel picked above. The fixed
                    // false is passed through to FadeOutChannel unchanged.
                    AudioController.Instance.FadeOutChannel(GetAudioSet(audio), false);
                    break;
            }
            // Reached only after the chosen controller call has returned, so it marks the call as
            // dispatched, not the sound as finished.
            IsPlayed = true;
        }

        /// <summary>
        /// Stops every clip and resets the controller, regardless of channel. IsPlayed is left as
        /// it was.
        /// </summary>
        public static void Destruct()
        {
            AudioController.Instance.StopAllAudio();
            AudioController.Instance.ResetController();
        }
    }
}
