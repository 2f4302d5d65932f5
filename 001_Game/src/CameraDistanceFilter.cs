/*
 * Filters game objects to those in front of a camera and orders them nearest first. Each object
 * gets a signed distance from the camera position. The sign is negative when the object lies
 * behind the camera's facing direction. Objects with a distance of zero or less are dropped. The
 * query is lazy, so positions are read each time the result is enumerated, not when the filter is
 * built.
 */
using Common;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    public class CameraDistanceFilter
    {
        public static IEnumerable<GameObject> ApplyFilter(CameraComponent camera, IEnumerable<GameObject> gameObjects) => new CameraDistanceFilter(camera, gameObjects).GetFiltered();

        public CameraDistanceFilter(CameraComponent camera, IEnumerable<GameObject> gameObjects)
        {
            mCamera = camera ?? throw new NullReferenceException();
            mGameObjects = gameObjects ?? throw new NullReferenceException();
        }

        public IEnumerable<GameObject> GetFiltered() => FilterAndOrderByDistance(mGameObjects);

        /// <summary>
        /// Keeping only positive values drops objects at the camera position and objects behind it.
        /// For example, 5 units along the camera's front gives 5 and is kept, while 5 units
        /// opposite gives -5 and is dropped.
        /// </summary>
        private IEnumerable<GameObject> FilterAndOrderByDistance(IEnumerable<GameObject> gameObjects) => GetDistancesToCamera(gameObjects).Where(t => t.Item2 > 0)
                                                                                                                                         .OrderBy(t => t.Item2)
                                                                                                                                         .Select(t => t.Item1);

        private IEnumerable<Tuple<GameObject, float>> GetDistancesToCamera(IEnumerable<GameObject> gameObjects)
        {
            foreach (var gameObject in gameObjects)
                yield return new Tuple<GameObject, float>(gameObject, CalculateDistanceToCamera(gameObject));
        }

        private float CalculateDistanceToCamera(GameObject gameObject)
        {
            Vector3 delta = gameObject.WorldPosition - mCamera.GameObject.WorldPosition;
            float distance = delta.Length;

            if (distance == 0f) return 0f;

            // The dot product uses the unit direction delta / distance; a zero dot, meaning
            // perpendicular, counts as in front. The zero-distance return above avoids dividing by
            // zero.
            float sign = (mCamera.GameObject.WorldRotation * Vector3.Front).Dot(delta / distance) < 0 ? -1f : 1f;

            return distance * sign;
        }

        private readonly CameraComponent mCamera;
        private readonly IEnumerable<GameObject> mGameObjects;


    }
}
