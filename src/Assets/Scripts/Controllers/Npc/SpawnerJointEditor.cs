/*
 * Declares an empty class with no fields or methods.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Npc
{
    public class SpawnerJointEditor
    {
    }
}
