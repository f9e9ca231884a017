using UnityEngine;

namespace Assets.Scripts.Utilites.Debug
{
    /// <summary>
    /// The component that an NPC's clip carries as its logger; nothing in the game writes to it.
    /// </summary>
    public class ObjectLogger : MonoBehaviour
    {
    }
}
