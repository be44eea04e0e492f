/*
 * Delegate type for callbacks that receive a single Transform argument.
 */
using UnityEngine;

public delegate void EventHandler_Transform( Transform iTransform );
