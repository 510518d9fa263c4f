/*
 * Activating the booth asks the booth system to join that booth's room. With BoothData set, the
 * code is first resolved through CustomEventManager and stored there as the current booth;
 * otherwise the serialized boothCode is used as is.
 */
using UnityEngine;

public class InteractiveBooth : InteractiveInfoAdvance
{
    public GameObject logoArt1;
    public GameObject logoArt2;
    public GameObject featureArt;

    public BoothData boothData;
    
    public string boothCode = "";

    public override void ActivateInPlayMode()
    {
        if (boothData != null)
        {
            boothCode = CustomEventManager.instance.GetBoothCode(boothData);
            CustomEventManager.instance.currentBoothCode = boothCode;
        }
        IBoothSystem boothSystem = SDKObjectsManager.instance.boothsystem as IBoothSystem;
        boothSystem.AskToJoinBoothRoom(boothCode);
    }
}
