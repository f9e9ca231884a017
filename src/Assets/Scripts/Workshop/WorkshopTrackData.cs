using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Workshop
{
    /// <summary>
    /// An editor track as a workshop level saves it: a simple path, a node or a dialog, with the
    /// nodes it passes.
    /// </summary>
    [Serializable]
    public class WorkshopTrackData
    {
        public enum TypeTrackE
        {
            Simple,
            Node,
            Dialog
        }

        /// <summary>
        /// The voice a dialog is spoken in.
        /// </summary>
        public enum TypeSoundE
        {
            Default,
            Male,
            Female
        }

        public int Id;
        public string Name = string.Empty;
        public TypeTrackE TypeTrack = TypeTrackE.Simple;
        public TypeSoundE TypeSound = TypeSoundE.Default;
        public string Dialog = string.Empty;
        public List<Vector2> Nodes = new List<Vector2>();

        public void SetNodesList(List<Vector2> nodes)
        {
            Nodes = new List<Vector2>(nodes);
        }

        /// <summary>
        /// Takes over everything but the id.
        /// </summary>
        public void Copy(WorkshopTrackData track)
        {
            Name = track.Name;
            TypeTrack = track.TypeTrack;
            TypeSound = track.TypeSound;
            Dialog = track.Dialog;
            SetNodesList(track.Nodes);
        }
    }
}
