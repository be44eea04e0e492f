/*
 * Rope collider shape; DEFAULT holds value zero, ahead of Sphere and Capsule.
 */
using UnityEngine;

public enum RopeColliderType
{
    DEFAULT,
    Sphere,
    Capsule,
}
