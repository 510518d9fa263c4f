/*
 * Empty component; attaching it adds no behavior to the object.
 */
using UnityEngine;

public class TagLogoArt : MonoBehaviour
{
}
