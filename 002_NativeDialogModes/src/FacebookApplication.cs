using UnityEngine;

/// <summary>
/// The application a request was sent from: an entry read from the same "id" and "name" keys as a
/// user.
/// </summary>
[System.Serializable]
public class FacebookApplication : FacebookUser
{
}
