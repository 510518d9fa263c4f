/*
 * A component holding the current room code and experience code as plain strings.
 */
using UnityEngine;

public class IRoomInfo : MonoBehaviour
{
    public string currentRoomCode;
    public string currentExperienceCode;
    
}
