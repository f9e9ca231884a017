using System.Collections.Generic;
using Assets.Scripts.Core.GameObjectManager;
using Holoville.HOTween;
using UnityEngine;

namespace Assets.Scripts.Cutscene.Controllers
{
    /// <summary>
    /// Moves and zooms the cutscene camera onto the scene's focus points. IsZoomed is set when both
    /// the move and the zoom of the last request have finished.
    /// </summary>
    public class CutsceneZoomController
    {
        public static bool IsZoomed;

        private static tk2dCamera _camera;
        private static Vector3 _startPosition;
        private static float _startZoom;

        private static readonly Dictionary<string, CutsceneZoomPoint> Points = new Dictionary<string, CutsceneZoomPoint>();

        /// <summary>
        /// Tweens of the current request still running.
        /// </summary>
        private static int _running;

        /// <summary>
        /// Expects a child named "FocusPoints" under the cutscene root whose children carry
        /// CutsceneZoomPoint. The camera's place and zoom at this moment are what ResetZoom
        /// restores.
        /// </summary>
        public static void Init(tk2dCamera cameraZoom, GameObject cut)
        {
            IsZoomed = false;
            _camera = cameraZoom;
            _startPosition = _camera.transform.position;
            _startZoom = _camera.ZoomFactor;

            Points.Clear();
            var focusPoints = GOManager.GetChildByName(cut, "FocusPoints");
            foreach (Transform chi in focusPoints.transform)
            {
                var point = chi.GetComponent<CutsceneZoomPoint>();
                if (point != null && !Points.ContainsKey(chi.name))
                    Points.Add(chi.name, point);
            }
        }

        /// <summary>
        /// Durations are in seconds. The point is first shifted so that its view stays inside the
        /// scene area; the camera keeps its own z. An unknown name is logged and completes at once.
        /// </summary>
        public static void ZoomToPoint(string pointName, float zoomDuration, float moveDuration, EaseType ease)
        {
            IsZoomed = false;

            CutsceneZoomPoint point;
            if (!Points.TryGetValue(pointName, out point) || point == null)
            {
                Debug.Log("<color=red>Focus point not found: </color>" + pointName);
                IsZoomed = true;
                return;
            }

            // Reading ViewRect computes the view bounds that CorrectLayout works from.
            var viewRect = point.ViewRect;
            point.CorrectLayout();

            HOTween.Kill(_camera.transform);
            HOTween.Kill(_camera);
            _running = 2;

            var target = new Vector3(point.Location.x, point.Location.y, _camera.transform.position.z);
            HOTween.To(_camera.transform, moveDuration, new TweenParms()
                .Prop("position", target)
                .Ease(ease)
                .OnComplete(TweenDone));
            // A zoom of 0 stands for the full screen, as in the point's RectSize.
            HOTween.To(_camera, zoomDuration, new TweenParms()
                .Prop("ZoomFactor", point.Zoom == 0 ? 1f : point.Zoom)
                .Ease(ease)
                .OnComplete(TweenDone));
        }

        private static void TweenDone()
        {
            _running--;
            if (_running == 0)
                IsZoomed = true;
        }

        /// <summary>
        /// Stops any zoom under way and puts the camera back where Init found it.
        /// </summary>
        public static void ResetZoom()
        {
            if (_camera == null)
                return;

            HOTween.Kill(_camera.transform);
            HOTween.Kill(_camera);
            _camera.transform.position = _startPosition;
            _camera.ZoomFactor = _startZoom;
        }

        public static void Destruct()
        {
            IsZoomed = false;
            _camera = null;
            Points.Clear();
        }
    }
}
