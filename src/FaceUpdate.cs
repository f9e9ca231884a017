/*
 * After each camera render, every NPC from NpcController updates its face angle.
 */
using Assets.Scripts.Controllers.Npc;
using Assets.Scripts.Npc;
using UnityEngine;

public class FaceUpdate : MonoBehaviour
{
    private void OnPostRender()
    {
        foreach(NpcBase n in NpcController.GetNpcList())
        {
            n.UpdateFaceAngle();
        }
    }
}
