/*
 * Five interfaces through which the world's scripts reach the hosting app's managers: the player
 * rig, booth rooms, the desktop menu, video playback and URL loading.
 */
using UnityEngine;

// The hosting app's managers, handed in through SDKObjectsManager's fields.

public interface IAvatarSpawner
{
    GameObject GetPlayerRig();
}

public interface IBoothSystem
{
    void AskToJoinBoothRoom(string boothCode);
}

public interface IMenuManagerDesktop
{
    void MenuWasJustToggledOffIgnoreFirstRotationBecauseMacBug(bool ignoreFirstRotation);
}

public interface IVideoStreamingManager
{
    void PlayVideo(string url, Transform screen, bool loop);
}

public interface ISwarmManager
{
    void LoadURL(string url);
}
