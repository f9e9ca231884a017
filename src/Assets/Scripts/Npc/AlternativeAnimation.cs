/*
 * Keeps a per-NPC table of sprite animation libraries and swaps the NPC's animator library between
 * them. Init builds a shared type list (VampAttack for vampires), and if that list or
 * alternativeAnimation is non-empty, Load stores the current library as Default and loads each
 * extra library through GOManager. SwitchAnimationToType picks from that table and tracks whether
 * a non-default entry is active. The Enable* methods load zombie, vampire or hen libraries
 * directly and assign them without touching the table or the active flag.
 */
using Assets.Scripts.Core.GameObjectManager;
using Assets.Scripts.Npc;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Npc
{
    public class AlternativeAnimation : MonoBehaviour
    {
        public enum AnimationTypeE
        {
            Default = 0,
            Vomit = 1,
            LeftWall = 2,
            RightWall = 3,
            UpWall = 4,
            NewClothes = 5,
            Play = 6,
            Zombie = 7,
            VampAttack = 8
        }
        public AnimationTypeE[] alternativeAnimation;

        private bool hasAlternativeAnimation;
        private bool activeAlternativeAnimation;
        private NpcBase npc;

        /// <summary>
        /// Filled by Load; whenever it is non-empty its Default entry holds the library the
        /// animator had when loading began, so switching back restores it.
        /// </summary>
        private Dictionary<AnimationTypeE, tk2dSpriteAnimation> animations =
           new Dictionary<AnimationTypeE, tk2dSpriteAnimation>();

        /// <summary>
        /// Types loaded from the shared "Animations/sa" prefix regardless of the NPC's own library;
        /// rebuilt only by Init.
        /// </summary>
        private List<AnimationTypeE> _commonAnimationList = new List<AnimationTypeE>();  

        public void Init(NpcBase npc)
        {
            this.npc = npc;

            // Runs before the check below because a vampire NPC gets an entry here even when
            // alternativeAnimation is empty.
            AddCommonAnimations();

            if ((alternativeAnimation != null && alternativeAnimation.Length > 0) || _commonAnimationList.Count > 0)
            {
                hasAlternativeAnimation = true;
                Load();               
            }
        }

        private void AddCommonAnimations()
        {
            _commonAnimationList.Clear();

            if (npc.StatusData.IsVampire)
            {
                _commonAnimationList.Add(AnimationTypeE.VampAttack);
            }
        }

        public void InitDefaultAnimation()
        {
            // A one-element array holds Default (value 0), which Load skips; Init still sees a
            // non-empty array and runs Load, which clears the table again if nothing else loaded.
            alternativeAnimation = new AnimationTypeE[1];
        }

        public void SwitchAnimationToType(AnimationTypeE type)
        {
            // Unloaded types are ignored; after Load empties a table that held only Default, every
            // call returns here.
            if (!animations.ContainsKey(type))
            {
                return;
            }

            // NewClothes acts as a toggle: with Vomit active, a NewClothes request restores the
            // Default library and clears the flag instead of applying NewClothes.
            if (activeAlternativeAnimation && type == AnimationTypeE.NewClothes)
            {
                npc.GetNpcCompsData().AnimatorComp.Library = animations[AnimationTypeE.Default];
                activeAlternativeAnimation = false;
                return;
            }

            npc.GetNpcCompsData().AnimatorComp.Library = animations[type];

            if (type != AnimationTypeE.Default)
            {
                activeAlternativeAnimation = true;
            }
            else
            {
                activeAlternativeAnimation = false;
            }
        }

        public void SwitchAnimationToType(int type)
        {
            // No range check: an undefined number casts to a value absent from the table, so
            // nothing switches but the log line is still written.
            AnimationTypeE t = (AnimationTypeE)type;

            SwitchAnimationToType(t);

            npc.AddLog(" AlternativeAnimation" + t);
        }

        public bool HasAlternativeAnimation {
            get { return hasAlternativeAnimation; }
            set { hasAlternativeAnimation = value; }
        }

        public bool ActiveAlternativeAnimation {
            set { activeAlternativeAnimation = value;}
            get { return activeAlternativeAnimation; }
        }

        private void Load()
        {          
            animations.Add(AnimationTypeE.Default, npc.GetNpcCompsData().AnimatorComp.Library);

            string defAnimName = npc.GetNpcCompsData().AnimatorComp.Library.name;

            if (alternativeAnimation != null)
            {
                foreach (AnimationTypeE a in alternativeAnimation)
                {
                    if (a.Equals(AnimationTypeE.Default))
                    {
                        continue;
                    }

                    // Concatenating the enum uses its member name, e.g. a default library named
                    // Guest with Vomit gives "Animations/GuestVomit".
                    String path = "Animations/" + defAnimName + a;

                    LoadAtPath(a, path);
                }
            }

            _commonAnimationList.ForEach((AnimationTypeE e) => 
            {
                LoadAtPath(e, "Animations/sa" + e.ToString());
            });

            // Only Default loaded means no alternative exists, so the table is emptied and the NPC
            // is marked as having none.
            if(animations.Count == 1 && animations[AnimationTypeE.Default] != null)
            {
                animations.Clear();
                hasAlternativeAnimation = false;
            }
        }
        
        private void LoadAtPath(AnimationTypeE type, string path)
        {
            GameObject GO = GOManager.Load(path);

            if(GO == null)
            {
                return;
            }

            // Dictionary.Add throws if the type is already present, so each type may appear only
            // once across alternativeAnimation and the shared list.
            animations.Add(type, GO.GetComponent<tk2dSpriteAnimation>());
        }

        public bool HasAnimation(AnimationTypeE type)
        {
            return animations.ContainsKey(type);
        }

        /// <summary>
        /// Reloads after the array or NPC state changes; unlike Init it does not rebuild the common
        /// list.
        /// </summary>
        public void UpdateAnimations()
        {
            // Cleared first because Load re-adds the Default key with Dictionary.Add, which would
            // throw on the entry left from an earlier load.
            animations.Clear();

            if ((alternativeAnimation != null && alternativeAnimation.Length > 0) || _commonAnimationList.Count > 0)
            {
                hasAlternativeAnimation = true;
                Load();
            }
        }

        //--------------------------------------Vampire&Zombie stuff
        public void EnableZombieAnimation()
        {
            tk2dSpriteAnimation newAnim = null;

            if (npc.GetNpcCompsData().AnimatorComp.Library.name.Equals("saZombie1") ||
               npc.GetNpcCompsData().AnimatorComp.Library.name.Equals("saZombie2"))
            {
                return;
            }

            // Any gender other than Male or Female leaves newAnim null and the library unchanged.
            if (npc.StatusData.Gender.Equals(NpcStatusData.GenderE.Male))
            {
                newAnim = LoadAnimationFromPath("Animations/saZombie1");
            }
            else if (npc.StatusData.Gender.Equals(NpcStatusData.GenderE.Female))
            {
                newAnim = LoadAnimationFromPath("Animations/saZombie2");
            }

            // The second test uses UnityEngine.Object's bool conversion, which also rejects a
            // destroyed object.
            if (newAnim != null && newAnim)
            {
                npc.GetNpcCompsData().AnimatorComp.Library = newAnim;
            }
        }

        public void EnableVampireAnimation()
        {
            tk2dSpriteAnimation newAnim = null;

            newAnim = LoadAnimationFromPath("Animations/saVampAttack");

            if (newAnim != null)
            {
                npc.GetNpcCompsData().AnimatorComp.Library = newAnim;
            }
        }

        /// <summary>
        /// Same gender choice as EnableZombieAnimation but without the already-zombie check, so the
        /// library is reloaded and reassigned on each call.
        /// </summary>
        public void EnableUndeadAnimation()
        {
            tk2dSpriteAnimation newAnim = null;

            if (npc.StatusData.Gender.Equals(NpcStatusData.GenderE.Male))
            {
                newAnim = LoadAnimationFromPath("Animations/saZombie1");
            }
            else if (npc.StatusData.Gender.Equals(NpcStatusData.GenderE.Female))
            {
                newAnim = LoadAnimationFromPath("Animations/saZombie2");
            }

            if (newAnim != null)
            {
                npc.GetNpcCompsData().AnimatorComp.Library = newAnim;
            }
        }

        //Chicken animation
        public void EnableChickenAnimation()
        {
            tk2dSpriteAnimation newAnim = null;

            newAnim = LoadAnimationFromPath("Animations/saHen");

            if (newAnim != null)
            {
                npc.GetNpcCompsData().AnimatorComp.Library = newAnim;
            }
        }

        /// <summary>
        /// Unlike LoadAtPath, returns the library without storing it in the table; null when
        /// GOManager finds no object.
        /// </summary>
        public tk2dSpriteAnimation LoadAnimationFromPath(string path)
        {
            GameObject GO = GOManager.Load(path);

            if (GO == null)
            {
                return null;
            }

            return GO.GetComponent<tk2dSpriteAnimation>();
        }
    }
}
