/*
 * Delegate type for callbacks that receive a Transform together with a float value.
 */
using UnityEngine;

public delegate void EventHandler_Transform_Float( Transform iTransform, float iFloat );
