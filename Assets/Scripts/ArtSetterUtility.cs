/*
 * Stores itself in a static field on Awake, so the last component awakened is exposed.
 */
using UnityEngine;

public class ArtSetterUtility : MonoBehaviour {
    public static ArtSetterUtility instance;

	public Texture2D defaultGifLoadingTexture;

	void Awake()
	{
		instance = this;
	}
}
