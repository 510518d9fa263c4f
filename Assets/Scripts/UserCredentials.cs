using UnityEngine;

/// <summary>
/// The signed-in user's credentials, filled by the hosting app after sign-in.
/// </summary>
public class UserCredentials : MonoBehaviour
{
    public static UserCredentials instance;

    public string userID;
    public string sessionToken;
    public string analyticsID;

    void Awake()
    {
        instance = this;
    }
}
