namespace Assets.Scripts.Npc
{
    /// <summary>
    /// The kinds of AI a spawner gives its characters; NpcController keeps a list of the living
    /// characters of each kind.
    /// </summary>
    public static class NpcAiController
    {
        public enum NpcAiTypeE
        {
            Normal,
            Player,
            Partner,
            Cop,
            PDCop,
            GettoPolice,
            SWAT,
            DealerSwat,
            SpecialAgent,
            Security,
            Doctor,
            DogGuard,
            Hellhound,
            PlayerBodyguard,
            Fireman,
            PestControl,
            Merchant,
            GoGoGirl,
            SimpleGirls,
            BodyBilders,
            Biker,
            Racer,
            Butcher,
            Creature,
            Alien,
            Mario,
            GettoDealer,
            BossMikeyFinal
        }
    }
}
