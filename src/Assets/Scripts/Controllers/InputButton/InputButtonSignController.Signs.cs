using Assets.Scripts.Controllers.Npc;

namespace Assets.Scripts.Controllers.InputButton
{
    /// <summary>
    /// The button signs over objects and NPCs, as the sign animations name them.
    /// </summary>
    public partial class InputButtonSignController
    {
        /// <summary>
        /// The button that uses an object or goes through a door.
        /// </summary>
        public SignBase.StateAnimationTypeE GetUseGoButtonSign()
        {
            return _isPad
                ? SignBase.StateAnimationTypeE.XboxUseGoButton
                : SignBase.StateAnimationTypeE.KeyboardUseGoButton;
        }

        public SignBase.StateAnimationTypeE GetAttackButtonSign()
        {
            return _isPad
                ? SignBase.StateAnimationTypeE.XboxAttackButton
                : SignBase.StateAnimationTypeE.KeyboardAttackButton;
        }

        /// <summary>
        /// The button that goes on, e.g. to reload the level; the keyboard's is the use/go key.
        /// </summary>
        public SignBase.StateAnimationTypeE GetAdvanceButton()
        {
            return _isPad
                ? SignBase.StateAnimationTypeE.XboxAdvanceButton
                : SignBase.StateAnimationTypeE.KeyboardUseGoButton;
        }

        public SignBase.StateAnimationTypeE GetPickButtonSign()
        {
            return _isPad
                ? SignBase.StateAnimationTypeE.XboxRBButton
                : SignBase.StateAnimationTypeE.KeyboardPickBodyButton;
        }

        public SignBase.StateAnimationTypeE GetUseItemButtonSign()
        {
            return _isPad
                ? SignBase.StateAnimationTypeE.XboxUseHandItemButton
                : SignBase.StateAnimationTypeE.KeyboardUseHandItemButton;
        }
    }
}
