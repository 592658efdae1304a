/*
 * Extension methods that read or set one axis of a Transform's position or Euler rotation, in
 * world or local space. Setters read the whole Vector3, change one component and assign it back,
 * because position and the Euler properties return copies whose components cannot be assigned in
 * place. Rotation setters go through Euler angles, so the other two axes take whatever values
 * Unity derives from the current rotation.
 */
using UnityEngine;

namespace Assets.Scripts.General
{
    public static class ExtraTransform
    {
        /// <summary>
        /// Only world x changes; under a rotated parent, localPosition may change on every axis.
        /// </summary>
        public static void SetX(this Transform transform, float x)
        {
            var pos = transform.position;
            pos.x = x;
            transform.position = pos;
        }

        /// <summary>
        /// Moves x relative to the parent; the world position follows the parent's rotation and
        /// scale, so it may shift along other world axes.
        /// </summary>
        public static void SetLocalX(this Transform transform, float x)
        {
            var pos = transform.localPosition;
            pos.x = x;
            transform.localPosition = pos;
        }

        public static float GetX(this Transform transform)
        {
            return transform.position.x;
        }

        public static float GetLocalX(this Transform transform)
        {
            return transform.localPosition.x;
        }

        public static void SetY(this Transform transform, float y)
        {
            var pos = transform.position;
            pos.y = y;
            transform.position = pos;
        }

        public static void SetLocalY(this Transform transform, float y)
        {
            var pos = transform.localPosition;
            pos.y = y;
            transform.localPosition = pos;
        }

        public static float GetY(this Transform transform)
        {
            return transform.position.y;
        }

        public static float GetLocalY(this Transform transform)
        {
            return transform.localPosition.y;
        }

        public static void SetZ(this Transform transform, float z)
        {
            var pos = transform.position;
            pos.z = z;
            transform.position = pos;
        }

        public static void SetLocalZ(this Transform transform, float z)
        {
            var pos = transform.localPosition;
            pos.z = z;
            transform.localPosition = pos;
        }

        public static float GetZ(this Transform transform)
        {
            return transform.position.z;
        }

        public static float GetLocalZ(this Transform transform)
        {
            return transform.localPosition.z;
        }

        /// <summary>
        /// Unity stores rotation as a quaternion, so the angle read back can be an equivalent one;
        /// e.g. SetRotateX(-30) then GetRotateX returns 330.
        /// </summary>
        public static void SetRotateX(this Transform transform, float x)
        {
            var pos = transform.eulerAngles;
            pos.x = x;
            transform.eulerAngles = pos;
        }

        /// <summary>
        /// Angles are relative to the parent's rotation; under an unrotated parent this matches
        /// SetRotateX.
        /// </summary>
        public static void SetLocalRotateX(this Transform transform, float x)
        {
            var pos = transform.localEulerAngles;
            pos.x = x;
            transform.localEulerAngles = pos;
        }

        /// <summary>
        /// Returns values from 0 to 360, so compare angles with that range in mind.
        /// </summary>
        public static float GetRotateX(this Transform transform)
        {
            return transform.eulerAngles.x;
        }

        public static float GetLocalRotateX(this Transform transform)
        {
            return transform.localEulerAngles.x;
        }

        /// <summary>
        /// Reading eulerAngles first keeps x and z as Unity reports them, which for some rotations
        /// are equivalent but different values from the ones set. Repeated single-axis sets can
        /// therefore change how the other axes read.
        /// </summary>
        public static void SetRotateY(this Transform transform, float y)
        {
            var pos = transform.eulerAngles;
            pos.y = y;
            transform.eulerAngles = pos;
        }

        public static void SetLocalRotateY(this Transform transform, float y)
        {
            var pos = transform.localEulerAngles;
            pos.y = y;
            transform.localEulerAngles = pos;
        }

        public static float GetRotateY(this Transform transform)
        {
            return transform.eulerAngles.y;
        }

        public static float GetLocalRotateY(this Transform transform)
        {
            return transform.localEulerAngles.y;
        }

        /// <summary>
        /// Large and negative inputs wrap on read-back; e.g. SetRotateZ(450) makes GetRotateZ
        /// return 90.
        /// </summary>
        public static void SetRotateZ(this Transform transform, float z)
        {
            var pos = transform.eulerAngles;
            pos.z = z;
            transform.eulerAngles = pos;
        }

        /// <summary>
        /// Local counterpart of SetRotateZ; it wraps read-back values in the same way.
        /// </summary>
        public static void SetLocalRotateZ(this Transform transform, float z)
        {
            var pos = transform.localEulerAngles;
            pos.z = z;
            transform.localEulerAngles = pos;
        }

        public static float GetRotateZ(this Transform transform)
        {
            return transform.eulerAngles.z;
        }

        public static float GetLocalRotateZ(this Transform transform)
        {
            return transform.localEulerAngles.z;
        }
    }
}
