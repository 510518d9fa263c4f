/*
 * Builds small scenes in code and checks the world components. Teleporters and the fall-off-map
 * zone move the player rig that HostingApp's SDKObjectsManager provides, and CustomTrigger fires
 * its UnityEvents by trigger type and tag. Single-component tests cover rotation, camera aspect,
 * lightmaps, shader refresh, audio routing, sandbox items, network views and thumbnails. Engine
 * callbacks such as OnCollisionEnter and OnTriggerEnter are sent with SendMessage or called
 * directly rather than produced by physics. EngineHost.Step runs a frame so components start
 * before the checks.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Rendering;
using Xunit;

public class PlayerMovementTests : SceneTest
{
    /// <summary>
    /// A new SDKObjectsManager per test; Rig asks its avatar spawner for the player rig on each
    /// access.
    /// </summary>
    readonly SDKObjectsManager managers = HostingApp.CreateSDKObjectsManager();
    GameObject Rig => ((IAvatarSpawner)managers.avatarSpawner).GetPlayerRig();

    static SpawnPositionManager SpawnPoints(params Vector3[] positions)
    {
        var manager = new GameObject("SpawnPositionManager").AddComponent<SpawnPositionManager>();
        manager.spawnPositions = new Transform[positions.Length];
        for (int i = 0; i < positions.Length; i++)
        {
            manager.spawnPositions[i] = new GameObject("Spawn " + i).transform;
            manager.spawnPositions[i].position = positions[i];
            // Spawn point i faces 45 × (i + 1) degrees about Y, so the first faces 45 and the
            // second 90.
            manager.spawnPositions[i].rotation = Quaternion.Euler(0, 45 * (i + 1), 0);
        }
        return manager;
    }

    static TeleporterSDK Teleporter(string name, TeleporterSDK.TeleporterType type, GameObject destination)
    {
        var go = new GameObject(name);
        go.AddComponent<BoxCollider>();
        var teleporter = go.AddComponent<TeleporterSDK>();
        // The private teleportArt field is filled by reflection with the teleporter's own object.
        typeof(TeleporterSDK).GetField("teleportArt", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(teleporter, go);
        teleporter.teleportType = type;
        teleporter.teleportLocation = destination;
        return teleporter;
    }

    [Fact]
    public void ClickTeleporter_MovesAndTurnsThePlayerToItsLocation()
    {
        SpawnPoints(Vector3.zero);
        var location = new GameObject("Stage");
        location.transform.position = new Vector3(10, 0, -4);
        location.transform.rotation = Quaternion.Euler(0, 180, 0);
        TeleporterSDK teleporter = Teleporter("Door", TeleporterSDK.TeleporterType.click, location);
        teleporter.titleText = "Stage";
        // One step lets the spawn manager and teleporter start before the teleporter is activated
        // as if clicked.
        EngineHost.Step();

        ((InteractiveObjectInterface)teleporter).ActivateInPlayMode();

        Assert.Equal(new Vector3(10, 0, -4), Rig.transform.position);
        Assert.True(Rig.transform.rotation == Quaternion.Euler(0, 180, 0));
        // The teleporter's Title is its titleText after a Teleport: prefix.
        Assert.Equal("Teleport: Stage", teleporter.Title);
    }

    [Fact]
    public void CollideTeleporter_DisarmsItsDestinationForTheArrival_AndRearmsOnExit()
    {
        SpawnPoints(Vector3.zero);
        var padB = new GameObject("Pad B");
        var padA = new GameObject("Pad A");
        padB.transform.position = new Vector3(0, 0, 20);
        TeleporterSDK a = Teleporter("A", TeleporterSDK.TeleporterType.collide, padB);
        TeleporterSDK b = Teleporter("B", TeleporterSDK.TeleporterType.collide, padA);
        // Parenting with worldPositionStays false keeps each teleporter's zero local position, so
        // A sits at Pad A's origin and B at Pad B's (0, 0, 20).
        a.transform.SetParent(padA.transform, false);
        b.transform.SetParent(padB.transform, false);
        // Each destination is replaced with the other teleporter, so the pads passed when building
        // them no longer apply.
        a.teleportLocation = b.gameObject;
        b.teleportLocation = a.gameObject;
        EngineHost.Step();

        // A collision from an object other than the rig must not move the rig.
        a.SendMessage("OnCollisionEnter", new Collision(new GameObject("Ball")));
        Assert.Equal(Vector3.zero, Rig.transform.position);

        a.SendMessage("OnCollisionEnter", new Collision(Rig));
        Assert.Equal(new Vector3(0, 0, 20), Rig.transform.position);
        // The first collision with B just after arriving on it is ignored; the next one sends the
        // rig back to A, and A gets an exit before its next enter teleports again.
        b.SendMessage("OnCollisionEnter", new Collision(Rig));
        Assert.Equal(new Vector3(0, 0, 20), Rig.transform.position);
        b.SendMessage("OnCollisionEnter", new Collision(Rig));
        Assert.Equal(Vector3.zero, Rig.transform.position);

        a.SendMessage("OnCollisionExit", new Collision(Rig));
        a.SendMessage("OnCollisionEnter", new Collision(Rig));
        Assert.Equal(new Vector3(0, 0, 20), Rig.transform.position);
    }

    static FallOffMapProtection FallZone(Transform resetPosition)
    {
        var zone = new GameObject("FallZone").AddComponent<FallOffMapProtection>();
        zone.resetPosition = resetPosition;
        return zone;
    }

    [Fact]
    public void FallingPlayer_GoesToARandomSpawnPoint()
    {
        SpawnPoints(new Vector3(1, 0, 1), new Vector3(2, 0, 2));
        Rig.transform.position = new Vector3(0, -50, 0);

        // With spawn points and no reset position, the rig lands on one of the two points; the
        // expected yaw is x × 45 because (1, 0, 1) faces 45 degrees and (2, 0, 2) faces 90.
        FallZone(null).SendMessage("OnTriggerEnter", Rig.GetComponent<Collider>());

        Assert.Contains(Rig.transform.position, new[] { new Vector3(1, 0, 1), new Vector3(2, 0, 2) });
        Assert.True(Rig.transform.rotation == Quaternion.Euler(0, Rig.transform.position.x * 45, 0));
    }

    [Fact]
    public void FallingPlayer_WithoutSpawnPoints_GoesToResetPositionAndStops_OtherTagsAreIgnored()
    {
        var reset = new GameObject("Reset").transform;
        reset.position = new Vector3(0, 5, 0);
        FallOffMapProtection zone = FallZone(reset);
        var ball = new GameObject("Ball");
        var ballCollider = ball.AddComponent<SphereCollider>();
        ball.transform.position = new Vector3(0, -50, 0);
        Rig.transform.position = new Vector3(0, -50, 0);
        // The reset must also zero this downward velocity, not just move the rig.
        Rig.GetComponent<Rigidbody>().velocity = new Vector3(0, -30, 0);

        // The ball keeps the default tag, so the zone leaves it where it is.
        zone.SendMessage("OnTriggerEnter", ballCollider);
        zone.SendMessage("OnTriggerEnter", Rig.GetComponent<Collider>());

        Assert.Equal(new Vector3(0, -50, 0), ball.transform.position);
        Assert.Equal(new Vector3(0, 5, 0), Rig.transform.position);
        Assert.Equal(Vector3.zero, Rig.GetComponent<Rigidbody>().velocity);
    }
}

public class CustomTriggerTests : SceneTest
{
    readonly System.Collections.Generic.List<string> fired = new System.Collections.Generic.List<string>();

    CustomTrigger Trigger(CustomTrigger.TriggerType type)
    {
        var go = new GameObject("Trigger");
        // The collider is made a trigger, and each of the five UnityEvents appends its own name to
        // fired, so the asserts see which events ran and in what order.
        go.AddComponent<BoxCollider>().isTrigger = true;
        var trigger = go.AddComponent<CustomTrigger>();
        trigger.triggerType = type;
        foreach (var (name, unityEvent) in new (string, UnityEvent)[] { ("enter", trigger.onTriggerEnterActions), ("exit", trigger.onTriggerExitActions),
            ("click", trigger.onClickActions), ("highlight", trigger.onHighlightActions), ("unhighlight", trigger.onUnHighlightActions) })
            unityEvent.AddListener(() => fired.Add(name));
        return trigger;
    }

    /// <summary>
    /// Each collider's object carries the given tag, which is what the trigger types filter on.
    /// </summary>
    static Collider Tagged(string tag) => new GameObject(tag) { tag = tag }.AddComponent<BoxCollider>();

    [Fact]
    public void EnterAndExitEvents_FireOnlyForTheTagOfTheTriggerType()
    {
        CustomTrigger local = Trigger(CustomTrigger.TriggerType.localPlayerCollide);
        local.OnTriggerEnter(Tagged("avatar"));
        local.OnTriggerEnter(Tagged("player"));
        local.OnTriggerExit(Tagged("player"));
        CustomTrigger avatar = Trigger(CustomTrigger.TriggerType.avatarCollide);
        avatar.OnTriggerEnter(Tagged("player"));
        avatar.OnTriggerEnter(Tagged("avatar"));
        CustomTrigger click = Trigger(CustomTrigger.TriggerType.raycastClick);
        click.OnTriggerEnter(Tagged("player"));

        // Only three events fire: the player-collide trigger ignores the avatar tag, the
        // avatar-collide trigger ignores the player tag, and the raycast-click trigger ignores
        // entries altogether.
        Assert.Equal(new[] { "enter", "exit", "enter" }, fired);
    }

    [Fact]
    public void ClickAndHighlightEvents_Fire()
    {
        InteractiveObjectInterface trigger = Trigger(CustomTrigger.TriggerType.localPlayerCollide);
        // Click and highlight events fire through the interface even on a collide-type trigger.
        trigger.ActivateInPlayMode();
        trigger.Highlight();
        trigger.UnHighlight();

        Assert.Equal(new[] { "click", "highlight", "unhighlight" }, fired);
    }

    [Fact]
    public void WithoutACollider_AnErrorIsLogged()
    {
        new GameObject("Loose").AddComponent<CustomTrigger>();
        // One step starts the component, which logs the error when its object has no collider.
        EngineHost.Step();

        Assert.Contains(logs, l => l.StartsWith("Error: No collider set for trigger object!"));
    }
}

public class SmallComponentTests : SceneTest
{
    [Fact]
    public void Rotator_TurnsBySpeedTimesDeltaTimeEachFixedUpdate()
    {
        var rotator = new GameObject("Fan").AddComponent<Rotator>();
        rotator.rotationSpeedY = 30;
        // Ten steps of 0.1 seconds at 30 degrees per second add up to 30 degrees, checked to three
        // decimal places.
        for (int i = 0; i < 10; i++) EngineHost.Step(0.1f);

        Assert.Equal(30f, rotator.transform.eulerAngles.y, 3);
    }

    [Fact]
    public void CameraAspectSetter_SetsOrReadsTheAspect_AndRefreshAppliesOnce()
    {
        var fixedAspect = new GameObject("Camera").AddComponent<Camera>().gameObject.AddComponent<CameraAspectSetter>();
        fixedAspect.aspect = 4f / 3f;
        var screenAspect = new GameObject("Screen Camera").AddComponent<Camera>().gameObject.AddComponent<CameraAspectSetter>();
        screenAspect.useScreenAspect = true;
        screenAspect.aspect = 1;
        EngineHost.Step();
        Assert.Equal(4f / 3f, fixedAspect.GetComponent<Camera>().aspect);
        // With useScreenAspect the field is overwritten by the screen's aspect, here 16/9, instead
        // of the field's value going to the camera.
        Assert.Equal(16f / 9f, screenAspect.aspect);

        fixedAspect.aspect = 2;
        fixedAspect.refresh = true;
        EngineHost.Step();
        Assert.Equal(2f, fixedAspect.GetComponent<Camera>().aspect);
        // Setting refresh applies the new aspect on the next step and clears the flag, so the
        // change is applied once.
        Assert.False(fixedAspect.refresh);
    }

    [Fact]
    public void LightmapSetter_SwapsColourForGray_KeepingTheOtherMaps_AndRestores()
    {
        var original = new LightmapData { lightmapColor = new Texture2D(8, 8), lightmapDir = new Texture2D(8, 8), shadowMask = new Texture2D(8, 8) };
        LightmapSettings.lightmaps = new[] { original };
        var setter = new GameObject("Lightmaps").AddComponent<LightmapSetter>();
        setter.grayTexture = new Texture2D(1, 1);
        EngineHost.Step();

        LightmapData swapped = LightmapSettings.lightmaps[0];
        // Only the colour map is swapped for the gray texture; the direction and shadow-mask
        // textures are the same objects as before.
        Assert.Same(setter.grayTexture, swapped.lightmapColor);
        Assert.Same(original.lightmapDir, swapped.lightmapDir);
        Assert.Same(original.shadowMask, swapped.shadowMask);
        setter.enableLightmaps();
        // Re-enabling puts back the very LightmapData object that was there before, not a copy.
        Assert.Same(original, LightmapSettings.lightmaps[0]);
    }

    [Fact]
    public void ShaderRefreshHack_FindsEachShaderAgainByName_AndWarnsForAnUnknownOne()
    {
        var go = new GameObject("Statue");
        var renderer = go.AddComponent<MeshRenderer>();
        var known = new Shader("Standard");
        renderer.sharedMaterials = new[] { new Material(known), new Material(new Shader("Old/Missing")) { name = "Bronze" } };
        go.AddComponent<ShaderRefreshHack>();
        EngineHost.Step();

        // The shader found again by name is a different object with the same name;
        // renderer.materials gives this renderer's own copies of the shared materials.
        Assert.NotSame(known, renderer.materials[0].shader);
        Assert.Equal("Standard", renderer.materials[0].shader.name);
        // An unknown shader name is reported as a warning that names the shader and the material.
        Assert.Contains("Warning: unable to refresh shader: Old/Missing in material Bronze", logs);
    }

    [Fact]
    public void AudioRouting_SendsSourcesToTheChosenMixerGroups()
    {
        SDKObjectsManager managers = HostingApp.CreateSDKObjectsManager();
        var music = new GameObject("Radio").AddComponent<AudioSourceChannelSelector>();
        var voice = new GameObject("Speaker").AddComponent<AudioSourceChannelSelector>();
        voice.selectedChannel = AudioSourceChannelSelector.SelectedChannel.VoiceChat;
        var effect = new GameObject("Bell");
        effect.AddComponent<AudioSource>();
        effect.AddComponent<WorldSoundEffectAudioSource>();
        EngineHost.Step();

        // The default channel routes to the music mixer group and VoiceChat to the voice chat
        // group, both taken from the SDKObjectsManager.
        Assert.Same(managers.musicMixer, music.GetComponent<AudioSource>().outputAudioMixerGroup);
        Assert.Same(managers.voiceChatMixer, voice.GetComponent<AudioSource>().outputAudioMixerGroup);
        Assert.Equal("SoundEffects", effect.GetComponent<AudioSource>().outputAudioMixerGroup.name);
        // A sound-effect source goes to the SoundEffects group of the MasterMixer mixer.
        Assert.Equal("MasterMixer", effect.GetComponent<AudioSource>().outputAudioMixerGroup.audioMixer.name);
    }

    [Fact]
    public void SandboxItem_ForwardsToTheAppsSandboxBase()
    {
        var go = new GameObject("Chair");
        var sandboxBase = go.AddComponent<SandboxBase>();
        sandboxBase.pluginKey = "furniture";
        sandboxBase.prefabName = "Chair";
        ISandboxSDK item = go.AddComponent<SandboxItemSDK>();
        // The plugin key can be read before the first step.
        Assert.Equal("furniture", item.PluginKey);

        EngineHost.Step();
        item.InstanceName = "Chair 2";
        item.ColorCode = "#ff0000";
        go.transform.position = new Vector3(1, 2, 3);
        // Syncing copies the object's position into TransformPosition; IsMine comes from the
        // delegate, and the instance name set through the interface also shows in the public
        // instanceName field.
        item.SyncTransformValuesInBaseClass();
        ((SandboxItemSDK)item).IsMineRetriever = () => true;

        Assert.Equal(("Chair", "Chair 2", "#ff0000", new Vector3(1, 2, 3), true), (item.PrefabName, item.InstanceName, item.ColorCode, item.TransformPosition, item.IsMine));
        Assert.Equal("Chair 2", ((SandboxItemSDK)item).instanceName);
    }

    [Fact]
    public void NetworkView_KeepsItsDefaults_AndTakesIsMineFromItsDelegate()
    {
        var view = new GameObject("Ball").AddComponent<NetworkView>();
        view.IsMineRetriever = () => false;
        INetworkView network = view;
        network.IsMine = true;

        // Setting IsMine through the interface does not stick: the value comes from
        // IsMineRetriever, which returns false.
        Assert.Equal((OwnershipTransfer.Takeover, Synchronization.UnreliableOnChange, Search.AutoFindAll, true, true, true, false, false),
            (network.Ownership, network.ObservableSynchronization, network.ObservableSearch, network.TransferPostion, network.TransferRotation, network.TransferScale, network.UseLocalPosition, network.IsMine));
    }

    [Fact]
    public void ThumbnailCopy_HasTheRequestedSize_AndLeavesTheActiveRenderTexture()
    {
        RenderTexture before = RenderTexture.GetTemporary(16, 16);
        RenderTexture.active = before;

        Texture2D thumbnail = ImageUtilities.duplicateTextureForThumbnail(new Texture2D(640, 480), new Resolution { width = 128, height = 96 });

        Assert.Equal((128, 96), (thumbnail.width, thumbnail.height));
        // The copy is 128 × 96, and RenderTexture.active is again the texture that was active
        // before the call.
        Assert.Same(before, RenderTexture.active);
    }
}
